/*
 * Tests for the shop, the timed and video gifts, the No Ads purchase and the rate prompt, each
 * driving a fresh Game through typed commands. They check the text dump from Screen(), where each
 * line is a scene path followed by its quoted text or flags such as [button], along with Progress
 * fields and the save file. Item builds shop tile paths, Do runs commands and requires each to
 * succeed, and Relaunch saves and reopens the same folder so persisted state can be checked. Some
 * tests set Progress fields before the first command or before a relaunch to stage a state without
 * playing up to it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

public class ShopAndGiftTests
{
    const string Store = "Canvas/Panel/UI_Store(Clone)/BackMask/";
    const string StartScreen = "Canvas/Panel/UI_StartUI/Other/";
    const string Gift = "Canvas/Panel/UI_MessageGift(Clone)/BackMask/";
    const string VideoGift = StartScreen + "HideObj/WatchVideoGift/VideoBg";

    /// <summary>The k-th shop tile (0 first) of a section: Random, Grade, Ads, Gift or Achieve.</summary>
    static string Item(string section, int k)
    {
        // Only tiles after the first get a suffix, so Item("Gift", 2) ends in
        // "/Gift/UI_Store_Item(Clone)#2" and Item("Gift", 0) ends in "/Gift/UI_Store_Item(Clone)".
        return Store + "Scroll View/Viewprot/Content/" + section + "/UI_Store_Item(Clone)" + (k > 0 ? "#" + k : "");
    }

    /// <summary>Runs the commands as typed; each must be carried out without complaint.</summary>
    static void Do(Game game, params string[] commands)
    {
        foreach (string c in commands)
        {
            // An empty reply means the command was carried out. The assertion throws on the first
            // failing command, so the commands after it never run.
            Assert.Equal(string.Empty, game.Run(c));
        }
    }

    /// <summary>Saves (the app goes to the background) and launches the app again on the same folder.</summary>
    static Game Relaunch(Game game)
    {
        // Progress changes made directly on the old game, such as winCount or FinishTime, reach
        // the new game only because this pause writes them out first. Callers must switch to the
        // returned game.
        Do(game, "pause");
        return new Game(game.Folder);
    }

    [Fact]
    public void TheShopWearsAnUnlockedSkinPreviewsALockedOneAndClosesToTheStartScreen()
    {
        Game game = new Game();
        // With 100 grade points, Grade tile 0 (goal 100) is unlocked and shows "New", while Grade
        // tile 1 (goal 300) stays locked and shows its price.
        game.Progress.CurGradingExp = 100;
        Do(game, "click SkinBtn");
        string shop = game.Screen();
        Assert.DoesNotContain(StartScreen, shop);
        Assert.Contains(Item("Grade", 0) + "/New/Text  \"New\"", shop);
        Assert.Contains(Item("Grade", 1) + "/Price/desc  \"300\"", shop);
        Assert.Contains(Item("Ads", 0) + "/WatchAds/Text  \"2 Ads Left\"", shop);
        Assert.Contains(Item("Gift", 0) + "/Desc/Text  \"No Ads\"", shop);
        Assert.Contains(Item("Gift", 2) + "/Desc/Text  \"Gift\"", shop);
        Assert.Contains(Item("Achieve", 0) + "/Desc/Text  \"0/3\"", shop);

        Do(game, "click randomBtn");
        Assert.Contains("UnlockDesc/desc  \"Use a random unlocked skin\"", game.Screen());
        Assert.True(game.Progress.isRandomSkin);

        // Clicking a locked tile changes the description, but random stays on, as the next asserts
        // check.
        Do(game, "click " + Item("Grade", 1));
        Assert.Contains("UnlockDesc/desc  \"Reach 300 grade points\"", game.Screen());
        Assert.Equal(2, game.Progress.CurSkin);
        Assert.True(game.Progress.isRandomSkin);

        // Clicking the owned skin wears it. It sets CurSkin, turns random off and also updates the
        // live player's skin id.
        Do(game, "click " + Item("Grade", 0));
        Assert.Contains("UnlockDesc/desc  \"Reach 100 grade points\"", game.Screen());
        Assert.Equal(1, game.Progress.CurSkin);
        Assert.False(game.Progress.isRandomSkin);
        Assert.Equal(1, PlayerManage.GetInstance().MainPlayer._CurSkinID);

        Do(game, "click TailButton");
        string tails = game.Screen();
        Assert.Contains("UnlockDesc/desc  \"Default tail\"", tails);
        Assert.Contains(Item("Grade", 0) + "/Price/desc  \"200\"", tails);
        // The tail tab has no Ads section.
        Assert.DoesNotContain(Item("Ads", 0), tails);
        Do(game, "click " + Item("Grade", 0));
        Assert.Contains("UnlockDesc/desc  \"Reach 200 grade points\"", game.Screen());
        Assert.Equal(13, game.Progress.CurTailEffect);

        Do(game, "click CloseButton");
        string start = game.Screen();
        Assert.DoesNotContain("UI_Store", start);
        Assert.Contains(StartScreen + "Bottom/SkinBtn  [button]", start);
        Do(game, "pause");
        // The raw save text is matched, so the JSON field names and their order next to the comma
        // are part of what this test expects.
        Assert.Contains("\"CurSkin\":1,", game.SaveFile);
        Assert.Contains("\"isRandomSkin\":false", game.SaveFile);
    }

    [Fact]
    public void TheShopBuildsFromTheSkinTableWhateverItsOrderAndHowManyTimedGiftsItHolds()
    {
        // A downloaded skin table that lists the tails first and gives away the shop's skin (12) as a timed gift.
        JsonArray rows = (JsonArray)JsonNode.Parse(Game.FromSource("StreamingAssets/LocalData/Config/Skin.json", "(?s)(.*)"));
        // OrderByDescending is stable, so rows of the same Type keep their order. ToArray
        // materialises the sequence before Clear empties the array it reads from.
        JsonNode[] tailsFirst = rows.OrderByDescending(r => (int)r["Type"]).ToArray();
        // Clear also detaches each node from the array. A node that still has a parent cannot be
        // added again.
        rows.Clear();
        foreach (JsonNode row in tailsFirst)
        {
            rows.Add(row);
        }
        // This edits the same node object that was re-added to rows, so the change appears in the
        // file written below.
        tailsFirst.Single(r => (int)r["id"] == 12)["UnlockType"] = (int)ConstData.UnlockType.Timer;
        string folder = Path.Combine(Path.GetTempPath(), "gametest-download-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(folder, "LocalData", "Config"));
        File.WriteAllText(Path.Combine(folder, "LocalData", "Config", "Skin.json"), rows.ToJsonString());

        // The folder stands in as the downloaded data, so this table replaces the built-in one.
        Game game = new Game(folder);
        Do(game, "click SkinBtn");
        // Skin 12 lands as the fourth Gift tile (index 3), after the three Gift tiles present with
        // the stock table.
        Assert.Contains(Item("Gift", 3) + "/Desc/Text  \"" + GameCache.GetInstance().SkinData[12].Desc + "\"", game.Screen());
        // Skin 2 is still owned even though the rows were reordered.
        Assert.Contains(2, game.Progress.SkinList);
    }

    [Fact]
    public void RandomWearsAnotherOwnedSkinWhenTheMatchStarts()
    {
        Game game = new Game();
        game.Progress.CurGradingExp = 100;
        // Random is set on in the shop. CurSkin stays 2 until a match starts.
        Do(game, "click SkinBtn", "click randomBtn", "click CloseButton");
        Assert.Equal(2, game.Progress.CurSkin);
        Do(game, "click StartSoloBtn");
        game.Wait(6);
        // With skins 1 and 2 owned, the only other choice is 1. Random stays on for later matches.
        Assert.Equal(1, game.Progress.CurSkin);
        Assert.True(game.Progress.isRandomSkin);
        Assert.Equal(1, PlayerManage.GetInstance().MainPlayer._CurSkinID);
    }

    [Fact]
    public void KillsPointsWinsNoAdsAndGiftsUnlockAtTheirGoalAsNewAndAPendingTailOpensTheTailTab()
    {
        Game game = new Game();
        // Each value meets a goal: 3 kills matches the "0/3" Achieve goal, 500 points, 2 wins, ads
        // off (the No Ads gift), and two gifts awaiting display.
        game.Progress.killPlayerCount = 3;
        game.Progress.grossPts = 500;
        game.Progress.winCount = 2;
        game.Progress.IsShowADS = false;
        game.Progress.UnLockGiftList.Add(8);
        game.Progress.UnLockGiftList.Add(15);
        Do(game, "click SkinBtn");
        string tails = game.Screen();
        Assert.Contains("UnlockDesc/desc  \"Default tail\"", tails);
        Assert.Contains(Item("Gift", 0) + "/New/Text  \"New\"", tails);
        // The shop opens on the tail tab because pending gift 15 is a tail, and opening the shop
        // shows it as New.
        Assert.Contains(15, game.Progress.TailEffectList);

        Do(game, "click SkinButton");
        string skins = game.Screen();
        for (int k = 0; k < 3; k++)
        {
            Assert.Contains(Item("Gift", k) + "/New/Text  \"New\"", skins);
            Assert.Contains(Item("Achieve", k) + "/New/Text  \"New\"", skins);
            // Unlocked achievement tiles drop their progress text.
            Assert.DoesNotContain(Item("Achieve", k) + "/Desc/Text", skins);
        }
        // No grade points are staged here, so Grade tile 0 stays locked with its price.
        Assert.Contains(Item("Grade", 0) + "/Price/desc  \"100\"", skins);
        Assert.DoesNotContain(Item("Grade", 0) + "/New", skins);
        foreach (int id in new[] { 6, 7, 8, 9, 10, 11 })
        {
            Assert.Contains(id, game.Progress.SkinList);
        }
        // Opening the shop consumes the pending gift list.
        Assert.Empty(game.Progress.UnLockGiftList);
    }

    [Fact]
    public void AnAdsItemCountsDownWithEachFinishedVideoAndUnlocksAtZero()
    {
        Game game = new Game();
        Do(game, "click SkinBtn");
        // The watch button cannot be clicked until its tile is selected.
        Assert.Contains(Item("Ads", 0) + "/WatchAds  [button, not clickable]", game.Screen());
        Do(game, "click " + Item("Ads", 0));
        Assert.Contains("UnlockDesc/desc  \"Watch 2 videos to unlock\"", game.Screen());
        Do(game, "click " + Item("Ads", 0) + "/WatchAds");
        // The short wait lets the simulated video finish before its reward is counted.
        game.Wait(0.2f);
        string once = game.Screen();
        Assert.Contains(Item("Ads", 0) + "/WatchAds/Text  \"1 Ads Left\"", once);
        // Each Ads tile keeps its own count. Watching tile 0 leaves tile 1 at 2.
        Assert.Contains(Item("Ads", 1) + "/WatchAds/Text  \"2 Ads Left\"", once);
        Assert.DoesNotContain(4, game.Progress.SkinList);

        Do(game, "click " + Item("Ads", 0) + "/WatchAds");
        game.Wait(0.2f);
        string twice = game.Screen();
        Assert.Contains(Item("Ads", 0) + "/New/Text  \"New\"", twice);
        Assert.DoesNotContain(Item("Ads", 0) + "/WatchAds", twice);
        Assert.Contains(Item("Ads", 1) + "/WatchAds/Text  \"2 Ads Left\"", twice);
        Assert.Contains(4, game.Progress.SkinList);
        // After unlocking there is no timed-unlock record left for skin 4.
        Assert.Null(game.Progress.GetTimeUnlockEffectInfo(4));
    }

    [Fact]
    public void TheGiftCountdownGrantsItsSkinWithTheGiftMessageStartsTheNextGiftAndEndsAfterTheLast()
    {
        Game game = new Game();
        // The first gift starts at under 30 seconds, so the countdown reads 00:00:2x.
        Assert.Matches("TimeGift/CountDown  \"00:00:2\\d\"", game.Screen());
        Assert.DoesNotContain(StartScreen + "Bottom/SkinBtn/New", game.Screen());

        game.Wait(30);
        string first = game.Screen();
        Assert.Contains(Gift + "Title  \"Congratulations\"", first);
        Assert.Contains(Gift + "Desc  \"You got a new skin!\"", first);
        Assert.Contains(StartScreen + "Bottom/SkinBtn/New/Text  \"New\"", first);
        // Granting one gift starts the next at once, with a countdown of 20 to 39 seconds.
        Assert.Matches("TimeGift/CountDown  \"00:00:[23]\\d\"", first);
        Assert.Contains(8, game.Progress.UnLockGiftList);
        Assert.Equal(2, game.Progress.CurGiftInfo.GrifID);
        // The message must be dismissed before the next grant can show its own.
        Do(game, "click " + Gift + "ConfirmBtn");
        Assert.DoesNotContain("UI_MessageGift", game.Screen());

        game.Wait(30);
        string last = game.Screen();
        Assert.Contains(Gift + "Title  \"Congratulations\"", last);
        Assert.DoesNotContain("TimeGift", last);
        Assert.Contains(15, game.Progress.UnLockGiftList);
        Assert.Null(game.Progress.CurGiftInfo);
        // After the last gift, the current gift is null, the search flag is off and the countdown
        // is removed.
        Assert.False(game.Progress.IsFindGift);
    }

    [Fact]
    public void AGiftCountdownGoesOnByTheClockAcrossARelaunchAndOneThatRanOutWhileClosedIsGrantedAtLaunch()
    {
        Game game = new Game();
        game.Wait(10);
        // FinishTime is wall-clock UTC, so the countdown after the relaunch is read from it. About
        // 50 seconds minus launch time gives a 30 to 49 second countdown.
        game.Progress.CurGiftInfo.FinishTime = DateTime.UtcNow.AddSeconds(50);
        game = Relaunch(game);
        Assert.Matches("TimeGift/CountDown  \"00:00:[34]\\d\"", game.Screen());
        Assert.Equal(1, game.Progress.CurGiftInfo.GrifID);

        // A finish time already past at launch grants gift 8 at startup and moves on to gift 2.
        game.Progress.CurGiftInfo.FinishTime = DateTime.UtcNow.AddSeconds(-5);
        game = Relaunch(game);
        string start = game.Screen();
        Assert.Contains(Gift + "Desc  \"You got a new skin!\"", start);
        Assert.Contains(StartScreen + "Bottom/SkinBtn/New/Text  \"New\"", start);
        Assert.Matches("TimeGift/CountDown  \"00:00:[23]\\d\"", start);
        Assert.Contains(8, game.Progress.UnLockGiftList);
        Assert.Equal(2, game.Progress.CurGiftInfo.GrifID);
    }

    [Fact]
    public void AGiftThatEndsDuringAMatchShowsItsMessageBackOnTheStartScreen()
    {
        Game game = new Game();
        Do(game, "click StartSoloBtn");
        // The gift runs out during the match, but its message is held back until play returns to
        // the start screen.
        game.Wait(60);
        Assert.DoesNotContain("UI_MessageGift", game.Screen());
        Do(game, "click ContinueBtn");
        game.Wait(6);
        string start = game.Screen();
        Assert.Contains(Gift + "Desc  \"You got a new skin!\"", start);
        Assert.Contains(StartScreen + "Bottom/SkinBtn/New/Text  \"New\"", start);
        Assert.Contains(StartScreen + "HideObj/TimeGift/CountDown", start);
        Assert.Contains(8, game.Progress.UnLockGiftList);
        // The held message is shown here, and the pending-tips flag is cleared.
        Assert.False(game.Progress.IsShowTips);
    }

    [Fact]
    public void EachFinishedVideoOfTheVideoGiftCountsAndTheGoalGrantsTheVideoSkin()
    {
        Game game = new Game();
        // The Num label embeds rich-text tags around the count of videos still needed, here 2.
        Assert.Contains(VideoGift + "/Num  \"VIDEO  <size=55><color=#FF001AFF>2</color></size>  TIMES\"", game.Screen());
        Do(game, "click " + VideoGift);
        game.Wait(0.2f);
        // After one video the video gift hides until the next launch. The count of 1 is saved.
        Assert.DoesNotContain(VideoGift, game.Screen());
        Assert.Equal(1, game.Progress.watchVideoNum);

        game = Relaunch(game);
        Assert.Contains(VideoGift + "/Num  \"VIDEO  <size=55><color=#FF001AFF>1</color></size>  TIMES\"", game.Screen());
        Do(game, "click " + VideoGift);
        game.Wait(0.2f);
        string start = game.Screen();
        Assert.Contains(Gift + "Desc  \"You got a new skin!\"", start);
        Assert.Contains(StartScreen + "Bottom/SkinBtn/New/Text  \"New\"", start);
        Assert.Contains(4, game.Progress.UnLockGiftList);
        // Reaching the goal grants skin 4 as a pending gift and resets the video count to 0.
        Assert.Equal(0, game.Progress.watchVideoNum);
    }

    [Fact]
    public void TheNoAdsOfferGoesToGoogleBillingAndAnUnpaidPurchaseRecordsTheFailAndKeepsAds()
    {
        // The event log is static and shared by all tests, so it is cleared before events are
        // checked.
        FirebaseAnalytics.s_Events.Clear();
        Game game = new Game();
        Do(game, "click ADSBtn");
        string offer = game.Screen();
        Assert.Contains(Gift + "Title  \"No Ads\"", offer);
        Assert.Contains(Gift + "Desc  \"Remove all ads and get 2 skins!\"", offer);
        Assert.NotNull(UnityPlayer.Host.FindObject("UI_GiftIcon(Clone)#1"));
        // The offer builds two gift icons, the unsuffixed one and #1, which matches "2 skins". A
        // third (#2) is absent.
        Assert.Null(UnityPlayer.Host.FindObject("UI_GiftIcon(Clone)#2"));

        Do(game, "click " + Gift + "ConfirmBtn");
        game.Wait(0.1f);
        Assert.Contains("Click_NoAds", FirebaseAnalytics.s_Events);
        // Billing is left unpaid here, so the purchase records a fail event and no success event.
        Assert.Contains("NoAds_Fail", FirebaseAnalytics.s_Events);
        Assert.DoesNotContain("NoAds_Success", FirebaseAnalytics.s_Events);
        string start = game.Screen();
        Assert.DoesNotContain("UI_MessageGift", start);
        Assert.Contains(StartScreen + "HideObj/ADSBtn  [button]", start);
        Assert.True(game.Progress.IsShowADS);
        Assert.DoesNotContain(6, game.Progress.UnLockGiftList);
    }

    [Fact]
    public void APaidPurchaseTurnsAdsOffGrantsTheNoAdsSkinsAndOnlyTheShopsAdsItemsStillShowVideos()
    {
        FirebaseAnalytics.s_Events.Clear();
        Game game = new Game();
        // A static flag makes the billing call report the purchase as paid.
        UnityEngine.GooglePlayBilling.s_Paid = true;
        Do(game, "click ADSBtn", "click " + Gift + "ConfirmBtn");
        game.Wait(0.1f);
        string start = game.Screen();
        Assert.Contains("NoAds_Success", FirebaseAnalytics.s_Events);
        Assert.Contains(Gift + "Desc  \"Ads removed! You got these skins:\"", start);
        Assert.DoesNotContain("ADSBtn", start);
        Assert.Contains(StartScreen + "Bottom/SkinBtn/New/Text  \"New\"", start);
        Assert.False(game.Progress.IsShowADS);
        // The two skins promised by the offer, 6 and 7, become pending gifts.
        Assert.Contains(6, game.Progress.UnLockGiftList);
        Assert.Contains(7, game.Progress.UnLockGiftList);

        Do(game, "click " + Gift + "ConfirmBtn", "click " + VideoGift);
        game.Wait(0.2f);
        // With ads off, the start screen video gift no longer counts videos or grants anything.
        Assert.Equal(0, game.Progress.watchVideoNum);
        Assert.DoesNotContain("UI_MessageGift", game.Screen());

        Do(game, "click SkinBtn", "click " + Item("Ads", 0), "click " + Item("Ads", 0) + "/WatchAds");
        game.Wait(0.2f);
        // Shop Ads tiles still count videos after the purchase.
        Assert.Contains(Item("Ads", 0) + "/WatchAds/Text  \"1 Ads Left\"", game.Screen());

        game = Relaunch(game);
        // Ads stay off across a relaunch, so the setting is saved.
        Assert.DoesNotContain("ADSBtn", game.Screen());
    }

    [Fact]
    public void TheRatePromptShowsAfterTheSecondWinAndItsYesOpensTheStorePage()
    {
        Game game = new Game();
        Assert.DoesNotContain("UI_Rate", game.Screen());
        game.Progress.isWin = true;
        game.Progress.winCount = 1;
        game = Relaunch(game);
        // One win is not enough for the prompt.
        Assert.DoesNotContain("UI_Rate", game.Screen());

        game.Progress.winCount = 2;
        game = Relaunch(game);
        // With two wins staged and saved, the prompt appears at launch.
        Assert.Contains("UI_Rate(Clone)/BackMask/Btn_yes  [button]", game.Screen());
        Do(game, "click CloseButton");
        Assert.DoesNotContain("UI_Rate", game.Screen());
        // Closing opens nothing and leaves the prompt to appear again at the next launch.
        Assert.Empty(AndroidJavaObject.s_StartedActivities);

        game = Relaunch(game);
        Do(game, "click Btn_yes");
        Assert.DoesNotContain("UI_Rate", game.Screen());
        // Yes starts one VIEW intent on the market page, built from Application.identifier.
        Assert.Equal(new[] { "android.intent.action.VIEW market://details?id=" + Application.identifier }, AndroidJavaObject.s_StartedActivities);
    }
}
