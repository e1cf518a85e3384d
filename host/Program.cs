// The start: it does the engine's part and no more. It builds the three scenes as the engine would
// load them from their scene files, loads "loading", runs frames of game time and turns typed commands
// into the buttons a player presses, printing after each one what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    // The objects of the current scene that the buttons and the status line reach.
    public static BestScore best;
    /// <summary>
    /// These fields are set afresh each time a scene builder runs, so after a reload they point at
    /// the new scene's objects, and the fields of scenes not loaded keep objects already destroyed.
    /// </summary>
    public static Button_Click startButton, restart;
    public static GameLogic logic;
    public static Share weibo, wechat;

    /// <summary>
    /// This is the sprite size of one block at scale 1, given to both its Renderer and its
    /// Collider2D. Status shows width as 3.26 times the block's localScale.x, so a scale of 0.5
    /// reads 1.63.
    /// </summary>
    static readonly Vector3 blockSize = new Vector3(3.26f, 0.65f, 1);

    // Each command: its scene (null for any), the object that must be on screen, and what it presses.
    static readonly Dictionary<string, (string scene, Func<Component> button, Action press)> commands = new Dictionary<string, (string, Func<Component>, Action)>
    {
        // The button and press lambdas read the static fields when the command runs, not when the
        // table is built, so they reach the objects of whichever scene is current. "video" has no
        // scene and no button, so it passes the screen check everywhere.
        ["start"] = ("menu", () => startButton, () => startButton.ButtonClick_EnterGame()),
        ["clear"] = ("menu", () => best, () => best.ClearScore()),
        ["tap"] = ("game", () => logic, () => logic.PauseBox()),
        ["tip"] = ("game", () => logic.newPlayerTip, () => logic.Close_NewPlayers()),
        ["share weibo"] = ("game", () => weibo, () => weibo.ShareGame()),
        ["share wechat"] = ("game", () => wechat, () => wechat.ShareGame()),
        ["continue"] = ("game", () => logic, () => logic.GameContinue()),
        ["restart"] = ("game", () => restart, () => restart.ButtonClick_Restart()),
        ["video"] = (null, () => null, () => ADScript.ShowVideoAD()),
    };

    public static void Main()
    {
        Register();
        // LoadScene only records the name. The Frame after it builds the scene and runs its
        // scripts' Start before the first status is printed.
        SceneManager.LoadScene("loading");
        Engine.Frame();
        Console.WriteLine(Status());
        // The loop ends on "quit" or at the end of input, where ReadLine gives null. Surrounding
        // spaces are trimmed before matching.
        for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
        {
            // Invariant culture makes "wait 0.5" parse the same in any locale; 0.5 s is 30 frames
            // of 1/60 s. A "wait" whose number fails to parse falls through to the table and is
            // reported as unknown.
            if (line.StartsWith("wait ") && float.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                Engine.Run(seconds);
            }
            else if (!commands.TryGetValue(line, out var command))
            {
                Console.WriteLine("unknown command: " + line);
            }
            else if ((command.scene ?? Engine.scene) != Engine.scene || command.button()?.gameObject.activeInHierarchy == false)
            {
                Console.WriteLine(line + ": that button is not on this screen");
            }
            else
            {
                command.press();
                // One frame after the press lets a requested scene load or the next block appear
                // before the status line.
                Engine.Frame();
            }
            Console.WriteLine(Status());
        }
    }

    public static void Register()
    {
        // Only names registered here can be loaded; LoadScene prints an error for any other name.
        SceneManager.scenes["loading"] = Loading;
        SceneManager.scenes["menu"] = Menu;
        SceneManager.scenes["game"] = Game;
    }

    public static void Loading()
    {
        new GameObject("ADScript").AddComponent<ADScript>();
        new GameObject("Loading").AddComponent<Loading>();
    }

    public static void Menu()
    {
        GameObject bestText = new GameObject("best");
        bestText.AddComponent<Text>();
        // The Text sits on the same object as BestScore, and Status reads the best from that Text.
        best = bestText.AddComponent<BestScore>();
        startButton = new GameObject("start").AddComponent<Button_Click>();
        startButton.gameObject.AddComponent<Animator>();
    }

    public static void Game()
    {
        logic = new GameObject("GameLogic").AddComponent<GameLogic>();
        logic.BackGround = new GameObject("BackGround").transform;
        foreach (string part in new[] { "bg1_1", "bg1_2", "light1", "light2" })
        {
            // Only bg1_1 starts shown; bg1_2, light1 and light2 are built hidden.
            Make(part, logic.BackGround, part == "bg1_1");
        }
        // The true flag makes these templates: they are kept out of Engine.objects, so they never
        // start, update or collide.
        logic.note = new GameObject("note", true).transform;
        logic.note2 = new GameObject("note2", true).transform;

        logic.BoxParent = new GameObject("BoxParent").transform;
        // BoxParent sits at the origin, so this local position is also the block's world position:
        // (-2.7, -2).
        GameObject box = Make("box", logic.BoxParent);
        box.transform.localPosition = new Vector3(-2.7f, -2, 0);
        box.AddComponent<BoxStart>();
        box.AddComponent<Renderer>().size = blockSize;
        box.AddComponent<Collider2D>().size = blockSize;
        logic.startMovingBox = logic.MovingBox = box.transform;
        // cutBox is a template as well; it carries a Renderer of block size and a Destroy script.
        GameObject cut = new GameObject("cutBox", true);
        cut.AddComponent<Renderer>().size = blockSize;
        cut.AddComponent<Destroy>();
        logic.cutBox = cut.transform;

        logic.gameOver1 = new GameObject("gameOver1").transform;
        // The panel and everything under it start hidden. text_newrecord is hidden in its own
        // right too, so it stays hidden when the panel is shown.
        Transform panel = logic.gameOver2 = Make("gameOver2", null, false).transform;
        Make("text_newrecord", panel, false).AddComponent<Text>();
        Make("ShowAD", panel).AddComponent<ShowAD>();
        weibo = ShareButton("share_weibo", panel, PlatformType.SinaWeibo);
        wechat = ShareButton("share_wechat", panel, PlatformType.WeChatMoments);
        restart = Make("restart", panel).AddComponent<Button_Click>();
        // Restart reloads "game". A name that is not registered makes LoadScene print an error and
        // the scene stays as it is.
        restart.SceneName = "game";

        logic.Camera = new GameObject("Camera").transform;
        // The message is a template too, with a Text and a Destroy script.
        GameObject message = new GameObject("systemMsg", true);
        message.AddComponent<Text>();
        message.AddComponent<Destroy>();
        logic.systemMsg = message.transform;
        logic.ui = new GameObject("ui").transform;
        logic.txtScore = new GameObject("txtScore").AddComponent<Text>();
        logic.txtScore.text = "0";
        logic.newPlayerTip = Make("newPlayerTip", null, false).AddComponent<Button>();

        // This fills the public fields pauseSound1 to pauseSound14 by name. A missing field makes
        // GetField return null and SetValue throw. The clip names sound1 to sound14 are what
        // AudioSource prints as "play soundN".
        for (int i = 1; i <= 14; i++)
        {
            typeof(GameLogic).GetField("pauseSound" + i).SetValue(logic, new AudioClip { name = "sound" + i });
        }
        logic.boxSound = new GameObject("boxSound").AddComponent<AudioSource>();

        // Tall edge triggers that turn the moving block back, beyond the blocks' reach at rest.
        foreach (int side in new[] { -1, 1 })
        {
            // The edges sit at x = -6 and 6. The left edge gets MoveDistasnce 15 and the right
            // edge -15. The 1000-unit height means a block's y never keeps it from touching an
            // edge.
            GameObject edge = new GameObject(side < 0 ? "edgeLeft" : "edgeRight");
            edge.transform.localPosition = new Vector3(6 * side, 0, 0);
            edge.AddComponent<BoxEnter>().MoveDistasnce = -15 * side;
            Collider2D trigger = edge.AddComponent<Collider2D>();
            // Overlap needs |dx|·2 < 3.26·scale + 2. At scale 1 that is |dx| < 2.63, so a block
            // touches the right edge once its x passes 6 - 2.63 = 3.37.
            trigger.size = new Vector3(2, 1000, 1);
            trigger.isTrigger = true;
        }
    }

    static GameObject Make(string name, Transform parent, bool shown = true)
    {
        GameObject obj = new GameObject(name);
        // Passing false keeps the new object's local position at zero, so it starts at its
        // parent's origin; a null parent leaves it at the root.
        obj.transform.SetParent(parent, false);
        obj.SetActive(shown);
        return obj;
    }

    static Share ShareButton(string name, Transform panel, PlatformType platform)
    {
        GameObject button = Make(name, panel);
        // Each share button carries its own ShareSDK beside its Share script.
        button.AddComponent<ShareSDK>();
        Share share = button.AddComponent<Share>();
        share.platformType = platform;
        return share;
    }

    static string Status()
    {
        string status = "[" + Engine.scene + "]";
        if (Engine.scene == "menu")
        {
            status += " best " + best.GetComponent<Text>().text;
        }
        else if (Engine.scene == "game")
        {
            Transform box = logic.MovingBox;
            status += string.Format(CultureInfo.InvariantCulture, " score {0} | block x {1:0.00} width {2:0.00}",
                logic.txtScore.text, box.position.x, box.GetComponent<Renderer>().bounds.size.x);
            if (logic.newPlayerTip.gameObject.activeSelf)
            {
                status += " | new-player tip";
            }
            if (logic.gameOver2.gameObject.activeSelf)
            {
                // FindChild matches the exact child name, so a renamed child would give null here
                // and throw.
                Transform record = logic.gameOver2.FindChild("text_newrecord");
                status += " | game over" + (record.gameObject.activeSelf ? ": " + record.GetComponent<Text>().text : "");
            }
            if (logic.ui.childCount > 0)
            {
                // The last child of ui is the newest message; only that one is shown.
                status += " | message: " + logic.ui.GetChild(logic.ui.childCount - 1).GetComponent<Text>().text;
            }
        }
        return status;
    }
}
