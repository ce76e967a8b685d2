/*
 * Drives the map picker and the frame-rate check through screen text and click commands. The
 * picker has four pages: map 1 open and selected, map 2 locked, map 3 behind a countdown, and page
 * 4 hidden; paging wraps both ways. The countdown deadline lives in the progress data, so a second
 * Game on the same folder must show it and unlock the map for good once it passes. The frame-rate
 * test slows the frame step so the game sees fewer than thirty frames a second and offers a lower
 * resolution; that choice also carries over to the next launch.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using Xunit;

public class MapAndFpsTests
{
    /// <summary>
    /// Path prefix of the picker's objects as they appear in the screen text; if it is absent, the
    /// picker is closed.
    /// </summary>
    const string Picker = "Canvas/Panel/ShowMapUI/";

    [Fact]
    public void TheMapPickerPagesAroundAndALockedMapCannotBeChosen()
    {
        Game game = new Game();
        Assert.DoesNotContain(Picker, game.Screen());
        game.Run("click MapBtn");
        string first = game.Screen();
        Assert.Contains(Picker + "Index  \"01 / 04\"", first);
        Assert.Contains(Picker + "MapName  \"" + GameCache.GetInstance().MapData[1].Name + "\"", first);
        Assert.Contains(Picker + "SelectCheck/Text", first);
        Assert.Contains(Picker + "SelectBtn  [button, not clickable]", first);

        // Left from the first page wraps to the last, 04 / 04, which shows only an Unknown label
        // and no select controls.
        game.Run("click LeftBtn");
        string hidden = game.Screen();
        Assert.Contains(Picker + "Index  \"04 / 04\"", hidden);
        Assert.Contains(Picker + "Unknown/Text", hidden);
        Assert.DoesNotContain(Picker + "SelectBtn", hidden);
        Assert.DoesNotContain(Picker + "SelectCheck", hidden);

        game.Run("click RightBtn");
        Assert.Contains(Picker + "Index  \"01 / 04\"", game.Screen());
        game.Run("click RightBtn");
        game.Run("click RightBtn");
        string timeLocked = game.Screen();
        Assert.Contains(Picker + "Index  \"03 / 04\"", timeLocked);
        // The countdown starts at one hour, so a few frames after launch it reads 00:59:5 plus one
        // digit; the regex lets that last digit vary.
        Assert.Matches(new Regex(Regex.Escape(Picker + "TimeUnlock  \"Unlock in: 00:59:5") + "[0-9]\""), timeLocked);
        Assert.DoesNotContain(Picker + "SelectBtn", timeLocked);

        game.Run("click LeftBtn");
        string second = game.Screen();
        Assert.Contains(Picker + "MapName  \"" + GameCache.GetInstance().MapData[2].Name + "\"", second);
        Assert.DoesNotContain(Picker + "SelectCheck", second);
        Assert.DoesNotContain(Picker + "TimeUnlock", second);
        Assert.Contains(Picker + "Lock/Text", second);
        Assert.Contains(Picker + "SelectBtn  [button, not clickable]", second);
        // SelectBtn is not clickable on a locked map, so the click leaves map 1 current and Game1
        // loaded.
        game.Run("click SelectBtn");
        game.Wait(4);
        Assert.Equal(1, game.Progress.CurMapId);
        Assert.Equal("Game1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ATimeLockedMapKeepsItsCountdownAcrossLaunchesUnlocksForGoodOnceItPassesAndLoadsWhenChosen()
    {
        Game game = new Game();
        game.Run("click MapBtn");
        // The saved deadline (to the second, as the save file keeps it) is half an hour away.
        DateTime finish = DateTime.Now.AddMinutes(30);
        // Ticks below a whole second are dropped so the value equals what the next launch reads
        // back from the save file.
        finish = finish.AddTicks(-(finish.Ticks % TimeSpan.TicksPerSecond));
        game.Progress.GetTimeUnlockMapInfo(3).finishTime = finish;
        // The next Game loads its progress from this folder, so the deadline must be written out
        // before it boots; the pause command is how the test gets it written.
        game.Run("pause");

        Game next = new Game(game.Folder);
        GameCacheInfo progress = next.Progress;
        next.Run("click MapBtn");
        next.Run("click RightBtn");
        next.Run("click RightBtn");
        Assert.Contains(Picker + "TimeUnlock  \"Unlock in: 00:29:5", next.Screen());
        // Only map 3 is on the countdown list, and reloading did not duplicate it.
        Assert.Single(progress.TimeUnlockMapList);
        Assert.Equal(finish, progress.GetTimeUnlockMapInfo(3).finishTime);

        // Moving the deadline one second into the past lets the picker's next refresh unlock map 3
        // without a real wait.
        progress.GetTimeUnlockMapInfo(3).finishTime = DateTime.Now.AddSeconds(-1);
        next.Wait(0.2f);
        string unlocked = next.Screen();
        Assert.DoesNotContain(Picker + "TimeUnlock", unlocked);
        Assert.DoesNotContain(Picker + "Lock/Text", unlocked);
        Assert.Contains(Picker + "SelectBtn  [button]", unlocked);
        // Map 3 joins the usable list after map 1; paging away and back must not add it a second
        // time.
        Assert.Equal(new[] { 1, 3 }, progress.CanUseMapList);

        next.Run("click LeftBtn");
        next.Run("click RightBtn");
        Assert.DoesNotContain(Picker + "Lock/Text", next.Screen());
        Assert.Equal(new[] { 1, 3 }, progress.CanUseMapList);

        next.Run("click SelectBtn");
        Assert.Equal(3, progress.CurMapId);
        // Choosing the map records a ChangeMap event with the map id as its last analytics event.
        Assert.Equal("ChangeMap ChangeMap=3", AppsFlyer.s_Events.Last());
        next.Wait(4);
        Assert.Equal("Game3", SceneManager.GetActiveScene().name);
        Assert.NotNull(UnityEngine.GameObject.Find("Map3(Clone)"));
        Assert.Null(UnityEngine.GameObject.Find("Map1(Clone)"));
        Assert.Contains("UI_StartUI/Other/Bottom/StartBtn", next.Screen());
    }

    [Fact]
    public void UnderThirtyFramesASecondTheLowerResolutionIsOfferedOnceAndKept()
    {
        // A step of 0.05 s means 20 frames a second, below the thirty that triggers the offer.
        Environment.SetEnvironmentVariable("UNITY_FRAME_STEP", "0.05");
        try
        {
            Game game = new Game();
            string title = GameCache.GetInstance().TipsData[13].Desc;
            string offer = game.Screen();
            // Tips 13 and 14 supply the offer's title and body.
            Assert.Contains("UI_Message(Clone)/BackMask/Title  \"" + title + "\"", offer);
            Assert.Contains("UI_Message(Clone)/BackMask/Content  \"" + GameCache.GetInstance().TipsData[14].Desc + "\"", offer);
            game.Wait(4.5f);
            // After another 4.5 s the title appears exactly once, so the offer is not stacked
            // again while it is open.
            Assert.Single(Regex.Matches(game.Screen(), Regex.Escape(title)));

            game.Run("click ConfirmBtn");
            // Confirming switches the screen to 648 by 1152 and stores the same numbers in the
            // progress.
            Assert.Equal(648, UnityEngine.Screen.width);
            Assert.Equal(1152, UnityEngine.Screen.height);
            Assert.Equal(648, game.Progress.width);
            Assert.Equal(1152, game.Progress.height);
            game.Wait(4.5f);
            Assert.DoesNotContain(title, game.Screen());
            game.Run("quit");

            Game next = new Game(game.Folder);
            // The next launch on the same folder reads the stored resolution, applies it and does
            // not offer it again, even at the slow frame rate.
            Assert.True(ShowFPS.IsChangeRatio);
            Assert.Equal(648, UnityEngine.Screen.width);
            Assert.Equal(1152, UnityEngine.Screen.height);
            Assert.DoesNotContain(title, next.Screen());
        }
        finally
        {
            // The variable is process-wide, so it is cleared even when an assert fails; otherwise
            // later tests would boot at the slow step.
            Environment.SetEnvironmentVariable("UNITY_FRAME_STEP", null);
        }
    }
}
