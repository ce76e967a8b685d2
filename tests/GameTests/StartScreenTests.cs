/*
 * Checks the start screen by driving the game through text commands and reading its screen dump
 * and save file. The tests cover restoring saved grade, name and ads state, turning the skin
 * preview by dragging, saving typed names, the two special names taken from StartUI's source, the
 * mode picker, the settings toggles and the exit prompt. Two of them quit one Game and start
 * another on the same folder to test what a second launch loads. Count and Turn help the
 * assertions by counting screen matches and normalising the preview's angle.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartScreenTests
{
    static int Count(string screen, string text)
    {
        // Escaping makes brackets and dots in the text match literally, so "UI_Exit(Clone)" counts
        // as written.
        return Regex.Matches(screen, Regex.Escape(text)).Count;
    }

    /// <summary>The preview's turn about y, in degrees from -180 to 180.</summary>
    static float Turn(Transform t)
    {
        float y = t.localRotation.eulerAngles.y;
        // Unity gives angles from 0 to 360, so 350 becomes -10 and a small turn either way stays
        // near zero.
        return y > 180 ? y - 360 : y;
    }

    [Fact]
    public void TheStartScreenShowsTheSavedGradeNameAndAdsChoice()
    {
        // A new Game starts from default progress, with ads shown and the mode "new" marker on.
        Game first = new Game();
        string fresh = first.Screen();
        Assert.Contains("HideObj/ADSBtn  [button]", fresh);
        Assert.Contains("GameModeBtn/New/Text", fresh);
        Assert.DoesNotContain("SkinBtn/New", fresh);
        Assert.DoesNotContain(GameCache.GetInstance().TipsData[13].Desc, fresh);
        GameCacheInfo saved = first.Progress;
        saved.CurGrading = 2;
        saved.CurGradingExp = 150;
        saved.Name = "Zed Bee";
        saved.IsShowADS = false;
        // Quitting lets the next Game, started on the same folder, load the changed progress.
        first.Run("quit");

        Game game = new Game(first.Folder);
        GradeData grade = GameCache.GetInstance().GradeData[2];
        string screen = game.Screen();
        Assert.Contains("Grade/GradeName  \"" + grade.Name + "\"", screen);
        // The bar shows saved experience against the grade's ValueMax.
        Assert.Contains("ExpBar/ExpValue  \"150 / " + grade.ValueMax + "\"", screen);
        Assert.Contains("PlayerName  [input \"Zed Bee\"]", screen);
        Assert.DoesNotContain("ADSBtn", screen);
        // With ads off, the no-ads skins are granted and the shop button shows "new".
        Assert.Contains("SkinBtn/New/Text", screen);
        StartUI ui = StartUI.instance;
        Color colour = ConstData.HexToColor(grade.ExpColor);
        Assert.Equal(colour, ui._GradeName.color);
        Assert.Equal(colour, ui._GradeExp.color);
        // The fill is compared to four decimal places, e.g. 150 over a ValueMax of 300 gives 0.5.
        Assert.Equal(150f / grade.ValueMax, ui._GradeExp.fillAmount, 4);
        // The sprite name must equal the file name at the end of the grade's resource path.
        Assert.Equal(Path.GetFileName(grade.Resource), ui._GradeImage.sprite.name);
    }

    [Fact]
    public void ADragOnTheSkinPreviewTurnsItAndADragOffItDoesNot()
    {
        Game game = new Game();
        Transform preview = StartUI.instance.Player.transform;
        // A short drag over the preview must turn it by a negative angle from -90 to -1 degrees.
        game.Run("drag 30 0 0.2");
        float turned = Turn(preview);
        Assert.InRange(turned, -90f, -1f);
        // Moved 700 px up from the centre, the touch is off the preview's area (900 px high).
        game.Run("drag 30 700 0.2");
        // The angle must stay the same to three decimals after the drag off the preview.
        Assert.Equal(turned, Turn(preview), 3);
    }

    [Fact]
    public void ATypedNameIsPlayedSavedAndShownOnTheNextLaunch()
    {
        Game game = new Game();
        game.Run("type PlayerName Zed Bee");
        game.Run("click StartBtn");
        game.Wait(4);
        Assert.Contains("player_name  \"Zed Bee\"", game.Screen());
        // The save file is JSON, so the name shows as a "Name" field.
        Assert.Contains("\"Name\":\"Zed Bee\"", game.SaveFile);
        game.Run("quit");
        Game next = new Game(game.Folder);
        Assert.Contains("PlayerName  [input \"Zed Bee\"]", next.Screen());
    }

    [Fact]
    public void ABlankNameKeepsThePreviousName()
    {
        Game game = new Game();
        game.Run("type PlayerName ");
        game.Run("click StartBtn");
        game.Wait(4);
        // A blank entry leaves the default name "Player" both on screen and in progress.
        Assert.Contains("player_name  \"Player\"", game.Screen());
        Assert.Equal("Player", game.Progress.Name);
    }

    [Fact]
    public void TheTwoDebugNamesOpenTheLogAndUnlockEverySkinAndTail()
    {
        // Both special names are read from StartUI.cs with a regex capture group, so the test
        // follows whatever literal that source compares against.
        string logName = Game.FromSource("StartUI.cs", "_PlayerName\\.text == \"([^\"]+)\"");
        string adminName = Game.FromSource("StartUI.cs", "Substring\\(0, 16\\) == \"([^\"]+)\"");
        Game game = new Game();
        Assert.DoesNotContain("GUI  ", game.Screen());
        game.Run("type PlayerName " + logName);
        string log = game.Screen();
        // Typing the log name shows a GUI overlay that lists config paths such as Tips.json.
        Assert.Contains("GUI  ", log);
        Assert.Contains("LocalData/Config/Tips.json", log);
        game.Run("type PlayerName Zed");
        // Any other name hides the overlay again.
        Assert.DoesNotContain("GUI  ", game.Screen());
        // Before the unlock name the skin list does not hold every type-1 skin.
        Assert.NotEqual(GameCache.GetInstance().SkinData.Count(s => s.Value.Type == 1), game.Progress.SkinList.Count);

        // Only the first 16 characters are compared, so anything may follow.
        game.Run("type PlayerName " + adminName + "x");
        foreach (SkinData item in GameCache.GetInstance().SkinData.Values)
        {
            // Type-1 entries must be in the skin list and every other type in the tail-effect
            // list.
            Assert.Contains(item.id, item.Type == 1 ? game.Progress.SkinList : game.Progress.TailEffectList);
        }
    }

    [Fact]
    public void TheModePickerGreysTheStartScreenAndSetsTheStartButton()
    {
        Game game = new Game();
        Image start = StartUI.instance._StartNormalBtn.GetComponent<Image>();
        game.Run("click GameModeBtn");
        string picker = game.Screen();
        Assert.Contains("UI_GameModes(Clone)/Modes/Chicken/New/Text", picker);
        Assert.DoesNotContain("HideObj", picker);
        // While the picker is open the start button is greyed to 606060FF and HideObj is hidden.
        Assert.Equal(ConstData.HexToColor("606060FF"), start.color);

        game.Run("click Canvas/Panel/UI_GameModes(Clone)/Modes/Solo");
        string solo = game.Screen();
        Assert.DoesNotContain("UI_GameModes", solo);
        Assert.Contains("HideObj/SettingBtn", solo);
        Assert.Equal(Color.white, start.color);
        // Each mode sets its own start-button sprite.
        Assert.Equal("Btn_start1_classic_solo", start.sprite.name);
        Assert.Contains("GameModeBtn/New/Text", solo);

        game.Run("click GameModeBtn");
        Assert.Contains("Modes/Chicken/New/Text", game.Screen());
        game.Run("click Canvas/Panel/UI_GameModes(Clone)/Modes/Chicken");
        Assert.Equal("Btn_start1_battle", start.sprite.name);
        // Picking Chicken clears the "new" markers on the mode button and on Chicken itself.
        Assert.DoesNotContain("GameModeBtn/New", game.Screen());
        Assert.True(game.Progress.IsShowModeNew);

        game.Run("click GameModeBtn");
        Assert.DoesNotContain("Chicken/New", game.Screen());
        game.Run("click Canvas/Panel/UI_GameModes(Clone)/Modes/Normal");
        Assert.Equal("Btn_start1_classic", start.sprite.name);
        Assert.DoesNotContain("GameModeBtn/New", game.Screen());
        game.Run("pause");
        // Pausing writes the save, which keeps IsShowModeNew set.
        Assert.Contains("\"IsShowModeNew\":true", game.SaveFile);
    }

    [Fact]
    public void SettingsTurnMusicAndSoundOffAndOnAndOpenThePage()
    {
        Game game = new Game();
        AudioSource music = SoundManage.GetInstance().Music;
        Assert.True(music.isPlaying);
        game.Run("click SettingBtn");
        Assert.Contains("Music/toggleOpen/Text  \"On\"", game.Screen());
        game.Run("click toggleOpen");
        Assert.Contains("Music/toggleClose/Text  \"Off\"", game.Screen());
        Assert.False(music.isPlaying);
        Assert.False(game.Progress.IsOpenMusic);
        // The one music toggle clears both the music and sound flags.
        Assert.False(game.Progress.IsOpenSound);
        game.Run("click buttonClose");
        Assert.DoesNotContain("UI_Setting", game.Screen());

        game.Run("click SettingBtn");
        Assert.Contains("Music/toggleClose/Text  \"Off\"", game.Screen());
        game.Run("click toggleClose");
        Assert.Contains("Music/toggleOpen/Text  \"On\"", game.Screen());
        Assert.True(music.isPlaying);
        Assert.True(game.Progress.IsOpenMusic);
        Assert.True(game.Progress.IsOpenSound);

        // No app is installed, so the page opens at its web address.
        game.Run("click openFbBtn");
        // The opened address must be exactly the https literal passed to OpenURL in SetUI.cs,
        // opened once.
        Assert.Equal(new[] { Game.FromSource("SetUI.cs", "OpenURL\\(\"(https://[^\"]+)\"\\)") }, Application.s_OpenedURLs);
        game.Run("click buttonClose");
        Assert.DoesNotContain("UI_Setting", game.Screen());
    }

    [Fact]
    public void TheExitPromptClosesOnNoAndSavesAndQuitsOnYesAndPauseSaves()
    {
        Game game = new Game();
        // No archive exists until the first save.
        Assert.False(File.Exists(Path.Combine(game.Folder, GameCache._Archive)));
        game.Progress.CurGradingExp = 42;
        // Pausing saves progress at once, before any quit.
        game.Run("pause");
        Assert.Contains("\"CurGradingExp\":42", game.SaveFile);
        game.Run("resume");

        game.Run("key Escape");
        Assert.Contains("UI_Exit(Clone)/BackMask/Text", game.Screen());
        game.Run("click Btn_no");
        Assert.DoesNotContain("UI_Exit", game.Screen());
        // Answering no closes the prompt without quitting.
        Assert.False(game.Host.HasQuit);

        game.Progress.CurGradingExp = 43;
        game.Run("key Escape");
        game.Run("click Btn_yes");
        Assert.True(game.Host.HasQuit);
        // Answering yes quits and saves the value set afterwards, 43.
        Assert.Contains("\"CurGradingExp\":43", game.SaveFile);
    }

    [Fact]
    public void TheExitPromptOpensOnlyOnceAndNotDuringAMatch()
    {
        Game game = new Game();
        game.Run("key Escape");
        game.Run("key Escape");
        // A second Escape while the prompt is open must not open another one.
        Assert.Equal(1, Count(game.Screen(), "UI_Exit(Clone)/BackMask/Text"));
        game.Run("click Btn_no");

        game.Run("click StartBtn");
        // Ten seconds after Start the match must be running.
        game.Wait(10);
        Assert.True(CreateGame.Instance.IsStartGame);
        game.Run("key Escape");
        // During a match Escape opens no exit prompt.
        Assert.DoesNotContain("UI_Exit", game.Screen());
    }
}
