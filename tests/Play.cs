using System;
using System.IO;
using System.Linq;
using com.amazon.device.iap.cpt;
using GooglePlayGames;
using Soomla.Profile;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a fresh engine with a temporary preferences file, and sends
/// the host's commands. Every test fails when a script threw on the way.
/// </summary>
public abstract class Play : IDisposable
{
    protected static readonly string amazon = "Amazon KFTT";
    protected string prefsFile;

    protected void Start(string device = "Generic Android", int seed = 1, string prefs = "")
    {
        Engine.Reset();
        Everyplay.StopRecording();
        SoomlaProfile.Logout(Provider.TWITTER);
        SoomlaProfile.PostedStatuses.Clear();
        AGSLeaderboardsClient.Scores.Clear();
        PlayGamesPlatform.Instance?.Scores.Clear();
        GooglePlayBilling.testPaid = false;
        AmazonIapV2Impl.testPaid = false;
        prefsFile = Path.GetTempFileName();
        File.WriteAllText(prefsFile, prefs.Replace(' ', '\n'));
        SystemInfo.deviceModel = device;
        UnityEngine.Random.InitState(seed);
        PlayerPrefs.Open(prefsFile);
        Scenes.Boot();
    }

    /// <summary>Starts and plays the first map until the bases are handed out (the load takes half a second).</summary>
    protected void StartMatch(string device = "Generic Android", int seed = 1, string prefs = "", bool record = false)
    {
        Start(device, seed, prefs);
        if (record)
            Do("click MainMenu/RecordButton");
        Do("click Grassland", "wait 0.54");
    }

    /// <summary>
    /// Ends the round: every base but a neutral neighbour of the player's start base is handed out
    /// (three more to the player for a win), that neighbour gets nine of the player's units, and the
    /// player's next arrival there takes it.
    /// </summary>
    protected static void PlayToEnd(bool playerWins)
    {
        Base home = StartBase(Team.Player1);
        Base last = home.AdjecentBaseList.First(b => b.baseTeam == Team.None);
        last.baseType = BaseType.Cost10;
        int more = playerWins ? 3 : 0;
        foreach (Base b in Bases.Where(b => b.baseTeam == Team.None && b != last))
            b.baseTeam = more-- > 0 ? Team.Player1 : Team.Player2;
        foreach (Unit u in last.unitsInBase.ToArray())
            last.RemoveUnitFromBase(u);
        for (int i = 0; i < 9; i++)
            last.AddUnitToBase(Team.Player1);
        Do("wait 1.1");
        Click(home);
        Click(last);
        Do("wait 2.5");
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Assert.Equal(string.Empty, Program.Run(command));
    }

    protected static GameObject Find(string path) { return Program.Find(path); }

    protected static Base StartBase(Team team) { return Bases.Single(b => b.baseTeam == team && b.baseType == BaseType.StartBase); }

    protected static System.Collections.Generic.List<Base> Bases { get { return MainGame.instance.bases; } }

    protected static void Click(Base mBase) { Do("click " + mBase.name); }

    public void Dispose()
    {
        Assert.Equal(0, Engine.exceptions);
    }
}
