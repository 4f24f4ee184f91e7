/*
 * Tests for the sound switch, level screen, order list, rating popup, merch link, post-effect
 * material cache and wheel. Each test drives the scene through text commands passed to Do, such as
 * open, click, wait, set, pref, key and material. It then checks the result through host.Find for
 * the scene objects, Saved for stored prefs, or LastLine and Printed for log output. The wait
 * values in seconds fix the timing each screen must keep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SoundSwitchTests : SceneTest
{
    [Fact]
    public void MuteAndUnmuteSetTheMixer()
    {
        Do("click sound/MuteSound");
        Assert.Equal("AudioMixer isSound = -80", LastLine);
        Do("click sound/UnmuteSound");
        Assert.Equal("AudioMixer isSound = 0", LastLine);
    }
}

public class LevelScreenTests : SceneTest
{
    /// <summary>
    /// Reads the sprite name of each of the three star images in index order, so lit and unlit
    /// stars can be compared as one array.
    /// </summary>
    string[] Stars() => Enumerable.Range(0, 3).Select(i => host.Find("level/star" + i).GetComponent<Image>().sprite.name).ToArray();

    [Fact]
    public void ShowsTheLevelLightsTheStarsInTurnAndPostsTheScore()
    {
        Do("set GameSetting.Num_Levels 3", "set LevelScreen.numberStar 2", "pref isLoginFB 1", "open level");
        Assert.Equal("LEVEL 3", Text("level/txtLevel"));
        Assert.True(host.Find("level/highScores").activeSelf);
        // With numberStar 2, one star is lit by 0.6 s and the second by 1.6 s, while the third
        // keeps its unlit sprite; the posted score is 3.
        Do("wait 0.6");
        Assert.Equal(new[] { "star-level", "tran", "tran" }, Stars());
        Assert.Contains("FB.API POST /me/scores score=3", Printed);
        Do("wait 1");
        Assert.Equal(new[] { "star-level", "star-level", "tran" }, Stars());
    }

    [Fact]
    public void UpgradeTutorialAtLevelFiveBlocksPlay()
    {
        // At level 5 with TutorialMap1 already set, the upgrade button shows and tutorial Step4
        // appears after 0.9 s; while it is up, Play must not load a scene even after 3.5 s.
        Do("set GameSetting.Num_Levels 5", "pref TutorialMap1 1", "open level");
        Assert.True(host.Find("level/buttonUpgrade").activeSelf);
        Do("wait 0.9");
        Assert.True(host.Find("map/Step4").activeSelf);
        Do("click level/Play", "wait 3.5");
        Assert.Equal(-1, SceneManager.loadedBuildIndex);
    }

    [Fact]
    public void PlayLoadsTheDaySceneAfterTheLoadingOverlay()
    {
        Do("set GameSetting.Num_Levels 3", "open level", "click level/Play");
        Assert.True(host.Find("level/Loading(Clone)/Animlogo").activeInHierarchy);
        // The load must land between 2.9 s and 3.1 s after the click, on build index 3 for level
        // 3, and playing sets TutorialMap1 to 1.
        Do("wait 2.9");
        Assert.Equal(-1, SceneManager.loadedBuildIndex);
        Do("wait 0.2");
        Assert.Equal(3, SceneManager.loadedBuildIndex);
        Assert.Equal(1, Saved("TutorialMap1"));

        // A new Host runs the second case: level 31 with Pan1Up 4 must load index 6 and copy 4
        // into GameSetting.Round_Pan_Num.
        host = new Host();
        Do("set GameSetting.Num_Levels 31", "pref Pan1Up 4", "open level", "click level/Play", "wait 3.1");
        Assert.Equal(6, SceneManager.loadedBuildIndex);
        Assert.Equal(4, GameSetting.Round_Pan_Num);
    }

    [Fact]
    public void ClosedHidesTheScreen()
    {
        Do("open level", "click level/Closed", "wait 0.5");
        Assert.False(host.Find("level").activeSelf);
    }
}

public class OrderListTests : SceneTest
{
    [Fact]
    public void ShowingTheListClearsCheckCus()
    {
        Do("open orders");
        // The flag is set directly between opening and reopening the list, so the assertion shows
        // that showing the list resets it.
        ListOrder.instance.checkCus = true;
        Do("close orders", "open orders");
        Assert.False(ListOrder.instance.checkCus);
    }
}

public class RatingTests : SceneTest
{
    /// <summary>
    /// The reward plist read from prefs gives 5 gems and 100 coins, which SendRate must pay out.
    /// </summary>
    const string Plist = "<plist><dict><key>numberGemReward</key><integer>5</integer><key>numberCoinReward</key><integer>100</integer></dict></plist>";

    /// <summary>
    /// xUnit builds a new instance for each test, so this resets the static stand-mode flag that
    /// StandModePaysNothing turns on.
    /// </summary>
    public RatingTests() => RatingManager.showRateStand = false;

    [Fact]
    public void SendRatePaysThePlistRewardsAndOpensTheStorePage()
    {
        Do("pref rateText Rate us", "pref KEY_CONTENT_PLIST " + Plist, "open rate");
        Assert.Equal("Rate us", Text("rate/TextRate"));
        Do("click rate/SendRate");
        Assert.Equal(5, Saved("Gem"));
        Assert.Equal(100, Saved("Coin"));
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.app", Printed);
        // The popup must hide itself within 0.3 s of sending.
        Do("wait 0.3");
        Assert.False(host.Find("rate").activeSelf);
    }

    [Fact]
    public void StandModePaysNothing()
    {
        Do("pref rateTextStand Thanks", "set RatingManager.showRateStand true", "open rate", "click rate/SendRate");
        Assert.Equal("Thanks", Text("rate/TextRate"));
        Assert.Equal(0, Saved("Coin"));
        Assert.Equal(0, Saved("Gem"));
    }

    [Fact]
    public void PlistWithoutTheKeysThrows()
    {
        Do("pref KEY_CONTENT_PLIST <plist><dict><key>other</key><integer>1</integer></dict></plist>");
        // The exception comes from opening the screen rather than from SendRate, so the plist keys
        // are read when the popup opens.
        Assert.Throws<KeyNotFoundException>(() => Do("open rate"));
    }

    [Fact]
    public void CloseRateHandsBackToGameWinWhenTheWinScreenIsUp()
    {
        Do("pref KEY_CONTENT_PLIST " + Plist, "open rate", "click rate/closeRate");
        Assert.DoesNotContain("GameWin", Printed);
        // Closing reports GameWin only once the win screen is open.
        Do("open game/win", "click rate/closeRate");
        Assert.Contains("GameWin", Printed);
    }
}

public class MerchShopTests : SceneTest
{
    [Fact]
    public void SendToShopOpensTheStorePage()
    {
        Do("open merch", "click merch/SendToShop");
        Assert.Contains("OpenURL https://teespring.com/stores/example-store", Printed);
    }
}

public class MaterialFactoryTests : SceneTest
{
    [Fact]
    public void GivesTheShadersMaterialNamedAfterTheTextPastTheLastSlash()
    {
        // The material name joins "PostFX - " with the text after the last slash in the shader
        // path, so Hidden/Post FX/Bloom gives Bloom.
        Do("material Hidden/Post FX/Bloom");
        Assert.Equal("PostFX - Bloom", LastLine);
    }

    [Fact]
    public void KeepsOneMaterialPerNameRefusesUnknownShadersAndDestroysThemOnDispose()
    {
        var bloom = host.materials.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, host.materials.Get("Hidden/Post FX/Bloom"));
        // A path with no slash uses the whole text as the name.
        Assert.Equal("PostFX - Standard", host.materials.Get("Standard").name);
        Assert.Throws<ArgumentException>(() => host.materials.Get("Hidden/Missing"));
        host.materials.Dispose();
        // The destruction is checked after a short wait; Unity's bool conversion then reports the
        // destroyed material as false, and the next Get builds a new one.
        Do("wait 0.02");
        Assert.False(bloom);
        Assert.NotSame(bloom, host.materials.Get("Hidden/Post FX/Bloom"));
    }
}

public class WheelTests : SceneTest
{
    /// <summary>
    /// Reads _MotionAmount from the motionVector renderer's material, which the wheel sets while it
    /// spins.
    /// </summary>
    float Motion() => host.Find("wheel/motionVector").GetComponent<Renderer>().material.GetFloat(Shader.PropertyToID("_MotionAmount"));

    [Fact]
    public void HoldingAnArrowSpinsTheWheelAndSetsTheMotionAmount()
    {
        Do("open wheel", "key UpArrow 0.3");
        // Holding UpArrow for 0.3 s gives 0.15, so the amount moves 0.5 per second, and DownArrow
        // for 0.6 s then takes it from 0.15 to -0.15.
        Assert.Equal(0.15f, Motion(), 3);
        Do("key DownArrow 0.6");
        Assert.Equal(-0.15f, Motion(), 3);
    }

    [Fact]
    public void MotionAmountIsClampedAtAQuarter()
    {
        Do("open wheel", "key UpArrow 1");
        // One second up would reach 0.5, and two seconds down from 0.25 would reach -0.75; both
        // are clamped to 0.25 and -0.25.
        Assert.Equal(0.25f, Motion());
        Do("key DownArrow 2");
        Assert.Equal(-0.25f, Motion());
    }
}
