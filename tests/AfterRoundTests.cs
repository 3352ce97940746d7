/*
 * Checks how a round ends, pauses and hands off to sharing, recording and leaderboards. Each test
 * starts through the Play base class and forces the ending with PlayToEnd. It then sends clicks
 * and waits as text commands and reads labels, PlayerPrefs and the shared static recorders of the
 * leaderboard, profile and recording classes. Play.Start clears those recorders and opens a fresh
 * preferences file, so a test that calls StartMatch again sees only the new match's effects.
 * Moving on through Quit and a map tap without a new Start keeps them.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Soomla.Profile;
using UnityEngine;
using Xunit;

public class AfterRoundTests : Play
{
    /// <summary>
    /// Reads the TextMesh label at a slash-separated scene path, which is where every
    /// round-complete figure these tests check is shown.
    /// </summary>
    private static string Text(string path) { return Find(path).GetComponent<TextMesh>().text; }

    [Fact]
    public void AWonRoundStopsTheMatchAndShowsTheWinnerTheCountsAndTheHighScore()
    {
        StartMatch();
        // PlayToEnd keeps one neutral neighbour of the start base and splits the other six neutral
        // bases three to the player and three to the computer. The player then takes that
        // neighbour, so the player ends with 5 bases (start, three, neighbour) against the
        // computer's 4 (start, three).
        PlayToEnd(playerWins: true);
        Assert.Equal("You Win", Text("RoundCompleteUI/YouWin/YouWinText"));
        Assert.Equal("5", Text("RoundCompleteUI/PlayerBases"));
        Assert.Equal("4", Text("RoundCompleteUI/AIBases"));
        Assert.Equal("1", Text("RoundCompleteUI/HighScore/HighScoreText"));
        // The high score is written to PlayerPrefs as well as shown, so it outlives the scene.
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
        Assert.True(Find("RoundCompleteUI/NextRound").activeSelf);
        Assert.False(Find("RoundCompleteUI/Twitter").activeSelf);
        // With every base collider off, taps on the map can no longer start moves once the round
        // is decided.
        Assert.All(Bases, b => Assert.False(b.GetComponent<BoxCollider>().enabled));

        // Eight seconds later no computer unit is under way, so the computer stops sending when
        // the round ends.
        Do("wait 8");
        Assert.DoesNotContain(MainGame.instance.units, u => u.UnitTeam == Team.Player2 && u.moveTweener != null);

        // Quitting after a win leaves the death count at 0 and posts nothing to Play Games, unlike
        // the lost round below.
        Do("click RoundCompleteUI/Quit/Button");
        Assert.Equal(0, PlayerPrefs.GetInt("numberOfDeaths"));
        Assert.Empty(PlayGamesPlatform.Instance.Scores);
    }

    [Fact]
    public void PauseDimsAndStopsTheMatchAndPlayResumesIt()
    {
        StartMatch();
        // The one-second wait lets the overlay reach its paused alpha of 0.8 before it is read.
        Do("click UI/Pause/PauseButton", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0.8f, Find("UI/Overlay").GetComponent<SpriteRenderer>().color.a, 3);
        Assert.True(Find("UI/PauseUI").activeSelf);
        Assert.False(Find("UI/Pause/PauseButton").activeSelf);
        // Time.time is scaled time, so with timeScale 0 it must not move during the three-second
        // wait.
        float frozen = Time.time;
        Do("wait 3");
        Assert.Equal(frozen, Time.time);

        Do("click UI/PauseUI/Play/Button", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Find("UI/Overlay").GetComponent<SpriteRenderer>().color.a);
        // Each base holds a single unit, so the paused seconds did not count toward filling the
        // bases.
        Assert.All(Bases, b => Assert.Single(b.unitsInBase));

        // A second pause and resume is checked because the first pair changed both buttons'
        // visibility.
        Do("click UI/Pause/PauseButton", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Do("click UI/PauseUI/Play/Button", "wait 1");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NextRoundPlaysTheSameMapOneRoundHigher()
    {
        StartMatch();
        PlayToEnd(playerWins: true);
        // A short wait is enough for the reload. The round label reads 2 while the map stays
        // Grassland.
        Do("click RoundCompleteUI/NextRound/Button", "wait 0.04");
        Assert.Equal("Grassland", Engine.sceneName);
        Assert.Equal("2", UITextManager.instance.roundNumber.text);
        Assert.False(Find("RoundCompleteUI/NextRound").activeInHierarchy);
    }

    [Theory]
    [InlineData("Generic Android")]
    [InlineData("Amazon KFTT")]
    public void QuittingALostRoundCountsADeathAndPostsTheRound(string device)
    {
        // The device model decides which leaderboard service receives the round when the player
        // quits.
        StartMatch(device);
        PlayToEnd(playerWins: false);
        Assert.Equal("AI Wins", Text("RoundCompleteUI/YouWin/YouWinText"));
        Assert.Equal("0", Text("RoundCompleteUI/HighScore/HighScoreText"));
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));
        Do("click RoundCompleteUI/Quit/Button");
        Assert.Equal("MainMenu", Engine.sceneName);
        Assert.Equal(1, GameDataManager.instance.numberOfDeaths);
        Assert.Equal(1, PlayerPrefs.GetInt("numberOfDeaths"));
        // Only the Amazon device model posts to the GameCircle board. Other devices post to Play
        // Games. In both cases the lost round posts a score of 1.
        if (device == amazon)
            Assert.Equal(1, AGSLeaderboardsClient.Scores["Highscore"]);
        else
            Assert.Equal(1, PlayGamesPlatform.Instance.Scores["YOUR_LEADERBOARD_ID"]);
    }

    [Fact]
    public void OnAmazonShareLogsInAndTweetsTheResult()
    {
        StartMatch(amazon);
        PlayToEnd(playerWins: false);
        // On Amazon the share button logs in to Twitter itself and posts a status naming the
        // rounds won, 0 here.
        Do("click RoundCompleteUI/Twitter/Button");
        Assert.Equal("Tweet Successful!!!", Text("RoundCompleteUI/Twitter/Button"));
        Assert.True(SoomlaProfile.IsLoggedIn(Provider.TWITTER));
        Assert.StartsWith("Hey!!! Just won 0 rounds in CAPTURE...", SoomlaProfile.PostedStatuses.Last());

        // This path goes through the menu without Start, so the Twitter session and the list of
        // posted statuses carry over into the second round.
        Do("click RoundCompleteUI/Quit/Button", "click Grassland", "wait 0.54");
        PlayToEnd(playerWins: false);
        // The player logs out and back in between rounds. The new round's button must not still
        // show the first round's success text.
        SoomlaProfile.Logout(Provider.TWITTER);
        SoomlaProfile.Login(Provider.TWITTER);
        Assert.NotEqual("Tweet Successful!!!", Text("RoundCompleteUI/Twitter/Button"));
        Do("click RoundCompleteUI/Twitter/Button");
        Assert.Equal("Tweet Successful!!!", Text("RoundCompleteUI/Twitter/Button"));
        // Two statuses in all: one from each round.
        Assert.Equal(2, SoomlaProfile.PostedStatuses.Count);
    }

    [Fact]
    public void ElsewhereShareOpensTheRecordingOrTellsHowToTurnItOn()
    {
        StartMatch();
        PlayToEnd(playerWins: false);
        // Without recording turned on, the share button's label becomes instructions instead of
        // sharing.
        Do("click RoundCompleteUI/Twitter/Button");
        Assert.StartsWith("To use this feature", Text("RoundCompleteUI/Twitter/Button"));

        StartMatch(record: true);
        PlayToEnd(playerWins: false);
        // Console output is captured only around the click, then restored to an auto-flushing
        // writer on standard output so later tests still print.
        StringWriter screen = new StringWriter();
        Console.SetOut(screen);
        Do("click RoundCompleteUI/Twitter/Button");
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Equal("Sharing...", Text("RoundCompleteUI/Twitter/Button"));
        // The captured output carries the recorded match's score of 1.
        Assert.Contains("score: 1", screen.ToString());
    }

    [Fact]
    public void AMatchIsRecordedWhenRecordingIsOn()
    {
        StartMatch(record: true);
        // Recording starts with the match when the menu's record button was switched on.
        Assert.True(Everyplay.IsRecording());
        // Recording pauses and resumes together with the game.
        Do("click UI/Pause/PauseButton", "wait 1");
        Assert.True(Everyplay.IsPaused());
        Do("click UI/PauseUI/Play/Button");
        Assert.False(Everyplay.IsPaused());

        // A lost round stops recording at once and tags it with score 1.
        PlayToEnd(playerWins: false);
        Assert.False(Everyplay.IsRecording());
        Assert.Equal(1, Everyplay.Metadata["score"]);

        // Start stops any recording, and a match without the record switch does not start one.
        StartMatch();
        Assert.False(Everyplay.IsRecording());

        StartMatch(record: true);
        // After a win, recording runs on until the player quits.
        PlayToEnd(playerWins: true);
        Assert.True(Everyplay.IsRecording());
        Do("click RoundCompleteUI/Quit/Button");
        Assert.False(Everyplay.IsRecording());
    }
}
