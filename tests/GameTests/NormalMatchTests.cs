/*
 * Plays normal matches from the start screen and reads the results from the game's singletons and
 * the screen text. StartMatch is the shared entry point: it boots, clicks a start button and waits
 * until CreateGame reports the match running; PartsTests also uses it. The tests push state
 * directly: they set experience, move bots onto the player or shorten the match timer. Then they
 * advance frames with Wait and check levelling, eating, respawn, winning and rewards against the
 * table values in GameCache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NormalMatchTests
{
    /// <summary>A new player starts the given mode from the start screen; true once the match runs.</summary>
    public static Game StartMatch(string startButton)
    {
        Game game = new Game();
        game.Run("click " + startButton);
        // The wait allows up to 15 s of game time; a destroyed or missing CreateGame counts as
        // false, so it also guards the IsStartGame read.
        Assert.True(game.WaitUntil(() => CreateGame.Instance && CreateGame.Instance.IsStartGame, 15));
        return game;
    }

    static Player Me
    {
        get { return PlayerManage.Instance.MainPlayer; }
    }

    /// <summary>
    /// Reads the Text component of the object found at the given path.
    /// </summary>
    static string Text(string path)
    {
        return UnityPlayer.Host.FindObject(path).GetComponent<Text>().text;
    }

    [Fact]
    public void ANormalMatchRunsFromTheWaitingCountToTheResultAndBack()
    {
        Game game = new Game();
        game.Run("click StartBtn");
        Assert.True(game.WaitUntil(() => WaitingUI.Instance, 10));
        Assert.Contains("UI_Waiting(Clone)/Time  \"5\"", game.Screen());
        // The number of bots comes from grade 1's AI total.
        Assert.Equal(GameCache.GetInstance().GradeData[1].GetAITotal(), PlayerManage.Instance.OtherPlayerList.Count);
        foreach (BasePlayer bot in PlayerManage.Instance.OtherPlayerList)
        {
            Assert.NotEqual(string.Empty, bot._CurName);
            // Each bot must stand over an object tagged Way that lies within 5 units below a point
            // one unit above the bot.
            Assert.True(Physics.Raycast(bot.transform.position + Vector3.up, Vector3.down, out RaycastHit ground, 5));
            Assert.Equal("Way", ground.transform.tag);
        }

        game.Wait(2.5f);
        // 2.5 s into the 5-second wait, the fill lies strictly between empty and full.
        Assert.InRange(WaitingUI.Instance.TimeScale.fillAmount, 0.01f, 0.99f);
        Assert.True(game.WaitUntil(() => GameUI.Instance, 6));
        // The match clock starts at one minute; 0.1 s leaves only a few frames to see 00:59.
        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_Game(Clone)/Time  \"00:59\""), 0.1f));
        Assert.True(game.WaitUntil(() => Me._CurExp > 0, 5));
        // The first exp gain shows a tip carrying exp row 1's amount, and the tip is gone 0.6 s
        // later.
        Assert.Contains("UI_ExpTips(Clone)/Exp  \"+" + GameCache.GetInstance().ExpData[1].Exp + "\"", game.Screen());
        game.Wait(0.6f);
        Assert.DoesNotContain("UI_ExpTips(Clone)", game.Screen());
        float x = Me.transform.position.x;
        // A drag of 300 pixels to the right over 1 s must move the player more than 3 units along
        // x.
        game.Run("drag 300 0 1");
        Assert.True(Me.transform.position.x > x + 3);

        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_GameEnd(Clone)"), 60));
        string result = game.Screen();
        foreach (BasePlayer p in PlayerManage.Instance.OtherPlayerList.Append(Me))
        {
            Assert.Contains("\"" + p._CurName + "\"", result);
        }
        // The player's own row is the only one whose Bg is active.
        GameObject myRow = UnityPlayer.Host.FindObject("NoIconParent").GetComponentsInChildren<NoIconUI>().Single(r => r.Bg.activeSelf).gameObject;
        Assert.Equal(int.Parse(myRow.transform.Find("Score").GetComponent<Text>().text), game.Progress.CurGradingExp);
        // The save file is JSON and must already hold the new exp when the result screen shows.
        Assert.Contains("\"CurGradingExp\":" + game.Progress.CurGradingExp, game.SaveFile);

        game.Run("click ContinueBtn");
        Assert.True(game.WaitUntil(() => StartUI.instance, 6));
        Assert.Contains("ExpValue  \"" + game.Progress.CurGradingExp + " / ", game.Screen());
    }

    [Fact]
    public void ANormalStartPicksAnyMapButNotTheSameOneThreeTimesRunning()
    {
        Game game = new Game();
        // RandomMap is private, so it is called by reflection on the live StartUI.
        MethodInfo randomMap = typeof(StartUI).GetMethod("RandomMap", BindingFlags.NonPublic | BindingFlags.Instance);
        List<int> maps = new List<int>();
        for (int i = 0; i < 40; i++)
        {
            randomMap.Invoke(StartUI.instance, null);
            maps.Add(game.Progress.CurMapId);
        }
        // Over 40 draws every map id turns up, and the next loop checks that no id comes three
        // times in a row.
        Assert.Equal(GameCache.GetInstance().MapData.Keys.OrderBy(k => k), maps.Distinct().OrderBy(k => k));
        for (int i = 2; i < maps.Count; i++)
        {
            Assert.False(maps[i] == maps[i - 1] && maps[i] == maps[i - 2]);
        }
    }

    [Fact]
    public void AFlatThingOnTheRoadDoesNotHideTheRoadUnderThePlayer()
    {
        Game game = StartMatch("StartBtn");
        // A flat collider 0.02 thick on the Food layer is laid just above the player's feet.
        GameObject mat = new GameObject("Mat");
        mat.layer = LayerMask.NameToLayer("Food");
        mat.AddComponent<BoxCollider>().size = new Vector3(30, 0.02f, 30);
        mat.transform.position = Me.transform.position + new Vector3(0, 0.01f, 0);
        float z = Me.transform.position.z;
        game.Run("drag 0 300 1");
        // The distance covered must stay between 1.5 and 1.7 times the player's speed, so the mat
        // neither stops nor slows the player.
        Assert.InRange(Me.transform.position.z - z, PlayerControl.Instance.speed * 1.5f, PlayerControl.Instance.speed * 1.7f);
    }

    [Fact]
    public void GrowingPastARoleRangeMakesThePlayerBiggerWidensTheCameraAndSaysSizeUp()
    {
        Game game = StartMatch("StartBtn");
        RoleData level2 = GameCache.GetInstance().RoleData[2];
        // Setting exp to level 2's lower bound and running one frame lets the level check run.
        Me._CurExp = level2.ExpMin;
        game.Wait(0);
        Assert.Equal(2, Me._CurLevel);
        Assert.Contains("Size Up", game.Screen());
        // Size, camera and speed must have settled at level 2's values one second later.
        game.Wait(1);
        Assert.Equal(level2.Size, Me.transform.localScale.x, 3);
        Assert.Equal(level2.CameraSize, Camera.main.orthographicSize, 3);
        Assert.Equal(level2.MoveSpeed, PlayerControl.Instance.speed);
    }

    [Fact]
    public void ABiggerPlayerEatsASmallerOneWhichComesBackAfterFiveSeconds()
    {
        Game game = StartMatch("StartBtn");
        Me._CurExp = GameCache.GetInstance().RoleData[2].ExpMin;
        game.Wait(0);
        BasePlayer bot = PlayerManage.Instance.OtherPlayerList.First(b => b._CurLevel == 1);
        int before = Me._CurExp;
        // One unit ahead puts the level-1 bot in reach, and the level-2 player eats it on the next
        // frame.
        bot.transform.position = Me.transform.position + Me.transform.forward;
        game.Wait(0);
        Assert.False(bot.gameObject.activeSelf);
        Assert.Equal(1, Me.EatPlayerNum);
        // Eating adds the eaten player's level EatenExp to the eater's exp.
        Assert.Equal(before + GameCache.GetInstance().RoleData[1].EatenExp, Me._CurExp);
        // The first type-2 tip is the kill message, shown together with the gained exp.
        string firstKillTip = GameCache.GetInstance().TipsData.Values.First(t => t.Type == 2).Desc;
        Assert.Contains(firstKillTip + " +" + GameCache.GetInstance().RoleData[1].EatenExp, game.Screen());
        // 5.1 s covers the five-second return with a frame to spare.
        game.Wait(5.1f);
        Assert.True(bot.gameObject.activeSelf);
        Assert.Contains("Kill/num  \"" + Me.EatPlayerNum + "\"", game.Screen());
    }

    [Fact]
    public void ThePlayerEatenWaitsWithTheKillersNameThenComesBackShieldedForThreeSeconds()
    {
        Game game = StartMatch("StartBtn");
        BasePlayer bot = PlayerManage.Instance.OtherPlayerList[0];
        // Level 3's minimum exp makes the bot bigger than the level-1 player it is moved onto.
        bot._CurExp = GameCache.GetInstance().RoleData[3].ExpMin;
        game.Wait(0);
        bot.transform.position = Me.transform.position;
        Assert.True(game.WaitUntil(() => !Me.gameObject.activeSelf, 1));
        Assert.Equal(1, Me.DeadNum);
        string waiting = game.Screen();
        Assert.Contains("DeadObj", waiting);
        Assert.Contains("\"" + bot._CurName + "\"", waiting);
        // Tip 12 is shown while the player waits, together with the killer's name.
        Assert.Contains(GameCache.GetInstance().TipsData[12].Desc, waiting);

        Assert.True(game.WaitUntil(() => Me.gameObject.activeSelf, 5.2f));
        Assert.True(Me.isInvincible);
        // Putting the bot on the shielded player again must not eat it.
        bot.transform.position = Me.transform.position;
        game.Wait(1);
        Assert.True(Me.gameObject.activeSelf);
        // 3.1 s after the player comes back, the shield is gone and the death count is still one.
        game.Wait(2.1f);
        Assert.False(Me.isInvincible);
        Assert.Contains("Dead/num  \"1\"", game.Screen());
    }

    [Fact]
    public void WinningCountsTheWinRaisesTheGradeAndTheDoubleRewardComesBackAsAMessage()
    {
        Game game = StartMatch("StartBtn");
        Me._CurExp = 1000;
        // 1000 exp puts the player first, and setting the timer's fixedTime to 1 brings the end
        // screen within 3 s.
        GameUI.Instance.TC.fixedTime = 1;
        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_GameEnd(Clone)"), 3));
        game.Wait(0.1f);
        Assert.Equal(1, game.Progress.winCount);
        Assert.True(game.Progress.isWin);
        RankData first = GameCache.GetInstance().RankData[1];
        // The first-place reward is RankScore × RankExpPara + RankScore, cut to an int; for
        // example, RankScore 100 and RankExpPara 0.5 give 150.
        int reward = (int)(first.RankScore * first.RankExpPara + first.RankScore);
        Assert.Equal(reward, game.Progress.CurGradingExp);
        // The grade rises to 2 only when the reward exceeds grade 1's ValueMax.
        Assert.Equal(reward > GameCache.GetInstance().GradeData[1].ValueMax ? 2 : 1, game.Progress.CurGrading);

        // The click writes nothing to the command output.
        Assert.Equal("", game.Run("click DoubleRewardBtn"));
        // The double reward adds reward × MultipleTimes on top: with reward 150 and MultipleTimes
        // 2 the exp ends at 450, and the start screen shows +300.
        int doubled = reward * GameCache.GetInstance().MultipleTimes;
        Assert.Equal(reward + doubled, game.Progress.CurGradingExp);
        Assert.True(game.WaitUntil(() => StartUI.instance, 6));
        game.Wait(0.1f);
        Assert.Contains("Message2  \"+" + doubled + "\"", game.Screen());
    }
}
