/*
 * Checks the popups that the buttons open. These are the Refresh popup, which spends a chance on a
 * video for new pieces or, at game end, for a revive; the settings, with share, mute and restart;
 * and the game-over panel, with share and replay. Each test saves or starts a game, clicks buttons
 * by path, and reads the printed output and screen, including the "> video", "> statistic", ">
 * share", "> sound" and "> banner" lines. SavedSquares tells whether the saved pieces were
 * replaced, since new pieces are random.
 */
using Xunit;

namespace Tests
{
    public class PopupTests : GameTest
    {
        /// <summary>
        /// These are the paths of the Refresh popup's two buttons; the same popup serves both new
        /// pieces and revives.
        /// </summary>
        private const string Watch = "click PopPanel/Refresh/bg/WatchButton";
        private const string Close = "click PopPanel/Refresh/bg/CloseButton";

        /// <summary>
        /// How many slots still hold the saved piece, a 3 x 3 square of colour 1; new pieces are
        /// random, so one may match by chance but not all three.
        /// </summary>
        private int SavedSquares()
        {
            string screen = Game.Screen().Replace("\r", string.Empty);
            // Splitting on the full printed slot gives one more part than there are matches; e.g.
            // all three slots unchanged gives four parts, so 3.
            return screen.Split(new[] { "colour 1\n  ###\n  ###\n  ###\n" }, System.StringSplitOptions.None).Length - 1;
        }

        [Fact]
        public void WatchingAVideoSpendsAChanceForThreeNewPieces()
        {
            // All three slots hold the same 3 × 3 square, so a deal that replaced them shows fewer
            // than three.
            Save(EmptyBoard, new[,] { { 18, 1 }, { 18, 1 }, { 18, 1 } });
            Start();

            // Two chances come from Save's default hp of 2.
            string output = Play("click GuiPanel/RefreshButton");
            Assert.Contains("Popup Refresh: ContentLabel \"Watch a video to get three new pieces.\" TitleLabel \"New pieces\" ChanceLabel \"Chances left: 2\"", output);
            output = Play(Watch);

            Assert.Contains("> video shown", output);
            Assert.Contains("> statistic 刷新型状成功 (CLICK)", output);
            Assert.Contains("Chances x1", output);
            Assert.Contains("Popup Tips: ContentLabel \"New pieces!\"", output);
            Assert.DoesNotContain("Popup Refresh", output);
            // New pieces may repeat the square by chance, so the test asks only that not all three
            // remain.
            Assert.True(SavedSquares() < 3);
        }

        [Fact]
        public void WithNoVideoTheLoaderShowsUntilOneIsThereAndNothingIsSpent()
        {
            Start();
            // Videos are switched off after the popup opens, so the Watch click finds none.
            Play("click GuiPanel/RefreshButton", "ads off");

            string output = Play(Watch, "wait 1");
            Assert.Contains("> video not available", output);
            Assert.Contains("Popup Refresh: [Loading] LoadingLabel \"Loading...\" TitleLabel", output);
            // The chance count stays at 2, since no video was shown.
            Assert.Contains("Chances x2", output);
            // Once videos are back, the wait lets the loader give way to the offer again.
            Assert.Contains("Popup Refresh: ContentLabel \"Watch a video", Play("ads on", "wait 1"));
            Assert.DoesNotContain("Popup", Play(Close));
        }

        [Fact]
        public void AtGameOverWatchingAVideoRevivesWithThreeOneCellPieces()
        {
            Save(Checkerboard, new[,] { { 0, 2 }, { 1, 4 }, { -1, -1 } });
            Start();
            // Save's default hp of 2 leaves a chance, so running out of space leads to the revive
            // offer after the wait.
            Play("drag 1 1 0", "wait 2");

            string output = Play(Watch);

            Assert.Contains("> statistic 复活成功 (CLICK)", output);
            Assert.Contains("Popup Tips: ContentLabel \"Revived!\"", output);
            Assert.Contains("Chances x1", output);
            // Each slot now prints a single '#', one cell each, in any colour.
            Assert.Matches(@"Slot 1: colour \d\r?\n  #\r?\nSlot 2: colour \d\r?\n  #\r?\nSlot 3: colour \d\r?\n  #\r?\n", Game.Screen());
        }

        [Fact]
        public void AtGameOverClosingTheReviveOfferEndsTheGame()
        {
            Save(Checkerboard, new[,] { { 0, 2 }, { 1, 4 }, { -1, -1 } }, score: 50, best: 100);
            Start();
            Play("drag 1 1 0", "wait 2");

            string output = Play(Close);

            // The statistic line carries the score, 50, and the revive count, 0.
            Assert.Contains("> statistic 得分：50 GameOver 复活：0 (CLICK)", output);
            Assert.Contains("Popup GameOver: ScoreLabel \"50\"", Game.Screen());
            Assert.DoesNotContain("Popup Refresh", Game.Screen());
        }

        [Fact]
        public void TheSettingsOpenCloseAndShare()
        {
            Start();

            Assert.Contains("Popup Setting:", Play("click GuiPanel/SettingButton"));
            string output = Play("click PopPanel/Setting/ShareButton");
            Assert.Contains("> share", output);
            Assert.Contains("> statistic 暂停界面分享点击 (CLICK)", output);
            // The Start button just closes the settings; no popup remains in the output.
            Assert.DoesNotContain("Popup", Play("click PopPanel/Setting/StartButton"));
        }

        [Fact]
        public void TheAudioButtonMutesAndUnmutesTheSoundEffects()
        {
            Save(EmptyBoard, new[,] { { 0, 2 }, { 0, 3 }, { 0, 4 } });
            Start();
            Play("click GuiPanel/SettingButton");

            // The mute shows as [Silence] on the settings popup, and the drop that follows plays
            // no sound.
            string output = Play("click PopPanel/Setting/AudioButton", "drag 1 0 0");
            Assert.Contains("Popup Setting: [Silence]", output);
            Assert.DoesNotContain("> sound", output);

            // A second click unmutes: the [Silence] mark is gone and the drop sounds again.
            output = Play("click PopPanel/Setting/AudioButton", "drag 2 1 0");
            Assert.Contains("Popup Setting:\n", output.Replace("\r", string.Empty));
            Assert.Contains("> sound Down", output);
        }

        [Fact]
        public void RestartStartsANewGame()
        {
            string[] board = (string[])EmptyBoard.Clone();
            board[0] = "12........";
            // A game in progress with score 70, best 90 and one chance, so each reset value can be
            // seen.
            Save(board, new[,] { { 18, 1 }, { 18, 1 }, { 18, 1 } }, score: 70, best: 90, hp: 1);
            Start();

            string output = Play("click GuiPanel/SettingButton", "click PopPanel/Setting/ReStartButton");

            Assert.Contains("> banner game_banner", output);
            // Restart keeps the best, zeroes the score and gives back two chances.
            Assert.StartsWith("Best 90  Score 0  Chances x2  [Refresh]", Game.Screen());
            Assert.All(Board(), row => Assert.Equal("..........", row));
            Assert.True(SavedSquares() < 3);
            Assert.DoesNotContain("Popup", Game.Screen());
        }

        [Fact]
        public void TheGameOverPanelReplaysAndSharesWithTheScoreBand()
        {
            // The score equals the best, so the panel is not a new best; 12000 falls in the band
            // that the share statistic names.
            Save(Checkerboard, new[,] { { 0, 2 }, { 1, 4 }, { -1, -1 } }, score: 12000, best: 12000, hp: 0);
            Start();
            Play("drag 1 1 0", "wait 2");

            Assert.Contains("> statistic 游戏结束分享1w-3w分 (CLICK)", Play("click PopPanel/GameOver/ShareButton"));
            Play("click PopPanel/GameOver/ReplayButton");

            // Replay keeps the best of 12000 and zeroes the score.
            Assert.StartsWith("Best 12000  Score 0  Chances x2", Game.Screen());
            Assert.All(Board(), row => Assert.Equal("..........", row));
            Assert.DoesNotContain("Popup", Game.Screen());
        }
    }
}
