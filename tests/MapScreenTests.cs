/*
 * Checks the main menu: the scrolling map strip, the record switch, the play limit and the panel
 * for ads or buying. Each test boots a fresh engine through Play.Start, optionally seeding
 * PlayerPrefs as space-separated key=value pairs. It then drives the screen with click, drag and
 * wait commands. Scene loading is judged by Engine.sceneName, and state by GameDataManager and the
 * preferences file.
 */
using System.IO;
using System.Linq;
using com.amazon.device.iap.cpt;
using UnityEngine;
using Xunit;

public class MapScreenTests : Play
{
    [Fact]
    public void MapsShowUnlockedAndADragSnapsToTheNearestMap()
    {
        Start();
        // The strip lists one scroll item per map, with sprites in the order of Scenes.maps.
        Assert.Equal(Scenes.maps, MapScroller.instance.mapScrollItems.Select(m => m.GetComponent<SpriteRenderer>().sprite.name));

        // A 56-pixel leftward drag settles on the next map. Only the centred map then gets an
        // enabled collider, and the camera, ground materials and light colour switch to the desert
        // set.
        Do("drag 400 240 344 240", "wait 2");
        Assert.Equal("MainMenu", Engine.sceneName);
        Assert.Equal(10, Find("MainCamera").transform.position.x);
        Assert.Equal(new[] { "Desert ground", "Desert mountains", "Desert trees" }, MapScroller.instance.materials.Select(m => m.mainTexture.name));
        Assert.Equal(196 / 255f, MapScroller.instance.globalLight.color.g, 3);
        Assert.Equal(new[] { false, true, false }, MapScroller.instance.mapScrollItems.Select(m => m.GetComponent<BoxCollider>().enabled));
        Assert.True(Find("MainMenu/RecordButton").activeSelf);

        // On the Amazon device model the record button is hidden.
        Start(amazon);
        Assert.False(Find("MainMenu/RecordButton").activeSelf);
    }

    [Fact]
    public void TheRecordButtonSwitchesRecording()
    {
        Start();
        Do("click MainMenu/RecordButton");
        Assert.True(GameDataManager.instance.isRecording);
        Assert.Equal("Recording: On", Find("RecordButton").GetComponent<TextMesh>().text);
        Do("click MainMenu/RecordButton");
        Assert.False(GameDataManager.instance.isRecording);
    }

    [Fact]
    public void ATapOnTheCentredMapLoadsItsScene()
    {
        Start();
        // Desert is not yet centred, so the tap does not load it.
        Do("click Desert", "wait 1");
        Assert.Equal("MainMenu", Engine.sceneName);

        // A 40-pixel drag centres Desert. A tap then shows the progress bar, and the scene changes
        // within half a second.
        Do("drag 480 240 440 240", "wait 1", "click Desert", "wait 0.1");
        Assert.Equal("MainMenu", Engine.sceneName);
        Assert.True(Find("MainMenu/ProgressBar").activeSelf && Find("MainMenu/ProgressBarBG").activeSelf);
        Do("wait 0.4");
        Assert.Equal("Desert", Engine.sceneName);
        Assert.Equal("Desert", MainGame.instance.mapToLoad);
    }

    [Fact]
    public void AfterTwoLostRoundsATapOpensThePanelAndNevermindClosesIt()
    {
        // Two deaths in preferences put the unbought game at its limit, so the tap opens the panel
        // instead of loading.
        Start(prefs: "numberOfDeaths=2");
        Do("click Grassland");
        Assert.Equal("MainMenu", Engine.sceneName);
        Assert.True(Find("GameData/MonetizationPanel").activeSelf);

        Do("click NevermindButton");
        Assert.False(Find("GameData/MonetizationPanel").activeSelf);
    }

    [Fact]
    public void AWatchedAdClearsTheDeathsAndLoadsTheMap()
    {
        Start(prefs: "numberOfDeaths=2");
        // Watching an ad resets the deaths in memory and in preferences, and then loads the tapped
        // map.
        Do("click Grassland", "click WatchAdsButton", "wait 0.5");
        Assert.Equal("Grassland", Engine.sceneName);
        Assert.Equal(0, GameDataManager.instance.numberOfDeaths);
        Assert.Equal(0, PlayerPrefs.GetInt("numberOfDeaths"));
    }

    [Theory]
    [InlineData("Generic Android")]
    [InlineData("Amazon KFTT")]
    public void BuyingStaysUnpaidUntilTheStoreAnswersPaid(string device)
    {
        // The store first answers unpaid, so buying changes nothing and the panel stays open.
        Start(device, prefs: "numberOfDeaths=2");
        Do("click Grassland", "click BuyGameButton");
        Assert.False(GameDataManager.instance.isPremiumVersion);
        Assert.True(Find("GameData/MonetizationPanel").activeSelf);

        // Both billing flags are set, so whichever store the device model picks answers paid on
        // the next try.
        GooglePlayBilling.testPaid = AmazonIapV2Impl.testPaid = true;
        Do("click NevermindButton", "wait 1", "click Grassland", "click BuyGameButton");
        Assert.True(GameDataManager.instance.isPremiumVersion);
        Assert.False(Find("GameData/MonetizationPanel").activeSelf);
        // Preferences are stored one key=value per line, the same form Start writes from the prefs
        // argument.
        Assert.Contains("isPremiumVersion=1", File.ReadAllLines(prefsFile));
    }
}
