using System;
using System.IO;
using System.Linq;
using com.amazon.device.iap.cpt;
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
        GooglePlayBilling.testPaid = false;
        AmazonIapV2Impl.testPaid = false;
        prefsFile = Path.GetTempFileName();
        File.WriteAllText(prefsFile, prefs.Replace(' ', '\n'));
        SystemInfo.deviceModel = device;
        UnityEngine.Random.InitState(seed);
        PlayerPrefs.Open(prefsFile);
        Scenes.Boot();
    }

    /// <summary>Starts and plays the first map until the bases are handed out.</summary>
    protected void StartMatch(string device = "Generic Android", int seed = 1, string prefs = "")
    {
        Start(device, seed, prefs);
        Do("click Grassland", "wait 0.04");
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
