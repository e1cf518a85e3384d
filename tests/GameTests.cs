using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scenes come from the host's own builders and run in the engine stand-in's frame loop; each test
// presses what the buttons press.
public class GameTests
{
    /// <summary>
    /// This is read anew on each use, so after a reload it gives the new scene's GameLogic;
    /// RestartReloadsTheNamedScene relies on this.
    /// </summary>
    static GameLogic logic => Program.logic;

    // The loading scene keeps the Admob instance for every later scene, as when the game opens.
    static GameTests()
    {
        Program.Register();
        Load("loading");
    }

    // Loads a scene with the saved best set first, and starts its scripts.
    static void Load(string scene, int best = 0)
    {
        // The best is set before the load, so the new scene's Start sees it. Save writes
        // PlayerPrefs.txt in the working folder, replacing any best kept there.
        PlayerPrefs.SetInt("best", best);
        PlayerPrefs.Save();
        // This static outlives scenes and tests, so it is reset for every load to start each round
        // from the same value.
        GameLogic.LeftorRight = 0;
        SceneManager.LoadScene(scene);
        // This one frame builds the pending scene and runs Start on its scripts.
        Engine.Frame();
    }

    static string Output(Action action)
    {
        StringWriter writer = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            // The console is restored even when the action throws, so later tests still print
            // normally.
            Console.SetOut(console);
        }
        return writer.ToString();
    }

    // Drops the moving block at x; the next block starts on the next frame. Returns the dropped block.
    static Transform DropAt(float x)
    {
        Transform box = logic.MovingBox;
        // Only x changes; the block keeps its current height.
        box.position = new Vector3(x, box.position.y, 0);
        logic.PauseBox();
        Engine.Frame();
        return box;
    }

    static void GameOverAt(int score, int best = 0)
    {
        Load("game", best);
        // Each drop at 0 lands exactly on the block below, so the score reaches the given count. A
        // drop at x = 10 then misses and ends the round.
        for (int i = 0; i < score; i++)
        {
            DropAt(0);
        }
        DropAt(10);
    }

    /// <summary>
    /// activeSelf reads the child's own flag, so text_newrecord counts as shown even while checked
    /// inside a panel.
    /// </summary>
    static bool Shown(Transform parent, string child) => parent.FindChild(child).gameObject.activeSelf;

    [Fact]
    public void LoadingOpensTheMenuAfterTwoSeconds()
    {
        Load("loading");
        // 1.9 s is 114 frames and 0.2 s is 12 more; the switch to the menu falls between them, a
        // frame after it is asked for.
        Engine.Run(1.9f);
        Assert.Equal("loading", Engine.scene);
        Engine.Run(0.2f);
        Assert.Equal("menu", Engine.scene);
    }

    [Fact]
    public void MenuShowsTheSavedBest()
    {
        Load("menu", 7);
        Assert.Equal("7", Program.best.GetComponent<Text>().text);
    }

    [Fact]
    public void ClearScoreForgetsTheBest()
    {
        Load("menu", 7);
        Program.best.ClearScore();
        Assert.Equal("0", Program.best.GetComponent<Text>().text);
        Assert.Equal(0, PlayerPrefs.GetInt("best"));
    }

    [Fact]
    public void StartAnimatesTheButtonThenOpensTheGame()
    {
        Load("menu");
        Program.startButton.ButtonClick_EnterGame();
        Assert.True(Program.startButton.GetComponent<Animator>().GetBool("biger"));
        // The scene changes one frame after the press, when the pending load runs.
        Engine.Frame();
        Assert.Equal("game", Engine.scene);
    }

    [Fact]
    public void RoundStartsAtZeroWithTheContinueLockedAndTheTipOnlyForANewPlayer()
    {
        // Both statics are set away from their start values to show that loading the game resets
        // them.
        GameLogic.canContinue = true;
        GameLogic.boxCount = 5;
        Load("game");
        Assert.Equal(0, GameLogic.boxCount);
        Assert.False(GameLogic.canContinue);
        Assert.True(logic.newPlayerTip.gameObject.activeSelf);
        logic.Close_NewPlayers();
        Assert.False(logic.newPlayerTip.gameObject.activeSelf);

        // With a saved best of 3, the player is not new, so the tip stays hidden.
        Load("game", 3);
        Assert.False(logic.newPlayerTip.gameObject.activeSelf);
    }

    [Fact]
    public void BlockTurnsBackAtTheEdgesAndBlocksAlternateSides()
    {
        Load("game");
        Engine.Run(3);
        float turned = logic.MovingBox.position.x;
        // After 3 s the block has touched the right edge and turned back. That happens once x
        // passes 3.37, so it sits between 0 and 3.4 and then moves left.
        Assert.InRange(turned, 0, 3.4f);
        Engine.Run(0.5f);
        Assert.True(logic.MovingBox.position.x < turned);

        DropAt(0);
        // After a drop, the next block starts on the other side.
        Assert.InRange(logic.MovingBox.position.x, 2.6f, 2.69f);
    }

    [Fact]
    public void DropsPlayNotesScoreAndRaiseTheCamera()
    {
        Load("game");
        string played = Output(() =>
        {
            for (int i = 0; i < 4; i++)
            {
                DropAt(0);
            }
        });
        // Splitting on "play sound" gives one piece more than there are notes, so 4 drops must
        // print 4 notes.
        Assert.Equal(4, played.Split("play sound").Length - 1);
        Assert.Equal("4", logic.txtScore.text);
        Engine.Run(0.6f);
        Assert.Equal(0.6f, logic.Camera.localPosition.y, 3);
        Assert.Equal(0.6f, logic.BackGround.localPosition.y, 3);
    }

    [Fact]
    public void OffDropsKeepOnlyThePartOverTheLastBlock()
    {
        Load("game");
        DropAt(0);
        Transform right = DropAt(1);
        // Over a block at 0, a block at 1 spans -0.63 to 2.63 against -1.63 to 1.63. The overlap
        // from -0.63 to 1.63 is kept: centre 0.5, width 2.26. The cut part from 1.63 to 2.63 has
        // centre 2.13 and width 1.
        Assert.Equal(0.5f, right.position.x, 3);
        Assert.Equal(2.26f / 3.26f, right.localScale.x, 3);
        Transform cut = Engine.objects.Single(o => o.name == "cutBox(Clone)").transform;
        Assert.Equal(2.13f, cut.position.x, 3);
        Assert.Equal(1 / 3.26f, cut.localScale.x, 3);

        Transform left = DropAt(-0.5f);
        // Over -0.63 to 1.63, a block at -0.5 spans -1.63 to 0.63. It keeps -0.63 to 0.63 (centre
        // 0, width 1.26) and cuts -1.63 to -0.63 (centre -1.13).
        Assert.Equal(0, left.position.x, 3);
        Assert.Equal(1.26f / 3.26f, left.localScale.x, 3);
        Assert.Equal(-1.13f, Engine.objects.Last(o => o.name == "cutBox(Clone)").transform.position.x, 3);
        Engine.Run(1);
        Assert.DoesNotContain(Engine.objects, o => o.name == "cutBox(Clone)");

        // Less than minSize left ends the round.
        DropAt(1.25f);
        Assert.True(logic.gameOver2.gameObject.activeSelf);
    }

    [Fact]
    public void PerfectDropsSnapFlashAndGrowFromTheFourthInARow()
    {
        Load("game");
        DropAt(0);
        float scale = DropAt(1).localScale.x;
        for (int i = 0; i < 3; i++)
        {
            // A drop 0.05 off the last block counts as perfect: it snaps to 0.5 and keeps its
            // width.
            Transform box = DropAt(0.55f);
            Assert.Equal(0.5f, box.position.x, 3);
            Assert.Equal(scale, box.localScale.x, 3);
        }
        Assert.True(Shown(logic.BackGround, "bg1_2") && !Shown(logic.BackGround, "bg1_1"));
        Engine.Run(0.5f);
        Assert.True(!Shown(logic.BackGround, "bg1_2") && Shown(logic.BackGround, "bg1_1"));

        // The fourth perfect drop in a row grows the block by 3%.
        Assert.Equal(scale * 1.03f, DropAt(0.5f).localScale.x, 3);
        for (int i = 0; i < 15; i++)
        {
            DropAt(0.5f);
        }
        // Growth stops at full width. From a scale of 2.26/3.26 ≈ 0.693, thirteen steps of 3% pass
        // 1, so 15 drops are enough.
        Assert.Equal(1, logic.MovingBox.localScale.x, 3);

        // An off drop starts the count again.
        scale = DropAt(1).localScale.x;
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(scale, DropAt(0.75f).localScale.x, 3);
        }
    }

    [Fact]
    public void MissEndsTheRoundWithTheRecordTheCameraDownAndAnAd()
    {
        string printed = Output(() => GameOverAt(5));
        Assert.True(logic.gameOver2.gameObject.activeSelf);
        Assert.Equal(5, PlayerPrefs.GetInt("best"));
        Assert.True(Shown(logic.gameOver2, "text_newrecord"));
        Assert.Equal("New Record：5", logic.gameOver2.FindChild("text_newrecord").GetComponent<Text>().text);
        // Either a banner or some ad shown at game over is accepted.
        Assert.True(printed.Contains("ad: banner") || printed.Contains("shown"));
        Engine.Run(1.5f);
        Assert.Equal(0, logic.Camera.localPosition.y, 3);
    }

    [Fact]
    public void ATieIsNoRecord()
    {
        // A score equal to the saved best of 2 leaves the best as it is and shows no record.
        GameOverAt(2, 2);
        Assert.Equal(2, PlayerPrefs.GetInt("best"));
        Assert.False(Shown(logic.gameOver2, "text_newrecord"));
    }

    [Fact]
    public void SharesPostTheHeightAndUnlockTheContinue()
    {
        GameOverAt(3);
        string weibo = Output(() => Program.weibo.ShareGame());
        // The Weibo post carries the link inside its text, while the WeChat post gives it as the
        // url.
        Assert.Contains("SinaWeibo: type 2, text \"do re mi fa so la si, My music tower has heap to 3 layers!http", weibo);
        Assert.True(GameLogic.canContinue);

        // The flag is cleared so the second share must set it again on its own.
        GameLogic.canContinue = false;
        string wechat = Output(() => Program.wechat.ShareGame());
        Assert.Contains("WeChatMoments: type 4, text \"do re mi fa so la si, My music tower has heap to 3 layers!\", url http", wechat);
        Assert.True(GameLogic.canContinue);
    }

    [Fact]
    public void ContinueNeedsAShareAndIsUsedUpOnceTaken()
    {
        Load("game");
        DropAt(0);
        Transform last = DropAt(0);
        Transform box = DropAt(10);
        logic.GameContinue();
        // Before any share, continue only posts a message; the frame lets it appear under ui.
        Engine.Frame();
        Assert.Equal("After share can continue, brick will be bigger", logic.ui.GetChild(0).GetComponent<Text>().text);
        Assert.True(logic.gameOver2.gameObject.activeSelf);

        Program.weibo.ShareGame();
        logic.GameContinue();
        Assert.False(logic.gameOver2.gameObject.activeSelf);
        Assert.Equal(0.65f, box.localScale.x, 3);
        Assert.Equal(0.65f, last.localScale.x, 3);
        float x = box.position.x;
        Engine.Run(0.1f);
        Assert.True(box.position.x > x);

        // A second continue in the same round is refused with another message, so ui now holds
        // two.
        logic.GameContinue();
        Assert.Equal(2, logic.ui.childCount);
    }

    [Fact]
    public void RestartReloadsTheNamedScene()
    {
        GameOverAt(1);
        GameLogic round = logic;
        // An empty name is not registered, so nothing is queued and the next frame keeps the same
        // GameLogic.
        Program.restart.SceneName = "";
        Assert.Contains("error", Output(() => Program.restart.ButtonClick_Restart()));
        Engine.Frame();
        Assert.Same(round, logic);

        Program.restart.SceneName = "game";
        Program.restart.ButtonClick_Restart();
        Engine.Frame();
        Assert.NotSame(round, logic);
    }

    [Fact]
    public void InterstitialShowsOnceLoadedOnlyWhilePaused()
    {
        // The interstitial is shown on load only while GameLogic.Paused is set.
        GameLogic.Paused = false;
        Assert.DoesNotContain("shown", Output(() => ADScript.ad.loadInterstitial()));
        GameLogic.Paused = true;
        Assert.Contains("interstitial YOUR_ADMOB_INTERSTITIAL_ID shown", Output(() => ADScript.ad.loadInterstitial()));

        // A reloaded loading scene leaves one handler, so a loaded interstitial shows once.
        Load("loading");
        Assert.Single(Output(() => ADScript.ad.loadInterstitial()).Split('\n'), l => l.Contains("shown"));
    }

    [Fact]
    public void RewardedVideoLoadsFirstThenShows()
    {
        // The first call only loads the video; the second call finds it ready and shows it.
        Assert.DoesNotContain("shown", Output(ADScript.ShowVideoAD));
        Assert.Contains("rewarded video YOUR_ADMOB_REWARDED_VIDEO_ID shown", Output(ADScript.ShowVideoAD));
    }
}
