using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void AFreshStartDealsThreePiecesOnAnEmptyBoard()
        {
            string output = Start();

            // A fresh game shows zero best and score and two chances in its header.
            Assert.Contains("Best 0  Score 0  Chances x2  [Refresh]", output);
            // Every board row must be ten dots, so no cell is filled yet.
            Assert.All(Board(), row => Assert.Equal("..........", row));
            // Colours are matched by pattern, since any value from 1 to 7 passes.
            Assert.Matches("Slot 1: colour [1-7]", output);
            Assert.Matches("Slot 2: colour [1-7]", output);
            Assert.Matches("Slot 3: colour [1-7]", output);
            Assert.Contains("> banner game_banner", output);
            Assert.Contains("> statistic 游戏启动 (OPEN)", output);
        }
    }
}
