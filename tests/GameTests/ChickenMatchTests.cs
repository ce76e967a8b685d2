using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChickenMatchTests
{
    static Player Me
    {
        get { return PlayerManage.Instance.MainPlayer; }
    }

    static BasePlayer[] Bots
    {
        get { return PlayerManage.Instance.OtherPlayerList.ToArray(); }
    }

    /// <summary>Makes the bot big enough to eat at once and puts it where the victim stands.</summary>
    static void Feed(Game game, BasePlayer bot, BasePlayer victim)
    {
        // Raises experience to the minimum of the RoleData entry at index 4 and runs one frame
        // before the move, so a frame has seen the new experience before the two players overlap.
        bot._CurExp = GameCache.GetInstance().RoleData[4].ExpMin;
        game.Wait(0);
        bot.transform.position = victim.transform.position;
    }

    [Fact]
    public void AChickenMatchCountsThePeopleLeftAndEndsWithTheRankingAndItsReward()
    {
        Game game = NormalMatchTests.StartMatch("StartChickenBtn");
        MapData map = GameCache.GetInstance().MapData[game.Progress.CurMapId];
        Assert.Equal(map.GetAITotalDic().Values.Sum(), Bots.Length);
        game.Wait(0.2f);
        string ui = game.Screen();
        // People left are the bots plus the player: with 9 bots the label reads "10".
        Assert.Contains("Left/num  \"" + (Bots.Length + 1) + "\"", ui);
        Assert.Contains("UI_GameChicken(Clone)/Time  \"00:" + (map.BattleTime - 1) + "\"", ui);

        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_GameEndChicken(Clone)"), map.BattleTime));
        game.Wait(0.5f);
        Assert.Contains("rankTxt  \"Ranking", game.Screen());
        Assert.False(UnityPlayer.Host.FindObject("UI_GameEndChicken(Clone)").GetComponent<GameOverChickenUI>().rewardImg.activeSelf);
        game.Wait(0.6f);
        GameOverChickenUI end = UnityPlayer.Host.FindObject("UI_GameEndChicken(Clone)").GetComponent<GameOverChickenUI>();
        Assert.True(end.rewardImg.activeSelf);
        // The place is the run of digits after the second '>' in the rank text: for "a>b>3rd" it
        // is 3, which then indexes RankData.
        int place = int.Parse(new string(end.rankTxt.text.Split('>')[2].TakeWhile(char.IsDigit).ToArray()));
        Assert.Contains("<size=60>" + GameCache.GetInstance().RankData[place].BattleRank + "</size>", end.rewardTxt.text);
        Assert.Equal(GameCache.GetInstance().RankData[place].BattleRank, game.Progress.CurGradingExp);
        Assert.Equal(place == 1, end.Win.activeSelf);
        Assert.Contains("\"CurGradingExp\":" + game.Progress.CurGradingExp, game.SaveFile);
    }

    [Fact]
    public void EveryKillShowsInTheFeedAndTheLastOneStandingWins()
    {
        Game game = NormalMatchTests.StartMatch("StartChickenBtn");
        BasePlayer hunter = Bots[0];
        BasePlayer prey = Bots[1];
        Feed(game, hunter, prey);
        game.Wait(0);
        Transform feed = ChickenGameUI.Instance.killShow;
        Assert.Equal(1, feed.childCount);
        Assert.Equal(hunter._CurName, feed.GetChild(0).Find("name1").GetComponent<Text>().text);
        Assert.Equal(prey._CurName, feed.GetChild(0).Find("name2").GetComponent<Text>().text);
        // The prey is still in the bot list at this point, so bots plus player minus one death
        // equals Bots.Length.
        Assert.Equal((Bots.Length).ToString(), ChickenGameUI.Instance.LeftNum.text);
        Assert.Equal(Color.red, ChickenGameUI.Instance.LeftNum.color);
        Me._CurExp = GameCache.GetInstance().RoleData[5].ExpMin;
        game.Wait(5.5f);
        Assert.False(prey.gameObject.activeSelf);
        Assert.Equal(0, feed.childCount);

        // Back from the north wall, which the player has walked up to, so that it faces only the bots.
        Me.transform.position = Vector3.zero;
        // Each active bot is put one unit in front of the player, one frame apart, and the test
        // then expects the player to finish first.
        foreach (BasePlayer bot in Bots.Where(b => b.gameObject.activeSelf))
        {
            bot.transform.position = Me.transform.position + Me.transform.forward;
            game.Wait(0);
        }
        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_GameEndChicken(Clone)"), 1));
        game.Wait(1.1f);
        Assert.Contains("<size=60>1st</size>", game.Screen());
        Assert.Equal(1, game.Progress.winCount);
    }

    [Fact]
    public void TheFirstDeathOffersOneReviveByVideoAndTheSecondEndsTheMatch()
    {
        Game game = NormalMatchTests.StartMatch("StartChickenBtn");
        Feed(game, Bots[0], Me);
        Assert.True(game.WaitUntil(() => WaitingUI.Instance && WaitingUI.Instance.IsChicken(), 1));
        Assert.Contains("\"" + Bots[0]._CurName + "\"", game.Screen());
        game.Run("click YesBtn");
        Assert.True(game.WaitUntil(() => Me.gameObject.activeSelf, 1));
        Assert.False(WaitingUI.Instance);
        // The player is invincible after the revive; the second kill comes 3.1 s later, and this
        // time the match ends without a revive offer.
        Assert.True(Me.isInvincible);

        game.Wait(3.1f);
        Feed(game, Bots[0], Me);
        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_GameEndChicken(Clone)"), 1));
    }

    [Fact]
    public void WithNoVideoLoadedTheFirstDeathEndsTheMatch()
    {
        Game game = NormalMatchTests.StartMatch("StartChickenBtn");
        // Marking every BaseVideo as not finished leaves no video to offer, so the first death
        // goes straight to the end panel and no WaitingUI appears.
        foreach (BaseVideo video in GameCache.GetInstance().GetComponents<BaseVideo>())
        {
            video.IsFinish = false;
        }
        Feed(game, Bots[0], Me);
        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_GameEndChicken(Clone)"), 1));
        Assert.False(WaitingUI.Instance);
    }
}
