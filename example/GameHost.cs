using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Stubs;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: builds the scene, starts the game the way Unity does, runs the typed
    /// commands in frames and prints the screen as text.
    /// </summary>
    public class GameHost
    {
        /// <summary>
        /// Screen size in pixels; with Unit = 2 / 1334, a world unit is 667 pixels.
        /// </summary>
        public const int ScreenWidth = 750;
        public const int ScreenHeight = 1334;
        /// <summary>
        /// Seconds per stepped frame, so RunFor(0.1f) runs 5 frames.
        /// </summary>
        private const float FrameTime = 0.02f;
        /// <summary>
        /// World units per screen pixel: an orthographic size of 1 spans the screen's height.
        /// </summary>
        private const float Unit = 2f / ScreenHeight;

        private readonly string dataFolder;
        private readonly TextWriter output;
        /// <summary>
        /// Set by BuildScene; every Find path in this class is relative to it, so Start must run
        /// before Execute or Screen.
        /// </summary>
        private Transform uiRoot;
        /// <summary>
        /// The slot pressed by Hold and not yet released; while it is set, Hold refuses another
        /// press, and Screen prints "held" for it once its piece has left.
        /// </summary>
        private GameObject heldSlot;
        /// <summary>
        /// Last pointer position, which Release reuses to lift the button where the pointer already
        /// is.
        /// </summary>
        private float pointerX;
        private float pointerY;

        public GameHost(string dataFolder, TextWriter output)
        {
            this.dataFolder = dataFolder;
            this.output = output;
        }

        public void Start()
        {
            // Reset sets Recorded to null and clears the log handlers, so both subscriptions below
            // must come after it.
            Host.Reset(dataFolder, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
            ClearGameState();
            Host.Recorded += what => output.WriteLine("  > " + what);
            Application.logMessageReceived += OnLog;
            Host.SetScreen(ScreenWidth, ScreenHeight);
            BuildScene();
            // Runs only after BuildScene, as Unity runs these methods once the scene has loaded.
            Host.RunInitializeMethods(typeof(Main).Assembly);
            RunFor(0.1f);
            output.Write(Screen());
        }

        /// <summary>
        /// Runs one command, then 0.1 s of frames, and prints the screen; false once the app has
        /// quit.
        /// </summary>
        public bool Execute(string line)
        {
            output.WriteLine("> " + line);
            // RemoveEmptyEntries allows repeated spaces; a blank line gives no words and the
            // command "", which Run ignores, though frames still run.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : string.Empty;
            // Returns before any frames or printing; Quit sends OnApplicationQuit and writes
            // PlayerPrefs.
            if (command == "quit")
            {
                Quit();
                return false;
            }
            try
            {
                Run(command, words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                output.WriteLine("  cannot read: " + line);
            }
            // Frames still run after a command that could not be read.
            RunFor(0.1f);
            output.Write(Screen());
            return true;
        }

        private void Run(string command, string[] words)
        {
            switch (command)
            {
                case "drag":
                    // Hold has already run 0.3 s of frames, so the release comes after the lift;
                    // when Hold fails, nothing is released.
                    if (Hold(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3])))
                    {
                        Release();
                    }
                    break;
                case "hold":
                    // Leaves the piece held, so a later release command or further waits can act
                    // on it.
                    Hold(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]));
                    break;
                case "release":
                    Release();
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "wait":
                    // InvariantCulture makes "0.5" parse the same in every locale; RunFor turns
                    // that into 25 frames.
                    RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "ads":
                    // Any word other than "on" switches videos off.
                    Host.AdsAvailable = words[1] == "on";
                    break;
                case "pause":
                    // Both messages are sent with no frame between them.
                    Host.Pause(true);
                    Host.Pause(false);
                    break;
                case "":
                    break;
                default:
                    // Unknown commands print this help line and change nothing.
                    output.WriteLine("  commands: drag S C R, hold S C R, release, click PATH, wait SECONDS, ads on|off, pause, quit");
                    break;
            }
        }

        public void Quit()
        {
            Host.Quit();
        }

        private void RunFor(float seconds)
        {
            // The frame count is rounded, so a negative or very small time runs no frame.
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Host.Step(FrameTime);
            }
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // Plain Log messages are left out; warnings, errors, asserts and exceptions are
            // printed.
            if (type != LogType.Log)
            {
                output.WriteLine("  ! " + type + ": " + condition);
            }
        }

        /// <summary>
        /// The game keeps static state (DelegateCenter's handlers, EffectManager and the other
        /// singletons); a fresh start clears it, as a new process would.
        /// </summary>
        private static void ClearGameState()
        {
            foreach (Type type in typeof(Main).Assembly.GetTypes())
            {
                // Public and private static fields of every type in the game assembly.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only writable fields holding a delegate or an instance of their own type are
                    // nulled; open generic types are skipped because their static fields cannot be
                    // set, and readonly fields keep their values.
                    if (!type.ContainsGenericParameters && !field.IsLiteral && !field.IsInitOnly
                        && (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == type))
                    {
                        field.SetValue(null, null);
                    }
                }
            }
        }

        private static bool TakesPress(GameObject go)
        {
            BoxCollider collider = go.GetComponent<BoxCollider>();
            // activeInHierarchy also requires every parent to be active, so a button inside an
            // inactive popup takes no press.
            return go.activeInHierarchy && collider != null && collider.enabled;
        }

        /// <summary>
        /// Presses the piece in the slot and moves it so that the top-left corner of its printed
        /// shape lies on the board's column and row, holding it 0.3 s so the lift tween has ended.
        /// </summary>
        private bool Hold(int slotNumber, int column, int row)
        {
            Transform slot = uiRoot.Find("GamePanel/Button" + slotNumber);
            // Fails when the slot has no piece, takes no press, or another slot is still held.
            if (slot == null || slot.childCount == 0 || !TakesPress(slot.gameObject) || heldSlot != null)
            {
                output.WriteLine("  slot " + slotNumber + " takes no press");
                return false;
            }
            Transform piece = slot.GetChild(0);
            // World position to pixels: slot 1 sits at local (-230, -500) under uiRoot scaled by
            // Unit, giving pointer (145, 167).
            SetPointer(slot.position.x / Unit + ScreenWidth / 2f, slot.position.y / Unit + ScreenHeight / 2f, true);
            heldSlot = slot.gameObject;
            // The pointer is already down over the slot when OnPress arrives.
            heldSlot.SendMessage("OnPress", true);
            // The piece is now on the board at scale 1; the top-left corner of its printed shape
            // (smallest x, largest y of its cells, as AppendPiece starts from) keeps this offset.
            float offsetX = float.MaxValue;
            float offsetY = float.MinValue;
            foreach (Transform cell in piece)
            {
                // World offsets of each cell from the piece's own position.
                offsetX = Math.Min(offsetX, cell.position.x - piece.position.x);
                offsetY = Math.Max(offsetY, cell.position.y - piece.position.y);
            }
            // Board pixel position of the cell at that column and row, as BuildScene places bg
            // objects: column 0, row 0 is (-315, 490) px before the offset is subtracted.
            float x = (column - 4.5f) * 70 * Unit - offsetX;
            float y = (7 - row) * 70 * Unit - offsetY;
            // The game holds the piece 200 px above the pointer.
            SetPointer(x / Unit + ScreenWidth / 2f, y / Unit + ScreenHeight / 2f - 200, true);
            // 15 frames at 0.02 s.
            RunFor(0.3f);
            return true;
        }

        private void Release()
        {
            if (heldSlot == null)
            {
                output.WriteLine("  nothing is held");
                return;
            }
            // The pointer goes up at its last position before OnPress(false); Host reports the
            // button going up in the next frame.
            SetPointer(pointerX, pointerY, false);
            heldSlot.SendMessage("OnPress", false);
            // Cleared so a new Hold can be made.
            heldSlot = null;
        }

        private void SetPointer(float x, float y, bool down)
        {
            pointerX = x;
            pointerY = y;
            Host.SetPointer(x, y, down);
        }

        /// <summary>
        /// As NGUI does: only an active object with an enabled BoxCollider takes the click.
        /// </summary>
        private void Click(string path)
        {
            // The path is relative to uiRoot, for example "PopPanel/Setting/StartButton".
            Transform button = uiRoot.Find(path);
            if (button == null || !TakesPress(button.gameObject))
            {
                output.WriteLine("  nothing takes the click at " + path);
                return;
            }
            // Press, release and click are sent in one frame with no stepping, so a UIButtonScale
            // is restored before OnClick runs.
            button.gameObject.SendMessage("OnPress", true);
            button.gameObject.SendMessage("OnPress", false);
            button.gameObject.SendMessage("OnClick");
        }

        private void BuildScene()
        {
            GameObject camera = new GameObject("Camera");
            // With size 1 the camera spans 2 world units, which is the full 1334-pixel height.
            Host.SetOrthographicSize(camera.AddComponent<Camera>(), 1);
            new GameObject("Game");
            uiRoot = new GameObject("UI Root").transform;
            // Scaling the root by Unit lets every child's local position be given in pixels.
            uiRoot.localScale = new Vector3(Unit, Unit, Unit);

            // The cell template stays active under an inactive holder outside the UI.
            GameObject holder = new GameObject("Templates");
            holder.SetActive(false);
            // This single cell is handed to BlockCtrl and Eliminate below as their template.
            GameObject cell = Add(holder.transform, "block");
            cell.AddComponent<UISprite>();

            Transform gui = Add(uiRoot, "GuiPanel").transform;
            Button(gui, "SettingButton");
            Label(gui, "TopScoreBg/TopLabel", null);
            Label(gui, "CurrentScoreBg/ScoreLabel", null);
            Label(gui, "Chance/Label", null);
            Button(gui, "RefreshButton");

            Transform pop = Add(uiRoot, "PopPanel").transform;
            // Inactive here, and Screen never prints it as a popup.
            Add(pop, "PopBg").SetActive(false);
            Transform setting = Add(pop, "Setting").transform;
            Button(setting, "StartButton");
            Button(setting, "AudioButton");
            // Add reuses the AudioButton made just above, so Silence becomes its child;
            // AppendContent prints it as [Silence] when active.
            Add(setting, "AudioButton/Silence").SetActive(false);
            Button(setting, "ReStartButton");
            Button(setting, "ShareButton");
            // Each popup starts inactive, so Screen lists none of them at first.
            setting.gameObject.SetActive(false);
            Transform tips = Add(pop, "Tips").transform;
            Label(tips, "ContentLabel", null);
            tips.gameObject.SetActive(false);
            Transform refresh = Add(pop, "Refresh").transform;
            Button(refresh, "bg/CloseButton");
            Button(refresh, "bg/WatchButton");
            Add(refresh, "bg/Loading").SetActive(false);
            Label(refresh, "bg/LoadingLabel", "Loading...").gameObject.SetActive(false);
            Label(refresh, "bg/ContentLabel", null);
            Label(refresh, "bg/TitleLabel", null);
            Label(refresh, "bg/ChanceLabel", null);
            refresh.gameObject.SetActive(false);
            Transform gameOver = Add(pop, "GameOver").transform;
            Button(gameOver, "ReplayButton");
            Button(gameOver, "ShareButton");
            Label(gameOver, "TitleBg/ScoreLabel", null);
            Label(gameOver, "NewHighScoreLabel", null);
            Label(gameOver, "NewHighLabel", "New best!");
            gameOver.gameObject.SetActive(false);

            Transform deadEffect = Add(uiRoot, "EffectPanel/DeadEffect").transform;
            Add(deadEffect, "Effect").AddComponent<Particle2D>().sprites.Add("block1");
            UILabel points = Label(deadEffect, "Label", null);
            // Both tweens start disabled, so they do nothing until they are played.
            TweenAlpha fade = points.gameObject.AddComponent<TweenAlpha>();
            fade.to = 0;
            fade.enabled = false;
            TweenScale grow = points.gameObject.AddComponent<TweenScale>();
            grow.to = new Vector3(1.5f, 1.5f, 1.5f);
            grow.enabled = false;
            // Screen prints the label text of each active effect on its Pops line.
            deadEffect.gameObject.SetActive(false);

            GameObject gamePanel = Add(uiRoot, "GamePanel");
            gamePanel.AddComponent<BlockCtrl>().blocks = cell;
            for (int i = 1; i <= 3; i++)
            {
                GameObject slot = Add(gamePanel.transform, "Button" + i);
                // Slots 1, 2 and 3 lie at x = -230, 0 and 230 px, all at y = -500 px.
                slot.transform.localPosition = new Vector3((i - 2) * 230, -500, 0);
                slot.AddComponent<DragBlockCtrl>();
                // The collider is what lets TakesPress accept the slot.
                slot.AddComponent<BoxCollider>();
            }

            GameObject container = Add(uiRoot, "blockContainer");
            container.AddComponent<Eliminate>().block = cell;
            // posGo has no UISprite, so Screen skips it when it reads placed cells.
            Add(container.transform, "posGo");

            // bg(i): column (i - 1) % 10, row (i - 1) / 10 from the top; row 7 lies at y = 0.
            GameObject board = Add(uiRoot, "Boardbg");
            board.AddComponent<BgTransformInfo>();
            for (int i = 1; i <= 100; i++)
            {
                GameObject bg = Add(board.transform, "bg" + i);
                // bg1 lands at (-315, 490) px and bg100, at column 9 and row 9, at (315, -140) px.
                bg.transform.localPosition = new Vector3(((i - 1) % 10 - 4.5f) * 70, (7 - (i - 1) / 10) * 70, 0);
                // Screen reads this first child's activeSelf to draw '+'.
                Add(bg.transform, "marker");
            }
        }

        /// <summary>
        /// Makes each missing object of the path under the parent, at local position 0 and scale 1.
        /// </summary>
        private static GameObject Add(Transform parent, string path)
        {
            // Finds each name as a direct child and makes only the missing ones, so paths that
            // share a prefix share objects.
            foreach (string name in path.Split('/'))
            {
                Transform child = parent.Find(name);
                if (child == null)
                {
                    child = new GameObject(name).transform;
                    // worldPositionStays false keeps the new child at local position 0 and scale 1
                    // under its parent.
                    child.SetParent(parent, false);
                }
                parent = child;
            }
            return parent.gameObject;
        }

        private static void Button(Transform parent, string path)
        {
            Add(parent, path).AddComponent<BoxCollider>();
        }

        private static UILabel Label(Transform parent, string path, string text)
        {
            UILabel label = Add(parent, path).AddComponent<UILabel>();
            // A null text prints as nothing in Screen until the game sets it.
            label.text = text;
            return label;
        }

        /// <summary>
        /// The screen as text: scores and chances, the board (colour digit, '.' empty, '+'
        /// highlighted), the slots' pieces, the open popups and the pop effects.
        /// </summary>
        public string Screen()
        {
            StringBuilder text = new StringBuilder();
            Transform gui = uiRoot.Find("GuiPanel");
            text.Append("Best " + gui.Find("TopScoreBg/TopLabel").GetComponent<UILabel>().text);
            text.Append("  Score " + gui.Find("CurrentScoreBg/ScoreLabel").GetComponent<UILabel>().text);
            if (gui.Find("Chance").gameObject.activeSelf)
            {
                text.Append("  Chances " + gui.Find("Chance/Label").GetComponent<UILabel>().text);
            }
            if (gui.Find("RefreshButton").gameObject.activeSelf)
            {
                text.Append("  [Refresh]");
            }
            text.AppendLine();

            char[,] cells = new char[10, 10];
            Transform board = uiRoot.Find("Boardbg");
            for (int i = 0; i < 100; i++)
            {
                // Children are in bg1..bg100 order, so index i maps to row i / 10 and column i %
                // 10.
                cells[i / 10, i % 10] = board.GetChild(i).GetChild(0).gameObject.activeSelf ? '+' : '.';
            }
            foreach (Transform item in uiRoot.Find("blockContainer"))
            {
                // Only children with a UISprite count as placed cells.
                UISprite sprite = item.GetComponent<UISprite>();
                if (sprite != null)
                {
                    // Inverts BuildScene's layout: x = -315 gives column 0, and y = 490 gives row
                    // 0.
                    int column = (int)Math.Round(item.localPosition.x / 70 + 4.5f);
                    int row = (int)Math.Round(7 - item.localPosition.y / 70);
                    // The sprite name's last character is the digit shown, for example '3' from
                    // "block3".
                    cells[row, column] = sprite.spriteName[sprite.spriteName.Length - 1];
                }
            }
            text.AppendLine("   0 1 2 3 4 5 6 7 8 9");
            for (int row = 0; row < 10; row++)
            {
                text.Append(row + " ");
                for (int column = 0; column < 10; column++)
                {
                    text.Append(" " + cells[row, column]);
                }
                text.AppendLine();
            }

            for (int i = 1; i <= 3; i++)
            {
                Transform slot = uiRoot.Find("GamePanel/Button" + i);
                text.Append("Slot " + i + ": ");
                // An empty slot means its piece has been moved out of it.
                if (slot.childCount == 0)
                {
                    text.AppendLine(heldSlot == slot.gameObject ? "held" : "empty");
                    continue;
                }
                AppendPiece(text, slot.GetChild(0));
            }

            foreach (Transform popup in uiRoot.Find("PopPanel"))
            {
                // Every active popup except PopBg is printed.
                if (popup.gameObject.activeSelf && popup.name != "PopBg")
                {
                    text.Append("Popup " + popup.name + ":");
                    AppendContent(text, popup);
                    text.AppendLine();
                }
            }
            StringBuilder pops = new StringBuilder();
            foreach (Transform effect in uiRoot.Find("EffectPanel"))
            {
                if (effect.gameObject.activeSelf)
                {
                    pops.Append(" " + effect.Find("Label").GetComponent<UILabel>().text);
                }
            }
            // The Pops line appears only when at least one effect is active.
            if (pops.Length > 0)
            {
                text.AppendLine("Pops:" + pops);
            }
            return text.ToString();
        }

        /// <summary>
        /// The piece's colour, whether it is dimmed, and its shape ('#' a cell), one line a row.
        /// </summary>
        private static void AppendPiece(StringBuilder text, Transform piece)
        {
            UISprite first = piece.GetChild(0).GetComponent<UISprite>();
            // Substring(5) drops the first five characters of the sprite name; the piece is shown
            // as dimmed when the red channel is below 1.
            text.AppendLine("colour " + first.spriteName.Substring(5) + (first.color.r < 1 ? " (dimmed)" : string.Empty));
            float left = float.MaxValue;
            float top = float.MinValue;
            foreach (Transform cell in piece)
            {
                // Uses local positions, so the shape does not depend on the slot's scale.
                left = Math.Min(left, cell.localPosition.x);
                top = Math.Max(top, cell.localPosition.y);
            }
            char[,] shape = new char[5, 5];
            int width = 0;
            int height = 0;
            foreach (Transform cell in piece)
            {
                // Columns and rows count 70 px steps from the top-left cell; the 5 by 5 array
                // holds shapes at most five cells wide and high.
                int column = (int)Math.Round((cell.localPosition.x - left) / 70);
                int row = (int)Math.Round((top - cell.localPosition.y) / 70);
                shape[row, column] = '#';
                width = Math.Max(width, column + 1);
                height = Math.Max(height, row + 1);
            }
            for (int row = 0; row < height; row++)
            {
                text.Append("  ");
                for (int column = 0; column < width; column++)
                {
                    // Gaps inside the bounding box print as '.'.
                    text.Append(shape[row, column] == '#' ? '#' : '.');
                }
                text.AppendLine();
            }
        }

        /// <summary>
        /// Each active label with its text, and each active marker (a bare object such as Silence
        /// or Loading) by name.
        /// </summary>
        private static void AppendContent(StringBuilder text, Transform parent)
        {
            foreach (Transform child in parent)
            {
                // Skipping an inactive child also skips everything under it.
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                UILabel label = child.GetComponent<UILabel>();
                if (label != null)
                {
                    text.Append(" " + child.name + " \"" + label.text + "\"");
                }
                else if (child.childCount == 0 && child.GetComponent<BoxCollider>() == null)
                {
                    text.Append(" [" + child.name + "]");
                }
                AppendContent(text, child);
            }
        }
    }
}
