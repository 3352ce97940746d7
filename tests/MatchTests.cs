/*
 * Checks a running match with fixed random seeds: the start layout, base growth, sending and
 * capturing, the computer's moves, and the bomb, speed and add-units drops. Most tests send the
 * first move through SendFirstMove, which waits for the bases to fill. It then sends the whole
 * player start base to a neutral neighbour and returns the start, the target and a further
 * neighbour of the target. Timing is checked with wait commands and positions read from the scene.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class MatchTests : Play
{
    private static int Units(Base mBase, Team team) { return mBase.unitsInBase.Count(u => u.UnitTeam == team); }

    /// <summary>Sends all of the start base to its first neutral neighbour; the drops land a quarter of
    /// the way from that base to its last other neighbour.</summary>
    private (Base, Base, Base) SendFirstMove(int seed)
    {
        // The seed fixes the base layout and which drops appear, so each test's seed matters.
        StartMatch(seed: seed);
        Do("wait 5.1");
        Base home = StartBase(Team.Player1);
        Base target = home.AdjecentBaseList.First(b => b.baseTeam == Team.None);
        // The first click on the start base selects half its units, rounded up. The second selects
        // all of them, and the click on the target sends them.
        Click(home);
        Click(home);
        Click(target);
        return (home, target, target.AdjecentBaseList.Last(b => b != home));
    }

    [Fact]
    public void ARoundStartsWithTwoStartBasesAndTheBasesGrowToFive()
    {
        // Seed 9 puts the player's start base at index 3 and the computer's at index 4. The other
        // bases are neutral: four of StartUnitBase and three Default.
        StartMatch(seed: 9);
        Assert.Equal(BaseType.StartBase, Bases[3].baseType);
        Assert.Equal(Team.Player1, Bases[3].baseTeam);
        Assert.Equal(Team.Player2, Bases[4].baseTeam);
        Assert.Equal(4, Bases.Count(b => b.baseTeam == Team.None && b.baseType == BaseType.StartUnitBase));
        Assert.Equal(3, Bases.Count(b => b.baseTeam == Team.None && b.baseType == BaseType.Default));
        Assert.Equal(300, MainGame.instance.units.Count);
        Assert.Equal("5", MainGame.instance.bombText.text);
        Assert.Equal("1", UITextManager.instance.roundNumber.text);

        // About 5.4 s into the match every base holds 4 units and the computer has not moved yet.
        Do("wait 4.9");
        Assert.All(Bases, b => Assert.Equal(4, b.unitsInBase.Count));
        Assert.DoesNotContain(MainGame.instance.units, u => u.UnitTeam == Team.Player2 && u.moveTweener != null);
        // By about 6.6 s every base except the computer's start holds 5. The computer's start
        // holds fewer because it has begun sending.
        Do("wait 1.2");
        Assert.All(Bases.Where(b => b != Bases[4]), b => Assert.Equal(5, b.unitsInBase.Count));
        Assert.Contains(MainGame.instance.units, u => u.UnitTeam == Team.Player2 && u.moveTweener != null);
    }

    [Fact]
    public void SentUnitsCancelNeutralUnitsThenTakeACost10BaseAtTen()
    {
        (Base home, Base target, Base next) = SendFirstMove(1);
        // With seed 1 the neighbour chosen is a Cost10 base, and all five units of the start base
        // are under way.
        Assert.Equal(BaseType.Cost10, target.baseType);
        Assert.Equal(5, MainGame.instance.units.Count(u => u.moveTweener != null));

        // After arriving, the player's units have cleared every neutral unit there. Five player
        // units are not enough to take a base that costs ten.
        Do("wait 5");
        Assert.Equal(0, Units(target, Team.None));
        Assert.Equal(5, Units(target, Team.Player1));
        Assert.Equal(Team.None, target.baseTeam);

        // A second full send brings at least ten player units, and the base changes hands.
        Click(home);
        Click(home);
        Click(target);
        Do("wait 3");
        Assert.Equal(Team.Player1, target.baseTeam);
        Assert.True(Units(target, Team.Player1) >= 10);
    }

    [Fact]
    public void TheComputerSendsUnitsToANeighbourItDoesNotOwn()
    {
        StartMatch(seed: 9);
        Do("wait 12");
        // Twelve seconds in, some neutral base holds computer units, showing the computer sent
        // units to a base it does not own.
        Assert.Contains(Bases, b => b.baseTeam == Team.None && Units(b, Team.Player2) > 0);
    }

    [Fact]
    public void AfterAPlayersMoveTheComputersBombFallsHalfwayAndThrowsTheUnitsNearIt()
    {
        (Base home, Base target, Base next) = SendFirstMove(1);
        Do("wait 5");
        Click(home);
        Click(target);
        // The player's second send triggers the computer's bomb AIBomb0. It falls halfway between
        // the two bases, 1.2 below the midpoint (-40.2 + 39).
        Do("wait 1.1");
        GameObject bomb = Find("AIBomb0");
        Assert.Equal((home.transform.position + target.transform.position) / 2 + new Vector3(0, -40.2f + 39, 0), bomb.transform.position);

        Do("wait 1.1");
        Assert.True(bomb.transform.Find("Explosion").gameObject.activeSelf);
        // The computer's bomb leaves the player's bomb count at 5, and the camera is off its rest
        // position while it shakes.
        Assert.Equal("5", MainGame.instance.bombText.text);
        Assert.NotEqual(new Vector3(0, 100, 0), Find("MainCamera").transform.position);
        // Thrown units are the ones that got a Rigidbody, and their LookAt is turned off so the
        // physics moves them.
        Unit[] thrown = MainGame.instance.units.Where(u => u.GetComponent<Rigidbody>() != null).ToArray();
        Assert.NotEmpty(thrown);
        Assert.All(thrown, u => Assert.False(u.GetComponent<LookAt>().enabled));

        // Five seconds later the thrown units are parked at 1000,1000,1000 and freed for reuse,
        // and the camera is back at rest.
        Do("wait 5");
        Assert.All(thrown, u => Assert.Equal(new Vector3(1000, 1000, 1000), u.transform.position));
        Assert.All(thrown, u => Assert.False(u.isUsed));
        Assert.Equal(new Vector3(0, 100, 0), Find("MainCamera").transform.position);
    }

    [Fact]
    public void ThePlayersBombIsDraggedOverTheGroundAndDroppedOnRelease()
    {
        StartMatch();
        // Dragging from 440,280 to 480,320 places the bomb at 10,-39,10. The count falls from 5 to
        // 4, and dragging is turned off so the bomb drops.
        Do("click UI/BombButton", "drag 440 280 480 320");
        GameObject bomb = Find("Bomb0");
        Assert.Equal(new Vector3(10, -39, 10), bomb.transform.position);
        Assert.Equal("4", MainGame.instance.bombText.text);
        Assert.False(PowerupManager.instance.isDragable);

        Do("wait 1.1");
        Assert.True(bomb.transform.Find("Explosion").gameObject.activeSelf);
        // After the explosion a further drag does not move the bomb.
        Do("drag 440 280 400 240");
        Assert.Equal(new Vector3(10, -39, 10), bomb.transform.position);
    }

    [Fact]
    public void TwoBombsAtOnceThrowTheSameUnitsAndTheCameraSettles()
    {
        SendFirstMove(1);
        // Two bombs dropped close together throw the same units. The camera still returns to rest
        // within half a second of the blasts.
        Do("wait 3", "click UI/BombButton", "drag 440 280 400 240", "click UI/BombButton", "drag 440 280 400 240", "wait 1.05");
        Assert.NotEmpty(MainGame.instance.units.Where(u => u.GetComponent<Rigidbody>() != null));
        Do("wait 0.5");
        Assert.Equal(new Vector3(0, 100, 0), Find("MainCamera").transform.position);
    }

    [Fact]
    public void ASpeedDropLandsBeyondTheTargetAndSpeedsUpAUnitThatTouchesIt()
    {
        (Base home, Base target, Base next) = SendFirstMove(3);
        // Seed 3 makes the first send bring a speed drop, which comes down on a parachute.
        GameObject speed = Find("Speed0");
        Assert.True(speed.transform.Find("Parachute").gameObject.activeSelf);
        Do("wait 4");
        Assert.Equal(-38.9f, speed.transform.position.y, 1);
        // The drop lands a quarter of the way from the target toward the next base. For example,
        // with target z 0 and next z 40 it lands at z 10.
        Assert.Equal(target.transform.position.z + (next.transform.position.z - target.transform.position.z) / 4, speed.transform.position.z);
        Assert.False(speed.transform.Find("Parachute").gameObject.activeSelf);

        Unit rider = target.unitsInBase.First(u => u.UnitTeam == Team.Player1);
        // Sending one player unit across the drop makes it pick up the speed. It reaches the next
        // base within 1.3 s, and the drop's collider turns off so it is taken only once.
        rider.MoveToNewBase(target.gameObject, next.gameObject, 0, false);
        Do("wait 1.3");
        Assert.Contains(rider, next.unitsInBase);
        Assert.False(speed.GetComponent<BoxCollider>().enabled);

        Do("wait 1.8");
        // The used drop is parked at 1000,0,0 with its collider back on, ready for reuse.
        Assert.Equal(new Vector3(1000, 0, 0), speed.transform.position);
        Assert.True(speed.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void AnAddUnitsDropBringsFiveUnitsOfTheToucherToItsTarget()
    {
        (Base home, Base target, Base next) = SendFirstMove(1);
        GameObject drop = Find("AddUnits0");
        Do("wait 6");
        Assert.Equal(-38.9f, drop.transform.position.y, 1);

        Unit rider = target.unitsInBase.First(u => u.UnitTeam == Team.Player1);
        rider.MoveToNewBase(target.gameObject, next.gameObject, 0, false);
        Do("wait 0.6");
        // Six player units head for the next base: the rider and the five the drop adds.
        Assert.Equal(6, MainGame.instance.units.Count(u => u.newBase == next && u.moveTweener != null && u.UnitTeam == Team.Player1));
        Do("wait 2");
        Assert.Equal(7, Units(next, Team.Player1));
        Assert.Equal(0, Units(next, Team.None));

        // Once used, the drop is parked at 1000,0,0 like the speed drop.
        Do("wait 4");
        Assert.Equal(new Vector3(1000, 0, 0), drop.transform.position);
    }
}
