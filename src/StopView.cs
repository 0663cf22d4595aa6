/*
 * Pause menu shown over a running game. Each time it is enabled, it copies the saved silence
 * setting into the music toggle and listens on EventCenter id 5001 to run the home action. Start
 * shows the pause ad, and each exit path hides it again. Resume, by button or escape, removes the
 * view and returns the banner to its game state. Replay and home each build their work as an
 * action that runs at once. In time-limited mode, when a revive was used and the revive video is
 * playable, the action runs only after that video's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Ricimi;
using Newtonsoft.Json;
using System.Runtime.Serialization.Formatters.Binary;

public class StopView : UIView
{
    #region Private Method

    private GameObject _PlayButton;
    private GameObject _RePlayButton;
    private GameObject _HomeButton;
    private GameObject _MusicToggle;

    #endregion

    #region Unity lifecycle
    private void Awake()
    {
        base.Awake();
        Init();
    }

    private void Start()
    {
        LFHelper.ShowPauseAd();
    }

    private void OnEnable()
    {
        // This runs on every enable, so reopening the pause menu always reflects the stored
        // silence value.
        _MusicToggle.GetComponent<Toggle>().isOn = ArchiveManager.Silence;

        EventCenter.StartListening(5001, HomeButtonnOnClick);
    }

    void Update()
    {

    }

    #endregion
    #region Super method

    public override void RegisterUIViewDelegate()
    {
        this.didEscapeClickDelegate += delegate (UIView a)
        {
            PlayButtonOnClick();
        };
    }
    #endregion

    #region Private Method
    void Init()
    {
        this.name = "StopView";
        _PlayButton = UnityHelper.FindTheChildNode(this.gameObject, "PlayButton").gameObject;
        _RePlayButton = UnityHelper.FindTheChildNode(this.gameObject, "RePlayButton").gameObject;
        _HomeButton = UnityHelper.FindTheChildNode(this.gameObject, "HomeButton").gameObject;
        _MusicToggle = UnityHelper.FindTheChildNode(this.gameObject, "MusicToggle").gameObject;
        this.AddListener();
    }

    void AddListener()
    {
        ButtonClickHelper.AddClickEvent(_PlayButton, delegate (GameObject a)
        {
            PlayButtonOnClick();
        });

        ButtonClickHelper.AddClickEvent(_RePlayButton, delegate (GameObject a)
        {
            RePlayButtonOnClick();
        });

        ButtonClickHelper.AddClickEvent(_HomeButton, delegate (GameObject a)
        {
            HomeButtonnOnClick();
        });

        ButtonClickHelper.AddClickEvent(_MusicToggle, delegate (GameObject a)
        {
            MusicToggleOnClick();
        });
    }

    void PlayButtonOnClick()
    {
        RemoveFromSuperview();
        BannerStrategyController.Instance.GotoViewState(BannerViewState.Game);
        if (GameController.currentGameMode == GameMode.Time)
        {
            // In time-limited mode, resuming sets BgTransformInfo's isStart back to true. The home
            // action sets it to false.
            BgTransformInfo.Instance.isStart = true;
        }
        LFHelper.ShowBanner();
        LFHelper.HidePauseAd();
    }

    void RePlayButtonOnClick()
    {
        Action action = new Action(() =>
        {
            if (GameController.currentGameMode == GameMode.Time)
            {
                BgTransformInfo.Instance.NewGame();
            }
            RemoveFromSuperview();
            BannerStrategyController.Instance.GotoViewState(BannerViewState.Game);
            GameController.Instance.Replay();
        });

        // When all three conditions hold, the action runs from the video callback whatever bool it
        // passes. When any condition fails, the action runs immediately.
        if (GameController.currentGameMode == GameMode.Time && GameController.Instance.useRevived && AppUtils.Instance.IsAdPlayable(AppUtils.REVIVE_VIDEO_ID))
        {
            AppUtils.Instance.ShowVideoAD(AppUtils.REVIVE_VIDEO_ID, delegate (bool state)
            {
                action();
            });
        }
        else
        {
            action();
        }

        // The banner and pause ad calls run right away, even while the action is still waiting on
        // the video.
        LFHelper.ShowBanner();
        LFHelper.HidePauseAd();
    }

    void HomeButtonnOnClick()
    {
        // The effect pool is cleared before the action is built, so this happens even while the
        // revive video is still playing.
        EffectManager.ClearPool();

        Action action = new Action(() =>
        {
            GameController.Instance.Archive();
            Debug.Log("OnHomeClick");
            UICanvas.Instance.ReturnToRoot();
            BgTransformInfo.Instance.isStart = false;
            // Adds this session's play time, in seconds of Time.time since gameStartTime, to the
            // stored total. For example, a game started at 12.5 and left at 72.5 adds 60.
            ArchiveManager.GameTime += Time.time - GameController.Instance.gameStartTime;
            GameController.Instance.canArchive = false;
        });

        if (GameController.currentGameMode == GameMode.Time && GameController.Instance.useRevived && AppUtils.Instance.IsAdPlayable(AppUtils.REVIVE_VIDEO_ID))
        {
            AppUtils.Instance.ShowVideoAD(AppUtils.REVIVE_VIDEO_ID, delegate (bool state)
            {
                action();
            });
        }
        else
        {
            action();
        }
        LFHelper.HidePauseAd();
    }

    void MusicToggleOnClick()
    {
        // The toggle is on when silent, so effects play only while it is off.
        SoundManager.Instance.SetCanPlaySoundEffect(!_MusicToggle.GetComponent<Toggle>().isOn);
        // The stored silence value follows the toggle directly, while the sound-effect switch
        // takes its inverse.
        ArchiveManager.Silence = _MusicToggle.GetComponent<Toggle>().isOn;
    }

    void OnDisable()
    {
        EventCenter.StopListening(5001, HomeButtonnOnClick);
        LFHelper.HidePauseAd();
    }

    #endregion
}
