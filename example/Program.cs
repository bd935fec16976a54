// The host's part: the player loop, typed commands and a text screen over the stand-in engine.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;

public static class Program
{
    /// <summary>
    /// The longest the loop runs after one command before the screen is printed anyway.
    /// </summary>
    const float MaxSettleSeconds = 30f;

    public static int Main(string[] args)
    {
        Engine.UsePrefsFile(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "game.prefs.json");
        Start();
        Console.WriteLine(Screen());

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == string.Empty) continue;
            if (line == "quit") break;
            Console.WriteLine("> " + line);
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
            Console.WriteLine(Screen());
        }

        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>
    /// Loads the main scene, as the player does by opening the game, and runs it to the first turn.
    /// </summary>
    public static void Start()
    {
        Engine.RegisterScene(0, SceneBuilder.Build);
        SceneManager.LoadScene(0);
        Settle();
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "tap" when words.Length == 3:
                TapCell(int.Parse(words[1]), int.Parse(words[2]));
                break;
            case "tap":
                MapManager.instance.OnTapInGamePlay();
                break;
            case "drop":
                int column = int.Parse(words[1]);
                Engine.RunUntil(() => GameManager.Instance.CurrentState == GameState.GamersTurn
                    && MapManager.instance.mapTileNextFigure.indexWayPoint == column, MaxSettleSeconds);
                MapManager.instance.OnTapInGamePlay();
                break;
            case "click":
                Click(words[1], words[2], words.Length > 3 ? new object[] { int.Parse(words[3]) } : new object[0]);
                break;
            case "show":
                DialogController.instance.ShowDialog((DialogType)Enum.Parse(typeof(DialogType), words[1]), DialogShow.STACK);
                break;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "wait":
                Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                return;
            case "pause":
                Engine.PauseApplication(true);
                return;
            case "resume":
                Engine.PauseApplication(false);
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        Settle();
    }

    /// <summary>
    /// A click on board cell (x, y): the mouse goes down there and comes up in the next frame.
    /// </summary>
    public static void TapCell(int x, int y)
    {
        Vector3 position = MapManager.instance.mapTiles[x, y].transform.position;
        Engine.SetMouse(position, true, true, false);
        Engine.Step();
        Engine.SetMouse(position, false, false, true);
    }

    /// <summary>
    /// A button: calls the public method on the live component of that type.
    /// </summary>
    public static void Click(string componentName, string methodName, object[] arguments)
    {
        Type type = typeof(GameManager).Assembly.GetType(componentName);
        Component component = (Component)UnityEngine.Object.FindObjectOfType(type);
        if (component == null) throw new ArgumentException("no live " + componentName);
        type.GetMethod(methodName).Invoke(component, arguments);
    }

    /// <summary>
    /// Runs the loop until the game waits for the player: its turn, an armed booster or an open
    /// dialog, with the animations of the last move over.
    /// </summary>
    public static void Settle()
    {
        Engine.Run(2f);
        Engine.RunUntil(() =>
        {
            GameState state = GameManager.Instance.CurrentState;
            return state == GameState.GamersTurn || state == GameState.GamersBoosterTurnHammer
                || state == GameState.GamersBoosterTurn8888 || DialogController.instance.IsDialogShowing();
        }, MaxSettleSeconds);
    }

    public static string Screen()
    {
        var screen = new StringBuilder();
        MapManager map = MapManager.instance;
        GameManager game = GameManager.Instance;
        for (int y = map.ySize - 1; y >= 0; y--)
        {
            for (int x = 0; x < map.xSize; x++)
            {
                screen.Append(Cell(map.mapTiles[x, y].weight).PadLeft(6));
            }
            screen.AppendLine();
        }
        MapTile next = map.mapTileNextFigure;
        screen.AppendLine("next: " + Cell(next.weight) + " over column " + next.indexWayPoint);
        screen.AppendLine("score: " + ScoreController.GetBalance() + "  best: " + BestScoreController.GetBalance()
            + "  coins: " + CurrencyController.GetBalance());
        screen.AppendLine("prices: hammer " + game.hammerPrice + "  shuffle " + game.shufflePrice
            + "  8888 " + game.booster8888Price + "  continue " + game.continuePrice);
        screen.AppendLine("state: " + game.CurrentState);
        var dialogs = UnityEngine.Object.FindObjectsOfType<Dialog>().Select(d => d.dialogType.ToString());
        screen.AppendLine("dialogs: " + string.Join(", ", dialogs));
        foreach (string line in Engine.TakeLog())
        {
            screen.AppendLine("  " + line);
        }
        return screen.ToString();
    }

    static string Cell(int weight)
    {
        return weight == 0 ? "." : Math.Pow(2, weight).ToString("0");
    }
}
