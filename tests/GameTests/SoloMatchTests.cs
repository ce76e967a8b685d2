/*
 * Plays the solo mode through the match launcher shared with NormalMatchTests and checks its
 * screen text and saved progress. One test follows a whole match, from the opening counter and
 * timer through the eaten share to the stars, reward and return to the start screen. Another
 * forces the eaten count and timer to reach a chosen star and then doubles the reward. A third
 * leaves the player idle and checks where it is when the match ends.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoloMatchTests
{
    static Player Me
    {
        get { return PlayerManage.Instance.MainPlayer; }
    }

    static string Percent(float share)
    {
        // A share of 0.25 gives "25.00%", the same two-decimal form the slider and result screen
        // show.
        return (share * 100).ToString("0.00") + "%";
    }

    [Fact]
    public void ASoloMatchCountsTheFoodShowsTheShareEatenAndEndsWithStarsAndReward()
    {
        Game game = NormalMatchTests.StartMatch("StartSoloBtn");
        // A solo match spawns no other players.
        Assert.Empty(PlayerManage.Instance.OtherPlayerList);
        int food = CreateGame.Instance.FoodTotale;
        // The food total must equal the ModelInfo components under the scene root, so each piece
        // counts once.
        Assert.Equal(CreateGame.Instance.Scenes.GetComponentsInChildren<ModelInfo>().Length, food);
        game.Wait(0.1f);
        string ui = game.Screen();
        Assert.Contains("BestScore  \"Best：0%\"", ui);
        Assert.Contains("Slider/Num  \"0.00%\"", ui);
        int soloTime = GameCache.GetInstance().MapData[game.Progress.CurMapId].SoloTime;
        // After 0.1 s the clock already shows one second less than SoloTime, written after "00:".
        Assert.Contains("Text_time  \"00:" + (soloTime - 1) + "\"", ui);

        Assert.True(game.WaitUntil(() => Me.EatTotale > 0, 5));
        game.Wait(0);
        Assert.Contains("Slider/Num  \"" + Percent((float)Me.EatTotale / food) + "\"", game.Screen());

        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_GameEndSolo(Clone)"), soloTime));
        float share = (float)Me.EatTotale / food;
        string result = game.Screen();
        Assert.Contains("\"" + Percent(share) + "\"", result);
        // Every award for the current map is listed on the result screen, whether reached or not.
        SoloAwardsData[] awards = GameCache.GetInstance().SoloAwardsData.Values.Where(a => a.MapId == game.Progress.CurMapId).ToArray();
        foreach (SoloAwardsData award in awards)
        {
            Assert.Contains("num  \"" + award.GradesNum + "\"", result);
        }
        // Rate is read in ten-thousandths, so a Rate of 2500 is met by a share of 0.25. The last
        // award met in listing order is expected as the reward, and 0 if none is met.
        int reward = awards.Where(a => share >= a.Rate / 10000f).Select(a => a.GradesNum).LastOrDefault();
        Assert.Contains("RewardText  \"" + reward + "\"", result);
        Assert.Equal(reward, game.Progress.CurGradingExp);
        // The best score is the percentage rounded to two decimals, so a share of 0.25 is saved as
        // 25.
        Assert.Equal(double.Parse((share * 100).ToString("0.00")), game.Progress.maxSoloScore);

        game.Run("click ContinueBtn");
        Assert.True(game.WaitUntil(() => StartUI.instance, 6));
    }

    [Fact]
    public void TheResultPaysTheHighestStarReachedKeepsOnlyABetterBestScoreAndDoublesTheReward()
    {
        Game game = NormalMatchTests.StartMatch("StartSoloBtn");
        SoloAwardsData second = GameCache.GetInstance().SoloAwardsData.Values.Where(a => a.MapId == game.Progress.CurMapId).ElementAt(1);
        // A best score of 99 is set so that the lower result must not replace it.
        game.Progress.maxSoloScore = 99;
        // Rounding up keeps the share at or above the second award's rate. With 200 food and a
        // Rate of 2500 the count is 50.
        Me.EatTotale = (int)System.Math.Ceiling(CreateGame.Instance.FoodTotale * second.Rate / 10000f);
        // Setting the timer's fixedTime to 1 lets the end screen be awaited within 3 seconds.
        UnityPlayer.Host.FindObject("UI_Game_Solo(Clone)").GetComponent<TimeControler>().fixedTime = 1;
        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_GameEndSolo(Clone)"), 3));

        Assert.Equal(second.GradesNum, game.Progress.CurGradingExp);
        Assert.Contains("RewardText  \"" + second.GradesNum + "\"", game.Screen());
        GameOverSoloUI end = UnityPlayer.Host.FindObject("UI_GameEndSolo(Clone)").GetComponent<GameOverSoloUI>();
        Color gold = ConstData.HexToColor("E1AD06FF");
        // Only stars up to the reached one turn gold: the second is gold and the third is not.
        Assert.Equal(gold, end.StartImageList[1].transform.Find("star").GetComponent<Image>().color);
        Assert.NotEqual(gold, end.StartImageList[2].transform.Find("star").GetComponent<Image>().color);
        Assert.Equal(99, game.Progress.maxSoloScore);

        game.Wait(0.1f);
        Assert.Equal("", game.Run("click DoubleRewardBtn"));
        int doubled = second.GradesNum * GameCache.GetInstance().MultipleTimes;
        // Doubling adds GradesNum times MultipleTimes on top of the reward already paid.
        Assert.Equal(second.GradesNum + doubled, game.Progress.CurGradingExp);
        Assert.True(game.WaitUntil(() => StartUI.instance, 6));
        game.Wait(0.1f);
        Assert.Contains("Message2  \"+" + doubled + "\"", game.Screen());
    }

    [Fact]
    public void APlayerWhoNeverTouchesTheScreenStaysInsideTheAirWallsUntilTheMatchEnds()
    {
        Game game = NormalMatchTests.StartMatch("StartSoloBtn");
        Transform me = Me.transform;
        int soloTime = GameCache.GetInstance().MapData[game.Progress.CurMapId].SoloTime;
        // Five seconds past SoloTime leaves a margin for the end screen to open.
        Assert.True(game.WaitUntil(() => game.Screen().Contains("UI_GameEndSolo(Clone)"), soloTime + 5));
        Assert.InRange(me.position.x, -60.5f, 60.5f);
        Assert.InRange(me.position.z, -60.5f, 60.5f);
    }
}
