/*
 * Rule-level checks grouped by the part of the game they cover, each class inheriting from World
 * as the job tests do: counter values, steering, the track builder, the ball, lost runs, missions,
 * store items and timed rewards. Tests mostly force a case directly, by writing Storage keys or
 * calling Reset on the counter, controller and generator. They then use Build, Touch or Fall and
 * assert on exact numbers. The private helpers Day and TakeTheRewardAndClose wrap sequences reused
 * across asserts, and Current reads the live mission on each access.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Velsavel;
using Velsavel.Application;
using Velsavel.Application.Misc;
using Xunit;
using PlateElement = Velsavel.Application.Entities.Plate;

/// <summary>Run and saved values: BcData.</summary>
public class CounterRules : World
{
    [Fact]
    public void LevelDistanceGrowsWithTheRootOfTheLevelAndEndlessIsFar()
    {
        Start();
        // The expected distances fit 600 + 400 × √level, with level 0 counted as 1: level 4 gives
        // 600 + 800 = 1400, and level 9 gives 600 + 1200 = 1800. Each pass writes the level to
        // Storage, then resets the counter, which takes the stored level.
        var distances = new Dictionary<int, float> { { 0, 1000 }, { 1, 1000 }, { 4, 1400 }, { 9, 1800 } };
        foreach (var pair in distances)
        {
            Storage.SetInt("values.level", pair.Key);
            controller.counter.Reset();
            Assert.Equal(pair.Value, controller.counter.values.levelDistance);
        }
        // Endless mode replaces the level-based distance with 90000000.
        controller.ChangeGameType(BcData.GameType.ENDLESS);
        controller.counter.Reset();
        Assert.Equal(90000000, controller.counter.values.levelDistance);
    }

    [Fact]
    public void OnlySavedValuesOutliveAReset()
    {
        Start();
        var currency = controller.counter.values.currency;
        // OnCurrency(5) lives only in memory until Save, and Reset brings back the saved values.
        // So the five gems are lost without Save and kept with it.
        controller.counter.OnCurrency(5);
        controller.counter.Reset();
        Assert.Equal(currency, controller.counter.values.currency);
        controller.counter.OnCurrency(5);
        controller.counter.Save();
        controller.counter.Reset();
        Assert.Equal(currency + 5, controller.counter.values.currency);
    }

    [Fact]
    public void ANewBestIsNotifiedOnceARunAndNotOverABestOfNothing()
    {
        Start();
        Play();
        // The first run starts over a best of nothing, so thirty frames of score bring no banner.
        // The next run beats the best it left and shows the banner.
        Frames(30);
        Assert.False(Shown(controller.controllers.notifications.banner));
        Fall();
        Frames(30);
        Tap("again");
        var banner = controller.controllers.notifications.banner;
        RunUntil(() => Shown(banner));
        // Destroy(true) hides the banner, and sixty more frames do not bring it back even though
        // the score keeps rising. The best follows the current score.
        banner.Destroy(true);
        Frames(60);
        Assert.False(Shown(banner));
        Assert.Equal(controller.counter.values.score.current, controller.counter.values.score.best);
    }
}

/// <summary>Steering: Control.</summary>
public class ControlRules : World
{
    [Fact]
    public void TheBallGlidesInStepsOfTheGapOverFactorAndStopsOnRelease()
    {
        Start();
        // A press and release on the menu before Play leave the ball at x 0. In the run, a
        // 150-pixel drag (3 units) held for one frame moves the ball only 0.5, so the gap is
        // closed over several frames. Ten frames after release it is still at 0.5, with the camera
        // rig at 0.25.
        Host.Pointer(500, true);
        Frames(2);
        Host.Pointer(500, false);
        Frames(1);
        Play();
        Assert.Equal(0, controller.character.transform.position.x);
        Host.Pointer(360, true);
        Frames(1);
        Host.Pointer(360 + 50 * 3, true);
        Frames(1);
        Assert.Equal(0.5f, controller.character.transform.position.x, 3);
        Host.Pointer(510, false);
        Frames(10);
        Assert.Equal(0.5f, controller.character.transform.position.x, 3);
        Assert.Equal(0.25f, controller.cameras.parent.transform.position.x, 3);
    }
}

/// <summary>The track builder: Generators.Plate.</summary>
public class GeneratorRules : World
{
    [Fact]
    public void TheTrackBeginsWithTheBeginTunnelAndHasOneFinishAtTheLevelDistance()
    {
        Start();
        Play();
        // The single begin piece sits at z 0. After building 4000 units there are two created
        // finish plates, both between z 950 and 1300, the first centred at x 0.
        var begin = controller.elements.begin.GetElements().Single();
        Assert.Equal(0, begin.transform.position.z);
        Build(4000);
        var finishes = controller.elements.finishPlate.GetElements().Where(e => e.states.create).ToList();
        Assert.Equal(2, finishes.Count);
        Assert.All(finishes, f => Assert.InRange(f.transform.position.z, 950, 1300));
        Assert.Equal(0, finishes[0].transform.position.x);
    }

    [Fact]
    public void ANewRunReusesTheDestroyedPiecesWhole()
    {
        Start();
        Play();
        Build(3000);
        Fall();
        Frames(30);
        Tap("again");
        // After play again, every created plate sits below z 400, so the builder starts over near
        // the origin. A second build keeps one begin piece, and every created tunnel has its first
        // child active.
        Assert.All(controller.elements.plate.GetElements().Where(e => e.states.create), p => Assert.True(p.transform.position.z < 400));
        Build(3000);
        Assert.Single(controller.elements.begin.GetElements());
        Assert.All(controller.elements.tunnels.GetElements().Where(e => e.states.create), t => Assert.True(t.transform.GetChild(0).gameObject.activeSelf));
    }

    [Fact]
    public void ALaunchStraightToTheMenuResetsTheTrackAndColoursForTheSavedLevel()
    {
        // Launching at level 5 straight to the menu gives colour index 1, with the score text in
        // the matching colour. A 15000-unit build then contains rollers.
        Start(level: 5);
        Assert.Equal(1, controller.environment.colorIndex);
        Assert.Equal(controller.environment.GetColor(), controller.screens.game.texts.score.GetColor());
        Build(15000);
        Assert.True(Live(controller.elements.roller) > 0);
    }

    [Fact]
    public void PlayAgainAndReviveBuildTheTrackFromTheStartAsTheMenuDoes()
    {
        Start();
        Play();
        // Revive and skip-then-again both lead back to GAME, with the builder no more than
        // generator.distance + 110 ahead of the ball.
        foreach (var button in new[] { "revive", "skip" })
        {
            RunUntil(() => controller.state == Controller.State.REVIVE);
            Tap(button);
            Frames(30);
            if (button == "skip")
            {
                Tap("again");
            }
            Frames(1);
            Assert.Equal(Controller.State.GAME, controller.state);
            Assert.True(controller.generator.components.plate.position.z < controller.character.GetPositionZ() + controller.generator.distance + 110);
        }
    }

    [Fact]
    public void SlopesDisksAndRollersComeWithTheirLevels()
    {
        Start();
        var elements = controller.elements;
        foreach (var level in new[] { 1, 2, 4, 6 })
        {
            Storage.SetInt("values.level", level);
            controller.counter.Reset();
            controller.Reset();
            controller.generator.Reset();
            Build(15000);
            var slopes = Live(elements.thinSlope) + Live(elements.thinSlopeS);
            var disks = Live(elements.diskCircle) + Live(elements.diskDiamond) + Live(elements.diskTriangle);
            Assert.Equal(level >= 3, slopes > 0);
            Assert.Equal(level >= 2, disks > 0);
            Assert.Equal(level >= 5, Live(elements.roller) > 0);
        }
    }

    [Fact]
    public void PlatesMoveFromLevelTenAfterTwentySegments()
    {
        Start();
        foreach (var level in new[] { 9, 10 })
        {
            Storage.SetInt("values.level", level);
            controller.counter.Reset();
            controller.Reset();
            controller.generator.Reset();
            Build(6000);
            // Plate x positions are sampled, then compared after 30 frames. At level 9 no plate
            // moves, at level 10 some do, and every plate that moves has an index above 20.
            var plates = controller.elements.plate.GetElements().Where(e => e.states.create).Cast<PlateElement>().ToList();
            var places = plates.Select(p => p.transform.position.x).ToList();
            Frames(30);
            var moving = plates.Where((p, i) => p.transform.position.x != places[i]).ToList();
            Assert.Equal(level >= 10, moving.Count > 0);
            Assert.All(moving, p => Assert.True(p.GetIndex() > 20));
        }
    }
}

/// <summary>The ball: Character.</summary>
public class CharacterRules : World
{
    [Fact]
    public void AHitOrAFallWinsPastTheLevelDistanceAndLosesBeforeIt()
    {
        // At level 20 a DANGER contact loses, and a fall at z 2400 wins because it lies past that
        // level's distance. After AddCharacterReviveDistance(2500), even a fall at z 0 wins, so
        // the revive distance counts toward the distance reached.
        Start(level: 20);
        Play();
        Build(3000);
        Touch("DANGER");
        Assert.Equal(Controller.State.LOSE, controller.state);
        Frames(30);
        Tap("again");
        Fall(2400);
        Assert.Equal(Controller.State.GAMEWIN, controller.state);
        Frames(30);
        Tap("newball.close");
        Tap("again");
        controller.counter.AddCharacterReviveDistance(2500);
        Fall(0);
        Assert.Equal(Controller.State.GAMEWIN, controller.state);
    }

    [Fact]
    public void TrampolineLiftGrowsWithTheSpeedAndABoostAddsTenBeforeIt()
    {
        Start();
        Play();
        Build(2000);
        var ball = controller.character;
        Touch("PLATE");
        var speed = ball.speed;
        var lift = ball.GetVelocityY();
        Touch("TRAMPOLINE");
        // The lift adds speed squared over 100, so speed 40 would add 16, and the trampoline
        // leaves the speed at 0. A boost from 0 then leads to a lift of 30 × 30 / 100 = 9, the
        // boost's 20 plus 10. Those ints divide exactly to 9.
        Assert.Equal(lift + speed * speed / 100, ball.GetVelocityY(), 3);
        Assert.Equal(0, ball.speed);
        Touch("BOOST");
        lift = ball.GetVelocityY();
        Touch("TRAMPOLINE");
        Assert.Equal(lift + 30 * 30 / 100, ball.GetVelocityY(), 3);
    }

    [Fact]
    public void AJumpEdgeThrowsTheBallUpAtFiftyToEighty()
    {
        Start();
        Play();
        Build(2000);
        var ball = controller.character;
        // Below 50 forward velocity, a jump edge throws the ball up at 50 and stops its forward
        // motion. After five boosts push the forward velocity past 80, the throw is 80, so the
        // upward speed stays within 50 to 80.
        Assert.True(ball.GetVelocityZ() < 50);
        Touch("JUMP", false);
        Assert.Equal(50, ball.GetVelocityY(), 3);
        Assert.Equal(0, ball.GetVelocityZ());
        for (int boost = 0; boost < 5; boost++)
        {
            Touch("BOOST");
        }
        Frames(1);
        Assert.True(ball.GetVelocityZ() > 80);
        Touch("JUMP", false);
        Assert.Equal(80, ball.GetVelocityY(), 3);
    }
}

/// <summary>What follows a lost run: Environment.OnLose.</summary>
public class LoseRules : World
{
    [Fact]
    public void ReviveIsOfferedAtTwoHundredPointsUpToThreeTimes()
    {
        Start();
        Play();
        // A fall at the very start of a run goes straight to FINISH. After 200 frames, three falls
        // each offer REVIVE, with resetTime counting 1, 2 and 3, and the fourth fall ends on
        // FINISH.
        Fall();
        Frames(30);
        Assert.Equal(Controller.State.FINISH, controller.state);
        Tap("again");
        Frames(200);
        for (int revive = 1; revive <= 3; revive++)
        {
            Fall(controller.character.GetPositionZ());
            Frames(30);
            Assert.Equal(Controller.State.REVIVE, controller.state);
            Tap("revive");
            Assert.Equal(revive, controller.counter.resetTime);
        }
        Fall(controller.character.GetPositionZ());
        Frames(30);
        Assert.Equal(Controller.State.FINISH, controller.state);
    }

    [Fact]
    public void ADueDailyRewardComesAfterALostRunOrASkippedReviveAndThenTheFinish()
    {
        Start();
        Play();
        // Zeroing promotion.time makes the daily reward due, so the lost run passes through
        // PROMOTION before FINISH, and the mission counts it as one play. The same happens when a
        // revive is skipped.
        Storage.SetInt("promotion.time", 0);
        Fall();
        Frames(30);
        TakeTheRewardAndClose();
        Assert.Equal(1, controller.controllers.mission.GetCurrentMission().values.plays);
        Tap("again");
        Frames(200);
        Storage.SetInt("promotion.time", 0);
        Fall(controller.character.GetPositionZ());
        Frames(30);
        Tap("skip");
        TakeTheRewardAndClose();
    }

    /// <summary>
    /// Expects PROMOTION, waits 60 frames for the screen, takes the day-1 reward and waits 250
    /// frames before closing. Closing must land on FINISH.
    /// </summary>
    void TakeTheRewardAndClose()
    {
        Assert.Equal(Controller.State.PROMOTION, controller.state);
        Frames(60);
        Tap("day1");
        Frames(250);
        Tap("promotion.close");
        Assert.Equal(Controller.State.FINISH, controller.state);
    }
}

/// <summary>Missions: Mission and its controller.</summary>
public class MissionRules : World
{
    /// <summary>
    /// Read on each use, so it follows the controller when the current mission moves on.
    /// </summary>
    Mission Current
    {
        get { return controller.controllers.mission.GetCurrentMission(); }
    }

    [Fact]
    public void NewMissionsNeverRepeatTheTypesOfTheTwoBefore()
    {
        // Missions are built directly from indexes 0 to 39 with a null first argument. Each type
        // differs from the two before it, and none is NONE.
        var types = Enumerable.Range(0, 40).Select(i => new Mission(null, i).type).ToList();
        for (int i = 2; i < types.Count; i++)
        {
            Assert.NotEqual(types[i - 1], types[i]);
            Assert.NotEqual(types[i - 2], types[i]);
        }
        Assert.DoesNotContain(Mission.Type.NONE, types);
    }

    [Fact]
    public void ProgressAddsUpAcrossGamesAndCompletesOnce()
    {
        SaveMission(Mission.Type.SCORE, Mission.Behaviour.PROGRESSIVE, 100);
        // A best of 10000 is stored first. The first run ends with start at 50, and the second
        // completes the 100-point mission at score 50, since 50 + 50 = 100. The banner shows, then
        // stays away after Destroy(true).
        Storage.SetInt("values.score.best", 10000);
        Start();
        Play();
        Frames(40);
        Fall();
        Frames(30);
        Assert.Equal(50, Current.values.start);
        Tap("again");
        var banner = controller.controllers.notifications.banner;
        RunUntil(() => Current.state == Mission.State.COMPLETE);
        Assert.Equal(50, controller.counter.values.score.current);
        Assert.True(Shown(banner));
        banner.Destroy(true);
        Frames(30);
        Assert.False(Shown(banner));
    }

    [Fact]
    public void AGameLimitedMissionStartsOverAfterItsGames()
    {
        // Two runs with one coin each. After the first, the text reads 1 GAME LEFT and start holds
        // 1 gem. After the second, short of 50, start and plays fall back to 0 and the text
        // returns to its full form. A relaunch keeps plays at 0 and attempts at 2.
        SaveMission(Mission.Type.CURRENCY, Mission.Behaviour.GAMES, 50, 2);
        Start();
        Assert.Equal("COLLECT 50 GEMS IN 2 GAMES", Current.GetDescription());
        Play();
        Build(2000);
        Touch("COIN");
        Fall();
        Frames(30);
        Assert.Equal("COLLECT 50 GEMS (1 GAME LEFT)", Current.GetDescription());
        Assert.Equal(1, Current.values.start);
        Tap("again");
        Build(2000);
        Touch("COIN");
        Fall();
        Frames(30);
        Assert.Equal(0, Current.values.start);
        Assert.Equal(0, Current.values.plays);
        Assert.Equal("COLLECT 50 GEMS IN 2 GAMES", Current.GetDescription());
        Restart();
        Assert.Equal(0, Current.values.plays);
        Assert.Equal(2, Current.values.attempts);
    }

    [Fact]
    public void AMissionCompletedInAWonLevelIsRewardedOnceTheBallPopupCloses()
    {
        // A one-game mission completes as the run starts. At level 3 a fall at z 1400 wins, past
        // the distance of about 1293 given by the table above, so the new-ball popup comes first.
        // The mission reward popup appears only after it closes; claiming adds 20, ends on FINISH
        // and moves on to index 1.
        SaveMission(Mission.Type.GAMES, Mission.Behaviour.PROGRESSIVE, 1, currency: 20);
        Start(level: 3);
        Play();
        Assert.Equal(Mission.State.COMPLETE, Current.state);
        Fall(1400);
        RunUntil(() => Shown(controller.popups.unlock.newBall));
        Tap("newball.close");
        Assert.True(Shown(controller.popups.currency.mission));
        var currency = controller.counter.values.currency;
        Tap("mission.claim");
        Assert.Equal(Controller.State.FINISH, controller.state);
        Assert.Equal(currency + 20, controller.counter.values.currency);
        Assert.Equal(1, Current.GetIndex());
    }
}

/// <summary>The store's items: Item and its controller.</summary>
public class ItemRules : World
{
    [Fact]
    public void OneItemIsSelectedForEachTypeAndTheStateIsRestored()
    {
        Start();
        var store = controller.controllers.store;
        // Selecting 2005 turns the former selection, 2002, back to NORMAL, leaving one selected
        // ball; the plate choice, 2002, is separate. After a relaunch 2005 is still selected, 2002
        // is NORMAL and 2003 is still LOCKED.
        store.GetItem(Item.Type.BALL, 2005).ChangeState(controller, Item.State.SELECTED);
        Assert.Equal(Item.State.NORMAL, store.GetItem(Item.Type.BALL, 2002).state);
        Assert.Single(store.items, i => i.type == Item.Type.BALL && i.state == Item.State.SELECTED);
        Assert.Equal(2002, store.GetCurrentIndex(Item.Type.PLATE));
        Restart();
        store = controller.controllers.store;
        Assert.Equal(2005, store.GetCurrentIndex(Item.Type.BALL));
        Assert.Equal(Item.State.NORMAL, store.GetItem(Item.Type.BALL, 2002).state);
        Assert.Equal(Item.State.LOCKED, store.GetItem(Item.Type.BALL, 2003).state);
    }

    [Fact]
    public void TheRandomBallIsAnyUnlockedBallButItself()
    {
        Start();
        var store = controller.controllers.store;
        // With 2007 unlocked and 2001 selected, forty starts from the menu pick only 2002 and
        // 2007, never 2001 or any locked ball.
        store.GetItem(Item.Type.BALL, 2007).ChangeState(controller, Item.State.NORMAL);
        store.GetItem(Item.Type.BALL, 2001).ChangeState(controller, Item.State.SELECTED);
        var picks = new HashSet<int>();
        for (int round = 0; round < 40; round++)
        {
            Tap("start");
            Frames(40);
            picks.Add(controller.environment.index.ball);
            Tap("pause");
            Tap("pause.home");
            Frames(40);
        }
        Assert.Equal(new HashSet<int> { 2002, 2007 }, picks);
    }
}

/// <summary>Timed rewards: Times, the daily reward's days and the gift's waits.</summary>
public class RewardRules : World
{
    /// <summary>
    /// Writes a reward time hoursAgo hours back and a saved day index, then saves and relaunches.
    /// It returns the 1-based position of the CURRENT element, or 0 when the promotion screen is
    /// not shown; a CURRENT element at array slot 3 gives 4.
    /// </summary>
    int Day(int hoursAgo, int index)
    {
        Storage.SetInt("promotion.time", Times.Now() - hoursAgo * 3600);
        Storage.SetInt("promotion.index", index);
        Storage.Save();
        Restart();
        Frames(60);
        var promotion = controller.screens.promotion;
        return Shown(promotion) ? System.Array.FindIndex(promotion.elements, e => e.GetState() == DisplayPromotionElement.State.CURRENT) + 1 : 0;
    }

    [Fact]
    public void TheDailyRewardMovesOnADayAndStartsOverAfterTwoDaysOrDaySeven()
    {
        Start();
        // After 25 hours the day moves on from 3 to 4 and from 1 to 2. After 49 hours it starts
        // over at 1, as it also does after day 7, and under 24 hours nothing shows. The stored
        // time then is no later than the first second of today.
        Assert.Equal(4, Day(25, 3));
        Assert.Equal(1, Day(49, 3));
        Assert.Equal(1, Day(25, 7));
        Assert.Equal(2, Day(25, 1));
        Assert.Equal(0, Day(23, 3));
        Assert.True(Storage.GetInt("promotion.time") <= Times.DayFirstSecond());
    }

    [Fact]
    public void TheGiftWaitsLongerEachTimeThenGoesRoundFromFifteenMinutes()
    {
        Start();
        Play();
        Fall();
        Frames(30);
        // The first wait is 5 minutes. Each pass moves the saved start one second past the current
        // wait, claims the gift and checks the next wait: 15, 30, 60, then 15, 45, 60, 15.
        Assert.Equal(Times.Minutes(5), Storage.GetInt("present.time.elapsed"));
        foreach (var minutes in new[] { 15, 30, 60, 15, 45, 60, 15 })
        {
            Storage.SetInt("present.time.current", Times.Now() - Storage.GetInt("present.time.elapsed") - 1);
            Frames(1);
            Tap("gift");
            Tap("gift.claim");
            Assert.Equal(Times.Minutes(minutes), Storage.GetInt("present.time.elapsed"));
        }
    }
}
