using System.IO;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void TheLoadingScreenLoadsEveryTableAndOpensTheStartScreen()
    {
        Game game = new Game(toStartScreen: false);
        game.Wait(0.5f);
        string loading = game.Screen();
        Assert.Contains("LoadingUI/TipsBanner/Tips", loading);
        game.Wait(6);
        Assert.Equal(GameCache.GetInstance().maxIdx, LoadSystemFile.GetInstance().Index);
        Assert.Equal(16, GameCache.GetInstance().maxIdx);
        string start = game.Screen();
        Assert.Contains("GradeName  \"" + GameCache.GetInstance().GradeData[1].Name + "\"", start);
        Assert.Contains("[input \"Player\"]", start);
    }
}
