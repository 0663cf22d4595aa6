/*
 * Forwards game, ad, share and leaderboard events to the Facebook SDK's app-event log, with one
 * static method per event and each sending a fixed event name. Every method first checks
 * FB.IsInitialized and, if the SDK is not ready, returns without logging or queuing anything, so
 * events fired before initialisation are lost. Only the start-click method records such a loss, in
 * the one static flag the class holds. Methods that take a number send it in a one-entry parameter
 * dictionary, and some of them also pass it as valueToSum.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class Analysis: MonoBehaviour {

    /// <summary>
    /// Becomes true when LogGameStartClickEvent runs before the SDK is initialised, marking that
    /// the GameStartClick event was dropped. Nothing in this class reads it or sets it back to
    /// false, so once set it stays true for the rest of the run unless other code resets it.
    /// </summary>
    public static bool failLogGameStart = false;

    /// <summary>
    /// Sends GameRun with no parameters. As in every method here, the IsInitialized guard means no
    /// call reaches FB.LogAppEvent until the SDK reports it is ready, and a skipped event is not
    /// retried later.
    /// </summary>
    public static void LogGameRunEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GameRun");
    }

    public static void LogGameStartClickEvent() {
        if (!FB.IsInitialized) {
            // The only place a skipped event is remembered: the flag is set before returning, but
            // the event itself is still neither sent nor queued.
            failLogGameStart = true;
            return;
        }
        FB.LogAppEvent("GameStartClick");
    }

    public static void LogNewGameEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("NewGame");
    }

    public static void LogGoodLuckyADClickEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GoodLuckyADClick");
    }

    public static void LogWatchVideoForRefreshEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("WatchVideoForRefresh");
    }

    public static void LogReviveGameOverBtnClickEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ReviveGameOverBtnClick");
    }

    public static void LogFreshSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("FreshSuccess");
    }

    public static void LogWatchVideoFoReviveEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("WatchVideoFoRevive");
    }

    public static void LogReviveAvailableEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ReviveAvailable");
    }

    public static void LogReviveSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ReviveSuccess");
    }

    /// <summary>
    /// Sends the elapsed time twice: as valueToSum, which the SDK adds up across events, and as the
    /// time parameter. For example, time 93.5 gives valueToSum 93.5 and a parameter time = 93.5f.
    /// </summary>
    public static void LogGameTimeEvent(float time) {
        if (!FB.IsInitialized) {
            return;
        }
        // A fresh dictionary per call, so repeated calls never share or overwrite each other's
        // parameters.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["time"] = time;
        FB.LogAppEvent("GameTime", valueToSum: time, parameters: param);
    }

    /// <summary>
    /// Same payload shape as LogGameTimeEvent under a separate event name, so time totals with and
    /// without a revive are kept apart in the log.
    /// </summary>
    public static void LogGameTimeWithReviveEvent(float time) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["time"] = time;
        FB.LogAppEvent("GameTimeWithRevive", valueToSum: time, parameters: param);
    }

    /// <summary>
    /// Takes an int named time but sends it only as the time parameter, with no valueToSum, so the
    /// value is not summed across events.
    /// </summary>
    public static void LogGP5StarEvent(int time) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["time"] = time;
        FB.LogAppEvent("GP5Star", parameters: param);
    }

    public static void LogShowStarGuideEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ShowStarGuide");
    }

    public static void LogShareInHomeEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ShareInHome");
    }

    public static void LogShareInEndEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ShareInEnd");
    }

    public static void LogShareInHomeSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ShareInHomeSuccess");
    }

    public static void LogShareInEndSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ShareInEndSuccess");
    }

    /// <summary>
    /// The int score converts implicitly to the float valueToSum. For example, score 1200 sends
    /// valueToSum 1200 and a parameter score = 1200 stored as a boxed int. Scores above 2^24
    /// (16777216) may be rounded in the float sum, but the parameter keeps the exact int.
    /// </summary>
    public static void LogGameScoreEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("GameScore", valueToSum: score, parameters: param);
    }

    /// <summary>
    /// Mirrors LogGameScoreEvent under the GameScoreWithRevive name, with the same payload and
    /// int-to-float conversion.
    /// </summary>
    public static void LogGameScoreWithReviveEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("GameScoreWithRevive", valueToSum: score, parameters: param);
    }

    public static void LogRefreshAvailableEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("RefreshAvailable");
    }

    /// <summary>
    /// Show and Trigger events come in pairs for the times and normal revive dialogs. Each method
    /// sends only its own name, so keeping the pairs consistent is up to the callers.
    /// </summary>
    public static void LogTimesReviveDlgShowEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimesReviveDlgShow");
    }

    public static void LogNormalReviveDlgShowEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("NormalReviveDlgShow");
    }

    public static void LogTimesReviveDlgTriggerEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimesReviveDlgTrigger");
    }

    public static void LogNormalReviveDlgTriggerEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("NormalReviveDlgTrigger");
    }

    public static void LogShowGameOverEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ShowGameOver");
    }

    public static void LogGameOverClickCloseEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GameOverClickClose");
    }

    public static void LogPauseClickEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("PauseClick");
    }

    /// <summary>
    /// RotateBtnShow, RotateBtnClick and RotateSuccess are three independent events. Calling one
    /// never sends the others, and no state links them here.
    /// </summary>
    public static void LogRotateBtnShowEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("RotateBtnShow");
    }

    public static void LogRotateBtnClickEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("RotateBtnClick");
    }

    public static void LogRotateSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("RotateSuccess");
    }

    public static void LogRefreshDlgShowEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("RefreshDlgShow");
    }

    public static void LogShowLeaderBoardEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ShowLeaderBoard");
    }

    /// <summary>
    /// The parameter key is the capitalised Score, unlike the lowercase score used by the
    /// game-score methods. Dictionary keys are case-sensitive strings, so these reach the log as
    /// two different parameter names.
    /// </summary>
    public static void LogClickLeaderBoardInGameOverEvent(int Score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["Score"] = Score;
        FB.LogAppEvent("ClickLeaderBoardInGameOver", valueToSum: Score, parameters: param);
    }

    public static void LogLoginLeaderBoardInGameOverSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("LoginLeaderBoardInGameOverSuccess");
    }

    /// <summary>
    /// Logs ClickInviteBtn, so the event name does not follow the method name. The string literal
    /// is what appears in the event log.
    /// </summary>
    public static void LogInviteEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ClickInviteBtn");
    }

    public static void LogInviteSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("InviteSuccess");
    }

    public static void LogWatchVideoForRotateEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("WatchVideoForRotate");
    }

    public static void LogClickLoginInWorldRankEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ClickLoginInWorldRank");
    }

    public static void LogLoginInWorldRankSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("LoginInWorldRankSuccess");
    }

    public static void LogClickShareInLeaderBoardEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("ClickShareInLeaderBoard");
    }

    /// <summary>
    /// Position is sent both as valueToSum and as the capitalised Position parameter. For example,
    /// position 3 sends valueToSum 3 and Position = 3.
    /// </summary>
    public static void LogShareInLeaderBoardSuccessEvent(int Position) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["Position"] = Position;
        FB.LogAppEvent("ShareInLeaderBoardSuccess", valueToSum: Position, parameters: param);
    }

    /// <summary>
    /// Same payload as LogShareInLeaderBoardSuccessEvent under a different event name, so a click
    /// and a completed share are counted separately.
    /// </summary>
    public static void LogClickShareInLeaderBoardShareDlgEvent(int Position) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["Position"] = Position;
        FB.LogAppEvent("ClickShareInLeaderBoardShareDlg", valueToSum: Position, parameters: param);
    }

    /// <summary>
    /// Ad events come in Request, Filled and IMP stages for the game-over and unlock placements,
    /// and again for the time-limit game over further down. Each method sends one stage and keeps
    /// no count of its own.
    /// </summary>
    public static void LogGameOverADSRequestEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GameOverADSRequest");
    }

    public static void LogGameOverADSFilledEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GameOverADSFilled");
    }

    public static void LogGameOverADSIMPEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GameOverADSIMP");
    }

    public static void LogUnlockADSRequestEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("UnlockADSRequest");
    }

    public static void LogUnlockADSFilledEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("UnlockADSFilled");
    }

    public static void LogUnlockADSIMPEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("UnlockADSIMP");
    }

    public static void LogNormalModeEnterEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("NormalModeEnter");
    }

    public static void LogTimeLimitModeEnterEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimeLimitModeEnter");
    }

    /// <summary>
    /// Time-limit counterpart of LogGameScoreEvent: the same score payload, with the int passed
    /// through as valueToSum.
    /// </summary>
    public static void LogTimeLimitScoreEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("TimeLimitScore", valueToSum: score, parameters: param);
    }

    public static void LogTimeLimitScoreWithReviveEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("TimeLimitScoreWithRevive", valueToSum: score, parameters: param);
    }

    public static void LogTimeLimitGameOverADSRequestEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimeLimitGameOverADSRequest");
    }

    public static void LogTimeLimitGameOverADSFilledEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimeLimitGameOverADSFilled");
    }

    public static void LogTimeLimitGameOverADSIMPEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimeLimitGameOverADSIMP");
    }

    /// <summary>
    /// Revive, ReviveClick and ReviveSuccess for the time-limit mode are three separate
    /// parameterless events, like the rotate and share families.
    /// </summary>
    public static void LogTimeLimitReviveEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimeLimitRevive");
    }

    public static void LogTimeLimitReviveClickEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimeLimitReviveClick");
    }

    public static void LogTimeLimitReviveSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimeLimitReviveSuccess");
    }

    /// <summary>
    /// ThreeBlocks and OneBlock are distinct parameterless event names. Nothing here counts blocks,
    /// so the caller decides which one applies.
    /// </summary>
    public static void LogTimeLimitThreeBlocksEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimeLimitThreeBlocks");
    }
    public static void LogTimeLimitOneBlockEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TimeLimitOneBlock");
    }

    /// <summary>
    /// The NMGameTime methods form a set of duration buckets, one event name per bucket, each
    /// carrying the score. The method measures no time, so the caller must pick the bucket. Only
    /// the U1min and 2min buckets also pass valueToSum.
    /// </summary>
    public static void LogNMGameTimeU1minEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("NMGameTimeU1min", valueToSum: score, parameters: param);
    }

    public static void LogNMGameTime2minEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("NMGameTime2min", valueToSum: score, parameters: param);
    }

    /// <summary>
    /// From this bucket on, the score goes only into the parameters. valueToSum stays null, so no
    /// running sum builds up for these buckets.
    /// </summary>
    public static void LogNMGameTime3minEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("NMGameTime3min", parameters: param);
    }

    public static void LogNMGameTime4minEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("NMGameTime4min", parameters: param);
    }

    public static void LogNMGameTime5minEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("NMGameTime5min", parameters: param);
    }

    /// <summary>
    /// The event name keeps the underscore form 5_10min.
    /// </summary>
    public static void LogNMGameTime5_10minEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("NMGameTime5_10min", parameters: param);
    }

    public static void LogNMGameTimeA10minEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("NMGameTimeA10min", parameters: param);
    }

    /// <summary>
    /// Time-limit duration buckets U1, 2min and 3min carry the score only as a parameter, never as
    /// valueToSum.
    /// </summary>
    public static void LogTLGameTimeU1Event(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("TLGameTimeU1", parameters: param);
    }

    public static void LogTLGameTime2minEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("TLGameTime2min", parameters: param);
    }

    public static void LogTLGameTime3minEvent(int score) {
        if (!FB.IsInitialized) {
            return;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["score"] = score;
        FB.LogAppEvent("TLGameTime3min", parameters: param);
    }

    public static void LogFrdRankPopsUpEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("FrdRankPopsUp");
    }
    /// <summary>
    /// GameEnd share and invite each have a click event and a separate Success event. Sending the
    /// click does not send the success event.
    /// </summary>
    public static void LogGameEndShareEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GameEndShare");
    }
    public static void LogGameEndShareSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GameEndShareSuccess");
    }
    public static void LogGameEndInviteEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GameEndInvite");
    }
    public static void LogGameEndInviteSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("GameEndInviteSuccess");
    }
    /// <summary>
    /// NewHighScore, NewHighScoreShare and NewHighScoreShareSuccess follow the same
    /// click-then-success split as the GameEnd share events.
    /// </summary>
    public static void LogNewHighScoreEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("NewHighScore");
    }
    public static void LogNewHighScoreShareEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("NewHighScoreShare");
    }
    public static void LogNewHighScoreShareSuccessEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("NewHighScoreShareSuccess");
    }
    /// <summary>
    /// Unlike the U1 to 3min time-limit buckets, the 4min, 5min and 5~10min buckets take no score
    /// and send no parameters.
    /// </summary>
    public static void LogTLGameTime4minEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TLGameTime4min");
    }
    public static void LogTLGameTime5minEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("TLGameTime5min");
    }
    public static void LogTLGameTime5_10minEvent() {
        if (!FB.IsInitialized) {
            return;
        }
        // This event name uses a tilde, TLGameTime5~10min, while the normal-mode bucket uses an
        // underscore, so the two bucket names do not match character for character.
        FB.LogAppEvent("TLGameTime5~10min");
    }
}
