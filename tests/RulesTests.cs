/*
 * Checks single game rules by calling Base, MainGame, GameDataManager and PowerupManager methods
 * directly instead of only through taps. The rules covered are selection, the 25-unit cap and base
 * locks, how arrivals fight and capture, winner checks, the play limit, win streaks, the bomb
 * count and drop pools. Most tests start a match and wait until the bases have filled. They then
 * set base teams or add units by hand to build the case and read the counts the rule should leave.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : Play
{
    /// <summary>
    /// Counts units with a live move tween, which is how these tests tell a unit is under way.
    /// </summary>
    private static int Moving() { return MainGame.instance.units.Count(u => u.moveTweener != null); }

    private static int Units(Base mBase, Team team) { return mBase.unitsInBase.Count(u => u.UnitTeam == team); }

    private static Unit Arrival(Team team)
    {
        // Takes a unit from the pool and marks it used with a team but places it in no base.
        // OnUnitReachBase can then be fed an arrival without a real move.
        Unit unit = MainGame.instance.GetUnusedUnit();
        unit.isUsed = true;
        unit.UnitTeam = team;
        return unit;
    }

    [Fact]
    public void SelectionTakesHalfRoundedUpThenAllAndSkipsMovingUnits()
    {
        StartMatch();
        Do("wait 5.1");
        Base home = StartBase(Team.Player1);
        Base away = StartBase(Team.Player2);
        // One selection on the computer's start base takes half, rounded up, so 3 of its 5 units
        // move.
        away.SelectUnits();
        away.MoveUnits(away.AdjecentBaseList.Last());
        Assert.Equal(3, Moving());
        // Two selections on the player's start take all 5, giving 8 moving in total.
        home.SelectUnits();
        home.SelectUnits();
        home.MoveUnits(home.AdjecentBaseList[0]);
        Assert.Equal(8, Moving());

        // Selecting the computer's base again after its send leaves nothing selected.
        away.SelectUnits();
        Assert.False(away.HasSelectedUnits());
    }

    [Fact]
    public void AMoveFillsTheTargetUpTo25AndLocksItUntilTheLastUnitArrives()
    {
        StartMatch();
        Do("wait 5.1");
        Base home = StartBase(Team.Player1);
        Base target = home.AdjecentBaseList.First(b => b.baseTeam == Team.None);
        // The 18 added units leave the target almost full. Only 2 of the start base's units go,
        // the room left under 25, and the target locks.
        for (int i = 0; i < 18; i++)
            target.AddUnitToBase(Team.None);
        home.SelectUnits();
        home.SelectUnits();
        home.MoveUnits(target);
        Assert.Equal(2, Moving());
        Assert.True(target.GetBaseLockStatus());

        // A send to a locked base moves nothing more.
        home.SelectUnits();
        home.MoveUnits(target);
        Assert.Equal(2, Moving());
        // The lock lifts once the last unit under way has arrived.
        Do("wait 2.5");
        Assert.False(target.GetBaseLockStatus());

        Base other = home.AdjecentBaseList.Last();
        home.SelectUnits();
        home.MoveUnits(other);
        Assert.True(other.GetBaseLockStatus());
        // Removing the last unit under way to a base also lifts that base's lock.
        home.RemoveUnitFromBase(home.unitsInBase.Last(u => u.moveTweener != null));
        Assert.False(other.GetBaseLockStatus());
    }

    [Fact]
    public void NoTransferIntoAFullBaseNorOfASelectedUnitHandedToAnotherBase()
    {
        StartMatch();
        Do("wait 5.1");
        Base home = StartBase(Team.Player1);
        Base away = StartBase(Team.Player2);
        Base full = home.AdjecentBaseList.First(b => b.baseTeam == Team.None);
        // A base already at 25 takes no units and does not lock.
        for (int i = 0; i < 25; i++)
            full.AddUnitToBase(Team.None);
        home.SelectUnits();
        home.MoveUnits(full);
        Assert.Equal(0, Moving());
        Assert.False(full.GetBaseLockStatus());

        // A unit moves from the player's base into the computer's base with its team changed. The
        // computer's send takes it, and the player's later move does not pull it back, so it keeps
        // the computer's target.
        Unit handed = home.unitsInBase[0];
        home.RemoveUnitFromBase(handed);
        handed.isUsed = true;
        handed.UnitTeam = Team.Player2;
        away.AddUnitToBase(handed);
        away.SelectUnits();
        away.SelectUnits();
        Base awayTarget = away.AdjecentBaseList.Last();
        away.MoveUnits(awayTarget);
        home.MoveUnits(home.AdjecentBaseList.First(b => b != full && b != awayTarget));
        Assert.Equal(awayTarget, handed.newBase);
        Do("wait 2.5");
        Assert.False(awayTarget.GetBaseLockStatus());
    }

    [Fact]
    public void AnArrivalCancelsANeutralUnitFirstThenAnOpposingOneAndTakesACost15BaseAt15()
    {
        StartMatch();
        Base b = Bases.First(x => x.baseTeam == Team.None && x.baseType == BaseType.Cost15);
        b.AddUnitToBase(Team.None);
        b.AddUnitToBase(Team.Player2);
        // The first arrival cancels the neutral unit and leaves the computer's unit in place.
        b.OnUnitReachBase(Arrival(Team.Player1));
        Assert.Equal(0, Units(b, Team.None));
        Assert.Equal(1, Units(b, Team.Player2));
        Assert.Equal(1, Units(b, Team.Player1));

        // The second arrival cancels the computer's unit.
        b.OnUnitReachBase(Arrival(Team.Player1));
        Assert.Equal(0, Units(b, Team.Player2));
        Assert.Equal(3, Units(b, Team.Player1));

        // With 9 more, one arrival brings 14 player units, one short of the cost of 15, so the
        // base stays neutral. The next arrival makes 15 and takes it.
        for (int i = 0; i < 9; i++)
            b.AddUnitToBase(Team.Player1);
        b.OnUnitReachBase(Arrival(Team.Player1));
        Assert.Equal(Team.None, b.baseTeam);
        Assert.Equal(14, Units(b, Team.Player1));
        b.OnUnitReachBase(Arrival(Team.Player1));
        Assert.Equal(Team.Player1, b.baseTeam);
    }

    [Fact]
    public void ABaseHoldsNoMoreThan25()
    {
        StartMatch();
        Base b = Bases[0];
        // Thirty adds stop at the cap, leaving 25.
        for (int i = 0; i < 30; i++)
            b.AddUnitToBase(b.baseTeam);
        Assert.Equal(25, b.unitsInBase.Count);
    }

    [Fact]
    public void NoComputersBombAfterAMoveWhileThePlayerHoldsFewerBases()
    {
        StartMatch();
        Do("wait 5.1");
        Base home = StartBase(Team.Player1);
        // The computer gets one neutral base that does not touch the player's start, so the player
        // holds fewer bases. UpdateUI refreshes the counts before the move.
        Bases.First(b => b.baseTeam == Team.None && !home.AdjecentBaseList.Contains(b)).baseTeam = Team.Player2;
        UITextManager.instance.UpdateUI();
        Click(home);
        Click(home.AdjecentBaseList.First(b => b.baseTeam == Team.None));
        Assert.True(Moving() > 0);
        Assert.False(MainGame.instance.player2.isBombPlaceable);
    }

    [Fact]
    public void AnExhaustedPoolFreesTheUnitsThatAreNeitherListedNorMoving()
    {
        StartMatch();
        // With every unit marked used, GetUnusedUnit still finds one by freeing units that are
        // neither in a base list nor moving.
        foreach (Unit u in MainGame.instance.units)
            u.isUsed = true;
        Assert.NotNull(MainGame.instance.GetUnusedUnit());
        Do("wait 1.1");
        // Every freed unit goes into a base list, so once all are marked used again the pool has
        // nothing to free.
        foreach (Unit u in MainGame.instance.units.Where(u => !u.isUsed))
        {
            u.SetBase(Bases[0]);
            Bases[0].unitsInBase.Add(u);
        }
        foreach (Unit u in MainGame.instance.units)
            u.isUsed = true;
        Assert.Null(MainGame.instance.GetUnusedUnit());
    }

    [Fact]
    public void TapsThatDropOrIgnoreTheSelection()
    {
        StartMatch(seed: 9);
        Do("wait 4.1");
        Player player = MainGame.instance.player1;
        Base home = Bases[3];
        Base neutral = Bases[0];
        // With nothing selected, a tap on a neutral base selects nothing.
        Click(neutral);
        Assert.Null(player.selectedBase);

        Click(home);
        // Tapping the computer's start base keeps the selection. Tapping Bases[5] drops it without
        // sending anything.
        Click(Bases[4]);
        Assert.True(home.HasSelectedUnits());
        Click(Bases[5]);
        Assert.False(home.HasSelectedUnits());
        Assert.Equal(0, Moving());

        AI computer = MainGame.instance.player2;
        // The computer selecting its own start base and then the player's base leaves nothing
        // selected and nothing moving.
        MainGame.instance.SelectBase(Bases[4], computer);
        MainGame.instance.SelectBase(home, computer);
        Assert.False(Bases[4].HasSelectedUnits());
        Assert.Equal(0, Moving());
    }

    [Fact]
    public void NoWinnerWhileABaseIsNeutralAndFourBasesLose()
    {
        StartMatch();
        for (int i = 0; i < 9; i++)
            Bases[i].baseTeam = i < 4 ? Team.Player1 : i < 8 ? Team.Player2 : Team.None;
        MainGame.instance.CheckForWinner();
        Assert.False(Find("RoundCompleteUI/Quit").activeSelf);

        // Once the last base goes to the computer it holds 5 against the player's 4 and wins.
        Bases[8].baseTeam = Team.Player2;
        MainGame.instance.CheckForWinner();
        Assert.Equal(Team.Player2, MainGame.instance.winPlayer.playerTeam);
        Assert.Equal("4", Find("RoundCompleteUI/PlayerBases").GetComponent<TextMesh>().text);
    }

    [Theory]
    [InlineData("numberOfDeaths=1")]
    [InlineData("numberOfDeaths=5 isPremiumVersion=1")]
    public void ThePlayLimitHoldsOnlyForAnUnboughtGame(string prefs)
    {
        // One death is under the limit of two that opens the panel, and a bought game loads even
        // with five deaths.
        Start(prefs: prefs);
        Do("click Grassland", "wait 0.5");
        Assert.Equal("Grassland", Engine.sceneName);
    }

    [Fact]
    public void AWinAwardedTwiceInARoundCountsOnce()
    {
        StartMatch();
        // Two awards to the player in one round count once, and the computer's award does not add
        // to the player's streak.
        GameDataManager.instance.AwardWin(Team.Player1);
        GameDataManager.instance.AwardWin(Team.Player1);
        GameDataManager.instance.AwardWin(Team.Player2);
        Assert.Equal(1, PlayerPrefs.GetInt("p1WinStreak"));
    }

    [Fact]
    public void TheBombCountStopsAtZeroAndAnEmptyCountPicksNoBomb()
    {
        StartMatch();
        // Seven reductions from the starting 5 stop at 0. The bomb button then starts no drag.
        for (int i = 0; i < 7; i++)
            PowerupManager.instance.ReducePowerUP("Powerup-Bomb", 1);
        Assert.Equal("0", MainGame.instance.bombText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("Powerup-Bomb"));
        Do("click UI/BombButton");
        Assert.False(PowerupManager.instance.isDragable);
    }

    [Fact]
    public void EmptyDropPoolsDropNothing()
    {
        StartMatch();
        // Eleven speed requests leave ten drops waiting at height 25, so the pool holds ten.
        for (int i = 0; i < 11; i++)
            PowerupManager.instance.SpeedManager(Bases[0], Bases[1]);
        Assert.Equal(10, Engine.Objects.Count(go => go.name.StartsWith("Speed") && go.transform.position.y == 25));
        // With the add-units count at 0, the drop stays parked at 1000,0,0.
        PlayerPrefs.SetInt("Powerup-AddUnits", 0);
        PowerupManager.instance.AddUnitsManager(Bases[0], Bases[1]);
        Assert.Equal(new Vector3(1000, 0, 0), Find("AddUnits0").transform.position);
    }
}
