using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Example;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A game played through the example's host, as a person types it, in a data folder of its
    /// own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        protected StringWriter Output;
        protected GameHost Game;

        /// <summary>
        /// Starts the game; returns what it printed.
        /// </summary>
        protected string Start()
        {
            Output = new StringWriter();
            Game = new GameHost(DataFolder, Output);
            Game.Start();
            return Output.ToString();
        }

        /// <summary>
        /// Runs the commands; returns what they printed.
        /// </summary>
        protected string Play(params string[] commands)
        {
            int start = Output.GetStringBuilder().Length;
            foreach (string command in commands)
            {
                Game.Execute(command);
            }
            return Output.ToString().Substring(start);
        }

        /// <summary>
        /// The board rows as the screen prints them, row 0 first.
        /// </summary>
        protected string[] Board()
        {
            string[] lines = Game.Screen().Split('\n');
            string[] rows = new string[10];
            for (int row = 0; row < 10; row++)
            {
                rows[row] = lines[2 + row].Substring(3).Replace(" ", string.Empty).TrimEnd('\r');
            }
            return rows;
        }

        protected static readonly string[] EmptyBoard = Rows(".........." );

        /// <summary>
        /// Every other cell taken: a one-cell piece fits, no larger piece does.
        /// </summary>
        protected static readonly string[] Checkerboard = Rows("1.1.1.1.1.", ".1.1.1.1.1");

        /// <summary>
        /// Ten rows repeating the given ones, with the changes as (row, text) pairs.
        /// </summary>
        protected static string[] Rows(params string[] pattern)
        {
            string[] rows = new string[10];
            for (int row = 0; row < 10; row++)
            {
                rows[row] = pattern[row % pattern.Length];
            }
            return rows;
        }

        /// <summary>
        /// Writes a saved game where the stand-in keeps PlayerPrefs: the board as ten rows of
        /// colour digits ('.' empty) and each slot's piece as (shape id, colour), id -1 for none.
        /// </summary>
        protected void Save(string[] rows, int[,] pieces, int score = 0, int best = 0, int hp = 2)
        {
            const float unit = 2f / GameHost.ScreenHeight;
            Info info = new Info { Node = new List<Node>(), Block = new List<Block>() };
            for (int row = 0; row < 10; row++)
            {
                for (int column = 0; column < 10; column++)
                {
                    if (rows[row][column] != '.')
                    {
                        float x = (column - 4.5f) * 70;
                        float y = (7 - row) * 70;
                        info.Node.Add(new Node
                        {
                            Colour = "block" + rows[row][column],
                            X = float.Parse((x * unit).ToString("0.0", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture),
                            Y = float.Parse((y * unit).ToString("0.0", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture),
                            Localx = x,
                            Localy = y,
                        });
                    }
                }
            }
            for (int i = 0; i < 3; i++)
            {
                info.Block.Add(new Block { Id = pieces[i, 0], Colour = pieces[i, 1] });
            }
            Dictionary<string, object> prefs = new Dictionary<string, object>
            {
                { "Strings", new Dictionary<string, string> { { GameConst.ARCHIVE_GAME_INFO, JsonConvert.SerializeObject(info) } } },
                { "Ints", new Dictionary<string, int> { { GameConst.ARCHIVE_CURRENT_SCORE, score }, { GameConst.ARCHIVE_TOP_SCORE, best }, { GameConst.ARCHIVE_HP, hp } } },
            };
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(Path.Combine(DataFolder, "PlayerPrefs.json"), JsonConvert.SerializeObject(prefs));
        }

        public void Dispose()
        {
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
        }
    }
}
