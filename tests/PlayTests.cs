/*
 * Plays the block puzzle through typed commands and checks the printed board and screen. Pieces
 * are taken from three slots and held or dragged onto a ten by ten grid, full rows and columns
 * clear for points, and when nothing fits the game offers a revive or ends. Each test writes a
 * saved game with a chosen board, pieces, score, best and chances, starts from it, runs commands
 * and reads the Board() rows or the screen text. hold and drag take a slot, then a column, then a
 * row; wait lets time pass so timed clears and popups finish. PlayUntilNoPieceFits and Fits play
 * on their own for the test that needs a whole second game.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class PlayTests : GameTest
    {
        // Shape ids: 0 one cell, 1 two cells side by side, 2 two cells one above the other,
        // 16 an L printed ..#/..#/###, 18 a 3 x 3 square.

        [Fact]
        public void AHeldPieceHighlightsItsCellsOnlyWhenAllAreFreeAndIsPlacedOnRelease()
        {
            string[] board = (string[])EmptyBoard.Clone();
            board[4] = "...2......";
            // Slot 1 is two cells side by side in colour 4; row 4 already has colour 2 at column
            // 3.
            Save(board, new[,] { { 1, 4 }, { 0, 5 }, { 0, 6 } });
            Start();

            // Held at column 2, row 4, the piece would cover columns 2 and 3, and column 3 is
            // taken, so nothing is highlighted.
            Play("hold 1 2 4");
            Assert.Equal("...2......", Board()[4]);
            // At column 5, both columns 5 and 6 are free, so both show '+'.
            Play("release", "hold 1 5 4");
            Assert.Equal("...2.++...", Board()[4]);
            Play("release");

            // Release places the highlighted cells in the piece's colour and empties its slot.
            Assert.Equal("...2.44...", Board()[4]);
            Assert.Contains("Slot 1: empty", Game.Screen());
        }

        [Fact]
        public void AHeldPieceLiesWithTheTopLeftCornerOfItsPrintedShapeOnTheTypedCell()
        {
            Save(EmptyBoard, new[,] { { 2, 4 }, { 16, 5 }, { 0, 6 } });
            Start();

            // The vertical two-cell piece at column 9, row 8 covers rows 8 and 9 of column 9; once
            // released, those cells take colour 4.
            Play("hold 1 9 8");
            Assert.Equal(".........+", Board()[8]);
            Assert.Equal(".........+", Board()[9]);
            // The L ..#/..#/### with its top-left on column 3, row 6 covers column 5 in rows 6 and
            // 7 and columns 3 to 5 in row 8; the 4 in row 8 is the piece placed before.
            Play("release", "hold 2 3 6");

            string[] rows = Board();
            Assert.Equal(".....+....", rows[6]);
            Assert.Equal(".....+....", rows[7]);
            Assert.Equal("...+++...4", rows[8]);
        }

        [Fact]
        public void AOneCellPieceIsPlacedOnTheCellUnderIt()
        {
            Save(EmptyBoard, new[,] { { 0, 5 }, { 0, 6 }, { 0, 6 } });
            Start();

            // Unlike hold, drag ends with the piece dropped, with no release command.
            string output = Play("drag 1 9 7");

            Assert.Equal(".........5", Board()[7]);
            Assert.Contains("> sound Down", output);
        }

        [Fact]
        public void APieceDroppedOnATakenCellOrOffTheBoardGoesBackToItsSlot()
        {
            string[] board = (string[])EmptyBoard.Clone();
            board[4] = "...2......";
            Save(board, new[,] { { 1, 4 }, { 0, 5 }, { 0, 6 } });
            Start();

            // The second of the two covered cells, column 3, is taken, so the piece returns to
            // slot 1 and still shows its ## shape.
            Play("drag 1 2 4");
            Assert.Equal("...2......", Board()[4]);
            Assert.Contains("Slot 1: colour 4\n  ##\n", Game.Screen().Replace("\r", ""));

            // The first drop lands on the taken cell at column 3, the second at column 12, past
            // the last column 9; both send slot 2 back.
            Play("drag 2 3 4", "drag 2 12 4");
            Assert.Equal("...2......", Board()[4]);
            Assert.Contains("Slot 2: colour 5\n", Game.Screen().Replace("\r", ""));
        }

        [Fact]
        public void WhileAPieceIsHeldTheOtherSlotsAndTheButtonsTakeNoPress()
        {
            Save(EmptyBoard, new[,] { { 0, 5 }, { 0, 6 }, { 0, 6 } });
            Start();

            // Slot 2 stays held through the later commands, so slot 3's press and both button
            // clicks are refused.
            string output = Play("hold 2 0 0", "hold 3 1 1", "click GuiPanel/SettingButton", "click GuiPanel/RefreshButton");

            Assert.Contains("slot 3 takes no press", output);
            Assert.Contains("nothing takes the click at GuiPanel/SettingButton", output);
            Assert.Contains("nothing takes the click at GuiPanel/RefreshButton", output);
            // After the release, the same settings click is taken.
            output = Play("release", "click GuiPanel/SettingButton");
            Assert.Contains("Popup Setting:", output);
        }

        [Fact]
        public void AFullRowClearsCellByCellWithTwentyPointsACell()
        {
            string[] board = (string[])EmptyBoard.Clone();
            // Nine cells of row 9 are filled; the one-cell piece at column 9 completes the row.
            board[9] = "333333333.";
            Save(board, new[,] { { 0, 2 }, { 0, 5 }, { 0, 6 } }, score: 50, best: 100);
            Start();

            string output = Play("drag 1 9 9");
            Assert.Contains("> sound Judge", output);
            // Each cell pops 20 points; the row has 10 cells, so 200 points, and 50 + 200 = 250
            // raises the best from 100.
            Assert.Contains("Pops: 20 20", output);
            // The cells clear one after another, so time must pass before the row reads empty.
            Play("wait 0.3");

            Assert.Equal("..........", Board()[9]);
            Assert.StartsWith("Best 250  Score 250", Game.Screen());
        }

        [Fact]
        public void APieceThatFillsARowAndAColumnScoresEachCellForBothLines()
        {
            // Column 9 is filled in rows 0 to 8 and row 9 in columns 0 to 8, so the piece at
            // column 9, row 9 completes both lines.
            string[] board = Rows(".........4");
            board[9] = "555555555.";
            Save(board, new[,] { { 0, 2 }, { 0, 5 }, { 0, 6 } }, best: 1000);
            Start();

            string output = Play("drag 1 9 9", "wait 1");

            Assert.Contains("> sound GOOD", output);
            // With two lines, each cell pops 40: 19 cells × 40 = 760, which stays below the best
            // of 1000, so the best is kept.
            Assert.Contains("Pops: 40", output);
            Assert.All(Board(), row => Assert.Equal("..........", row));
            // 19 cells, the crossing one cleared once.
            Assert.StartsWith("Best 1000  Score 760", Game.Screen());
        }

        [Fact]
        public void WhenTheThreePiecesAreUsedThreeNewOnesAreDealt()
        {
            // Only slot 1 holds a piece; id -1 leaves the other slots empty.
            Save(EmptyBoard, new[,] { { 0, 2 }, { -1, -1 }, { -1, -1 } });
            Start();

            string screen = Play("drag 1 0 0");

            // Once slot 1 empties on the drop, all three slots refill with colours 1 to 7.
            Assert.Matches("Slot 1: colour [1-7]", screen);
            Assert.Matches("Slot 2: colour [1-7]", screen);
            Assert.Matches("Slot 3: colour [1-7]", screen);
        }

        [Fact]
        public void APieceThatFitsNowhereIsDimmed()
        {
            // On the checkerboard no two free cells touch, so the one-cell piece fits and the 3 ×
            // 3 square does not.
            Save(Checkerboard, new[,] { { 0, 2 }, { 18, 4 }, { -1, -1 } });

            string screen = Start();

            // The line ends right after the colour, so slot 1 is not dimmed.
            Assert.Contains("Slot 1: colour 2\n", screen.Replace("\r", ""));
            Assert.Contains("Slot 2: colour 4 (dimmed)", screen);
        }

        [Fact]
        public void WhenNoPieceFitsTheReviveIsOfferedWhileChancesRemain()
        {
            // Column 1 of row 0 is free. After the one-cell piece lands there, only the two-cell
            // piece is left, and no two free cells lie side by side, so nothing fits. hp 1 is the
            // one chance left.
            Save(Checkerboard, new[,] { { 0, 2 }, { 1, 4 }, { -1, -1 } }, hp: 1);
            Start();

            string output = Play("drag 1 1 0");
            Assert.Contains("> sound Die", output);
            Assert.Contains("Popup Tips: ContentLabel \"No more space!\"", output);
            // The revive offer follows the tip only after a wait.
            output = Play("wait 2");

            Assert.Contains("Popup Refresh: ContentLabel \"Watch a video to get three single blocks and play on.\" TitleLabel \"Revive\" ChanceLabel \"Chances left: 1\"", output);
        }

        [Fact]
        public void WithNoChanceLeftTheGameEndsWithTheScore()
        {
            // No chance is left, and 50 is below the best of 100, so the panel shows the plain
            // score.
            Save(Checkerboard, new[,] { { 0, 2 }, { 1, 4 }, { -1, -1 } }, score: 50, best: 100, hp: 0);
            Start();

            string output = Play("drag 1 1 0", "wait 2");

            Assert.DoesNotContain("Popup Refresh", output);
            Assert.Contains("Popup GameOver: ScoreLabel \"50\"\n", output.Replace("\r", ""));
        }

        [Fact]
        public void AScoreAboveTheSavedBestEndsTheGameAsANewBest()
        {
            // 150 beats the saved best of 100.
            Save(Checkerboard, new[,] { { 0, 2 }, { 1, 4 }, { -1, -1 } }, score: 150, best: 100, hp: 0);
            Start();

            string output = Play("drag 1 1 0", "wait 2");

            Assert.Contains("Popup GameOver: NewHighScoreLabel \"150\" NewHighLabel \"New best!\"", output);
        }

        [Fact]
        public void AfterANewBestTheNextGameIsComparedWithIt()
        {
            string[] board = (string[])Checkerboard.Clone();
            // The one-cell piece at column 9 clears row 9 and adds to the 100000 score, but the 3
            // × 3 square still fits nowhere, so the first game ends as a new best.
            board[9] = "111111111.";
            Save(board, new[,] { { 0, 2 }, { 18, 4 }, { -1, -1 } }, score: 100000, best: 100, hp: 0);
            Start();
            // The waits let the clear and the game-over panel finish before Replay starts a fresh
            // game.
            Play("drag 1 9 9", "wait 3", "click PopPanel/GameOver/ReplayButton");

            PlayUntilNoPieceFits();
            // The fresh game has chances again, so the revive offer comes first and closing it
            // ends the game; the score is far below the new best, so the plain ScoreLabel shows.
            string output = Play("wait 2", "click PopPanel/Refresh/bg/CloseButton");

            Assert.Matches("Popup GameOver: ScoreLabel \"\\d+\"\r?\n", output);
        }

        /// <summary>
        /// Each turn the first offered piece that fits goes to the first place where it fits, row
        /// by row, until the game says that no piece fits.
        /// </summary>
        private void PlayUntilNoPieceFits()
        {
            // The loop runs at most 500 turns, so a game that never ends still stops; "Popup Tips"
            // is the no-space tip shown when nothing fits.
            for (int turn = 0; turn < 500 && !Game.Screen().Contains("Popup Tips"); turn++)
            {
                string[] board = Board();
                string[] lines = Game.Screen().Replace("\r", string.Empty).Split('\n');
                // The move stays "wait 1" when no slot's shape fits, so that turn only lets time
                // pass.
                string move = "wait 1";
                for (int i = 0; i < lines.Length && move == "wait 1"; i++)
                {
                    List<string> shape = new List<string>();
                    // Only the two-space-indented lines right after a "Slot" line form a shape; an
                    // empty slot has none, so its list stays empty and it is skipped.
                    for (int j = i + 1; lines[i].StartsWith("Slot") && j < lines.Length && lines[j].StartsWith("  "); j++)
                    {
                        shape.Add(lines[j].Substring(2));
                    }
                    // Rows go top to bottom and columns left to right; the shape's height and the
                    // width of its first row keep it inside the ten by ten board.
                    for (int row = 0; shape.Count > 0 && row + shape.Count <= 10 && move == "wait 1"; row++)
                    {
                        for (int column = 0; column + shape[0].Length <= 10 && move == "wait 1"; column++)
                        {
                            if (Fits(board, shape, row, column))
                            {
                                // lines[i][5] is the slot digit in "Slot N:"; e.g. slot 2 fitting
                                // at column 4, row 0 gives "drag 2 4 0".
                                move = "drag " + lines[i][5] + " " + column + " " + row;
                            }
                        }
                    }
                }
                // The extra wait lets any row or column clear finish before the board is read
                // again.
                Play(move, "wait 1");
            }
        }

        private static bool Fits(string[] board, List<string> shape, int row, int column)
        {
            for (int r = 0; r < shape.Count; r++)
            {
                for (int c = 0; c < shape[r].Length; c++)
                {
                    // Only '#' cells need a free board cell; a '.' in the shape places nothing, so
                    // an L may lie over taken cells where it is blank.
                    if (shape[r][c] == '#' && board[row + r][column + c] != '.')
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
