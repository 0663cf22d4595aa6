using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveTests : GameTest
    {
        [Fact]
        public void AQuitGameIsRestoredAsItWas()
        {
            string[] board = (string[])EmptyBoard.Clone();
            board[7] = "12.34.....";
            board[8] = "5.........";
            Save(board, new[,] { { 2, 6 }, { 15, 7 }, { 0, 3 } }, score: 40, best: 300);
            Start();
            // These steps change the board, the chances and the audio setting, so the restore is
            // checked for all three.
            Play("drag 1 9 2", "click GuiPanel/RefreshButton", "click PopPanel/Refresh/bg/WatchButton", "wait 1",
                "click GuiPanel/SettingButton", "click PopPanel/Setting/AudioButton", "click PopPanel/Setting/StartButton");
            string before = Game.Screen();
            Play("quit");

            string after = Start();

            // The start output begins with startup lines, so only its end is compared with the
            // earlier screen.
            Assert.EndsWith(before, after);
            Assert.Contains("Chances x1", before);
            // The mute setting survives the restart: no drag makes a sound.
            Assert.DoesNotContain("> sound", Play("drag 1 0 0", "drag 2 0 0", "drag 3 0 0"));
        }

        [Fact]
        public void GoingToTheBackgroundArchivesTheGame()
        {
            Save(EmptyBoard, new[,] { { 0, 2 }, { 0, 3 }, { 0, 4 } }, score: 40, hp: 1);
            Start();

            Play("drag 1 0 0", "pause");

            Assert.Contains("\"Id\":-1", PlayerPrefs.GetString(GameConst.ARCHIVE_GAME_INFO, null));
            Assert.Contains("\"Colour\":\"block2\"", PlayerPrefs.GetString(GameConst.ARCHIVE_GAME_INFO, null));
            Assert.Equal(40, PlayerPrefs.GetInt(GameConst.ARCHIVE_CURRENT_SCORE, 0));
            Assert.Equal(1, PlayerPrefs.GetInt(GameConst.ARCHIVE_HP, 0));

            // The second pause writes the archive again, and it must still hold the block2 piece.
            Play("hold 2 5 5", "pause");
            Assert.Contains("\"Colour\":\"block2\"", PlayerPrefs.GetString(GameConst.ARCHIVE_GAME_INFO, null));
        }

        [Fact]
        public void ASavedGameWhereNoPieceFitsStartsANewGame()
        {
            // No piece fits the checkerboard, so the save is dropped; only the best score of 90 is
            // kept.
            Save(Checkerboard, new[,] { { 18, 1 }, { -1, -1 }, { -1, -1 } }, score: 80, best: 90, hp: 0);

            string output = Start();

            Assert.All(Board(), row => Assert.Equal("..........", row));
            Assert.StartsWith("Best 90  Score 0  Chances x2", Game.Screen());
            Assert.Matches("Slot 3: colour [1-7]", output);
        }

        [Fact]
        public void ExceptionsAreWrittenToTheCrashLogButErrorsAreNot()
        {
            Directory.CreateDirectory(DataFolder);
            // An archive holding just "{" fails to deserialize on start, which raises the
            // exception the log must record.
            File.WriteAllText(Path.Combine(DataFolder, "PlayerPrefs.json"), "{\"Strings\":{\"" + GameConst.ARCHIVE_GAME_INFO + "\":\"{\"}}");

            Start();
            // Errors logged this way must not reach log.txt.
            Debug.LogError("an error");

            string log = File.ReadAllText(Path.Combine(DataFolder, "log.txt"));
            Assert.Contains("JsonSerializationException", log);
            Assert.DoesNotContain("an error", log);
        }
    }
}
