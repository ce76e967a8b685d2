/*
 * Checks the launch path from start to finish. The loading screen shows a type-1 tip while tables
 * load, every table is counted in, and the start screen follows. A table placed in the download
 * folder replaces the bundled one. Under a culture whose decimal separator is a comma, table
 * numbers still keep their point. Each test builds its own Game, so each gets a fresh folder and
 * reset statics.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void TheLoadingScreenLoadsEveryTableAndOpensTheStartScreen()
    {
        // With toStartScreen false the constructor stops once the loader is done, so the loading
        // screen is still up half a second later.
        Game game = new Game(toStartScreen: false);
        game.Wait(0.5f);
        string loading = game.Screen();
        string tip = loading.Split('\n').Single(l => l.Contains("LoadingUI/TipsBanner/Tips"));
        Assert.Contains(GameCache.GetInstance().TipsData.Values.Where(t => t.Type == 1), t => tip.Contains(t.Desc));
        game.Wait(6);
        // Sixteen is the table count the loader reports; Index reaching it means no table was left
        // out.
        Assert.Equal(16, GameCache.GetInstance().maxIdx);
        Assert.Equal(GameCache.GetInstance().maxIdx, LoadSystemFile.GetInstance().Index);
        string start = game.Screen();
        Assert.Contains("GradeName  \"" + GameCache.GetInstance().GradeData[1].Name + "\"", start);
        Assert.Contains("[input \"Player\"]", start);
        // Reaching the start screen writes no save file yet.
        Assert.False(File.Exists(Path.Combine(game.Folder, GameCache._Archive)));
        // No logged line may start with this colour-tagged prefix.
        Assert.DoesNotContain(MyDebug.names, line => line.StartsWith("<color=#A90404FF>"));
    }

    [Fact]
    public void ATableInTheDownloadFolderIsReadFromThereInsteadOfTheBundledOne()
    {
        string folder = Path.Combine(Path.GetTempPath(), "gametest-download-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "LocalData", "Config"));
        File.WriteAllText(Path.Combine(folder, "LocalData", "Config", "Name.json"),
            "[{\"id\": 1, \"FirstName\": \"Only\", \"LastName\": \"One\"}, {\"id\": 2, \"FirstName\": \"Only\", \"LastName\": \"One\"}]");
        Game game = new Game(folder);
        Assert.Equal(GameCache.GetInstance().maxIdx, LoadSystemFile.GetInstance().Index);
        Assert.Equal(2, GameCache.GetInstance().NameData.Count);
        Assert.Equal("Only", GameCache.GetInstance().NameData[1].FirstName);
        Assert.Contains(GameCache.GetInstance().TipsData.Values, t => t.Type == 1);
    }

    [Fact]
    public void UnderACommaDecimalCultureTheTablesFractionalCoordinatesKeepTheirPoint()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so any table value read with the current culture
        // would lose its point; the z of 0.01 and the ±60.5 bounds check that this does not
        // happen.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Game game = new Game();
            game.Run("click StartBtn");
            Assert.True(game.WaitUntil(() => WaitingUI.Instance, 10));
            Player me = PlayerManage.Instance.MainPlayer;
            Assert.Equal(0.01, me.transform.position.z, 3);
            Vector3 reborn = me.GetRandomPosition();
            Assert.InRange(reborn.x, -60.5f, 60.5f);
            Assert.InRange(reborn.z, -60.5f, 60.5f);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
