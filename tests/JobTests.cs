/*
 * End-to-end checks of the game's jobs. Each fact starts the scene through helpers inherited from
 * World and drives it with taps, pointer moves, track contacts and frame steps. It then asserts on
 * the controller's state, the counter's values, which screens are shown, saved Storage keys and
 * the text collected in output. Every test calls Start before driving the scene, and values the
 * launch must see, such as a saved mission or currency, are written before Start. Restart shows
 * which values are kept across a relaunch.
 */
using System.Linq;
using UnityEngine;
using Velsavel;
using Velsavel.Application;
using Velsavel.Application.Misc;
using Xunit;

/// <summary>One test a job, each run through the scene as a player would.</summary>
public class JobTests : World
{
    [Fact]
    public void LaunchShowsTheMenuWithMusicAndTheTrack()
    {
        Start();
        Frames(60);
        var menu = controller.screens.menu;
        Assert.Equal(Controller.State.MENU, controller.state);
        Assert.True(Shown(menu) && Shown(menu.title) && Shown(menu.normalLine) && !Shown(menu.endlessLine));
        Assert.Equal("0", Text(controller.counter.texts.currency));
        Assert.True(controller.environment.audio.menu.isPlaying);
        Assert.True(controller.environment.audio.menu.volume > 0.9f);
        // The track already exists on the menu: one begin tunnel is live, and the plate builder
        // has reached at least two units short of generator.distance.
        Assert.Equal(1, Live(controller.elements.begin));
        Assert.True(controller.generator.components.plate.position.z >= controller.generator.distance - 2);
    }

    [Fact]
    public void EndlessRunsHaveNoLevelBarAndAFarFinish()
    {
        Start();
        // The mode is chosen on the menu. The endless tap switches the counter's game type and
        // swaps the menu line before the run starts.
        Tap("endless");
        Assert.Equal(BcData.GameType.ENDLESS, controller.counter.gameType);
        Assert.True(Shown(controller.screens.menu.endlessLine) && !Shown(controller.screens.menu.normalLine));
        Play();
        Assert.False(Shown(controller.screens.game.progress));
        Assert.False(Shown(controller.screens.game.texts.lv));
        // An endless run uses 90000000 as its level distance, and neither the level bar nor the Lv
        // text is shown.
        Assert.Equal(90000000, controller.counter.values.levelDistance);
        Tap("pause");
        Tap("pause.home");
        Frames(40);
        // Back on the menu after pause and home, the play button sets the game type to NORMAL
        // again and brings back the normal line.
        Tap("play");
        Assert.True(Shown(controller.screens.menu.normalLine) && !Shown(controller.screens.menu.endlessLine));
        Assert.Equal(BcData.GameType.NORMAL, controller.counter.gameType);
    }

    [Fact]
    public void ARunCountsTheScoreAndBuildsAndClearsTheTrack()
    {
        Start();
        Play();
        // The score grows by one a frame. If it reads 3 when the run starts, ten frames later it
        // reads 13, and the game's score text shows the same number.
        var score = controller.counter.values.score.current;
        Frames(10);
        Assert.Equal(score + 10, controller.counter.values.score.current);
        Assert.Equal((score + 10).ToString(), Text(controller.screens.game.texts.score));
        Assert.Equal("Lv1", Text(controller.screens.game.texts.lv));
        Frames(400);
        Assert.Equal(Controller.State.GAME, controller.state);
        // After 410 frames the run is still going and the ball is past z 150. The begin tunnel is
        // no longer live, the builder is more than 250 units ahead of the ball, and the progress
        // bar is over 15 % full.
        Assert.True(controller.character.GetPositionZ() > 150);
        Assert.Equal(0, Live(controller.elements.begin));
        Assert.True(controller.generator.components.plate.position.z > controller.character.GetPositionZ() + 250);
        Assert.True(controller.screens.game.progressForeground.GetProgress() > 0.15f);
    }

    [Fact]
    public void SteeringMovesTheBallTowardsThePointerWithinTheTrack()
    {
        Start();
        Play();
        // Steering is relative. A press at x 360 sets the anchor, then a 150-pixel drag (50 pixels
        // a unit, so three units) carries the ball to about x 3 within 30 frames. The camera rig
        // follows to x 1.
        Host.Pointer(360, true);
        Frames(2);
        Host.Pointer(360 + 50 * 3, true);
        Frames(30);
        Assert.Equal(3, controller.character.transform.position.x, 1);
        Assert.Equal(1, controller.cameras.parent.transform.position.x, 3);
        // Releasing ends the drag. A fresh press at 0 and a drag to 720 pixels, 14.4 units, still
        // leave the ball at x 10, the edge the test holds it to.
        Host.Pointer(510, false);
        Frames(1);
        Host.Pointer(0, true);
        Frames(1);
        Host.Pointer(720, true);
        Frames(60);
        Assert.Equal(10, controller.character.transform.position.x, 3);
    }

    [Fact]
    public void TrackContactsSetTheBallsSpeedAndFlight()
    {
        Start();
        Play();
        Build(2000);
        var ball = controller.character;
        // A plate contact sets the speed to at least 35. The trampoline then raises the upward
        // velocity above its value at that point and starts a named tween on the main camera.
        Touch("PLATE");
        Assert.True(ball.speed >= 35);
        var lift = ball.GetVelocityY();
        Touch("TRAMPOLINE");
        Assert.True(ball.GetVelocityY() > lift);
        Assert.NotNull(controller.cameras.main.GetTween("animation.trampoline"));
        var speed = ball.speed;
        // A boost adds exactly 20 to the speed, checked to three decimals, and starts its own
        // camera tween.
        Touch("BOOST");
        Assert.Equal(speed + 20, ball.speed, 3);
        Assert.NotNull(controller.cameras.main.GetTween("animation.boost"));
        var currency = controller.counter.values.currency;
        // Two coins add two to the currency, and the log then holds a sound played at pitch 1.02.
        Touch("COIN");
        Touch("COIN");
        Assert.Equal(currency + 2, controller.counter.values.currency);
        Assert.Contains("pitch 1.02", output.ToString());
        Touch("JUMP", false);
        Assert.True(ball.GetVelocityY() > 0);
        // Forty-five frames after the jump, the ball's snow particles are playing.
        Frames(45);
        Assert.True(ball.snowParticles.isPlaying);
    }

    [Fact]
    public void AFallEndsTheRunOnTheFinishScreen()
    {
        Start();
        Play();
        // With no rewarded video ready, the revive step is passed over: the controller goes from
        // LOSE to FINISH and logs the interstitial failure. The finish screen shows SCORE followed
        // by the run's score.
        AdsManager.Instance.rewardedVideoReady = false;
        RunUntil(() => controller.state == Controller.State.FINISH);
        Assert.Equal(Controller.State.LOSE, controller.previous);
        Assert.False(controller.character.states.create);
        // Once the ball is no longer created, Scene.Touch refuses a contact and returns the text
        // the ball is gone.
        Assert.Equal("the ball is gone", Scene.Touch(controller, "COIN", true));
        Assert.Contains("[ads] fail interstitial", output.ToString());
        Assert.True(Shown(controller.screens.finish));
        Assert.Equal("SCORE " + controller.counter.values.score.current, Text(controller.screens.finish.score));
    }

    [Fact]
    public void ReviveGoesOnWithTheScoreAndCountsTheDistance()
    {
        Start();
        Play();
        // After two hundred frames of score, a fall at the ball's own z leads to REVIVE within 30
        // frames instead of the finish screen.
        Frames(200);
        Fall(controller.character.GetPositionZ());
        Frames(30);
        Assert.Equal(Controller.State.REVIVE, controller.state);
        var score = controller.counter.values.score.current;
        var z = controller.character.GetPositionZ();
        // Reviving keeps the score, and one frame adds one to it. It also records the revive point
        // 50 units behind the fall, so a fall at z 600 gives 550. It counts one reset and
        // recreates the ball.
        Tap("revive");
        Frames(1);
        Assert.Equal(Controller.State.GAME, controller.state);
        Assert.Equal(score + 1, controller.counter.values.score.current);
        Assert.Equal(z - 50, controller.counter.values.characterRevivePositionZ, 3);
        Assert.Equal(1, controller.counter.resetTime);
        Assert.True(controller.character.states.create);
    }

    [Fact]
    public void TheFinishPlateWinsTheLevel()
    {
        Start();
        Play();
        // Placing the ball at z 900, short of the level-1 distance of 1000, and touching FINISH
        // wins. The level becomes 2 in memory and in Storage, and ball and plate 2003 become
        // current. The new-ball popup must be closed before FINISH.
        controller.character.SetPosition(0, 0, 900);
        Frames(2);
        Touch("FINISH");
        RunUntil(() => Shown(controller.popups.unlock.newBall));
        Assert.Equal(Controller.State.GAMEWIN, controller.state);
        Assert.Equal(2, controller.counter.values.level);
        Assert.Equal(2, Storage.GetInt("values.level"));
        Assert.Equal(2003, controller.controllers.store.GetCurrentIndex(Item.Type.BALL));
        Assert.Equal(2003, controller.controllers.store.GetCurrentIndex(Item.Type.PLATE));
        Tap("newball.close");
        Assert.Equal(Controller.State.FINISH, controller.state);
        Assert.True(Shown(controller.screens.finish));
    }

    [Fact]
    public void TheFinishScreenPlaysAgainOrGoesHome()
    {
        Start();
        Play();
        Fall();
        Frames(30);
        Assert.Equal(Controller.State.FINISH, controller.state);
        // The finish screen carries a gift button as its first PresentButton.
        Assert.True(Shown(controller.screens.finish.GetComponentsInChildren<PresentButton>()[0]));
        Tap("again");
        Frames(1);
        Assert.Equal(Controller.State.GAME, controller.state);
        // Play again starts a fresh run: after one frame the score is 1, not the lost run's score
        // plus one.
        Assert.Equal(1, controller.counter.values.score.current);
        Fall();
        Frames(30);
        Tap("home");
        Frames(40);
        Assert.Equal(Controller.State.MENU, controller.state);
        Assert.True(Shown(controller.screens.menu));
        Assert.False(Shown(controller.screens.finish));
    }

    [Fact]
    public void BestCurrencyAndLevelSurviveARestartAndANewBestIsNotified()
    {
        // Starting at level 3, a lost run stores the best score and the currency. A relaunch
        // restores both, along with the level.
        Start(level: 3);
        Play();
        Frames(100);
        Fall();
        Frames(30);
        var best = controller.counter.values.score.best;
        var currency = controller.counter.values.currency;
        Restart();
        Assert.Equal(best, controller.counter.values.score.best);
        Assert.Equal(currency, controller.counter.values.currency);
        Assert.Equal(3, controller.counter.values.level);
        Play();
        Assert.False(Shown(controller.controllers.notifications.banner));
        // The score grows one a frame from the run's start, so after best frames it reaches the
        // stored best and the NEW BEST SCORE! banner appears. Before that, no banner shows.
        Frames(best);
        Assert.True(Shown(controller.controllers.notifications.banner));
        Assert.Equal("NEW BEST SCORE!", Text(controller.controllers.notifications.text));
    }

    [Fact]
    public void ACompletedMissionIsNotifiedRewardedAndFollowed()
    {
        // A saved progressive mission of 50 points worth 30 gems. Sixty frames, 60 points,
        // complete it and show MISSION COMPLETE!. Its reward popup waits for the run to end.
        // Claiming adds 30 and moves the mission index to 1, both in memory and in Storage.
        SaveMission(Mission.Type.SCORE, Mission.Behaviour.PROGRESSIVE, 50, currency: 30);
        Start();
        Assert.Equal("GET 50 POINTS", controller.controllers.mission.GetCurrentMission().GetDescription());
        Play();
        Frames(60);
        Assert.Equal(Mission.State.COMPLETE, controller.controllers.mission.GetCurrentMission().state);
        Assert.Equal("MISSION COMPLETE!", Text(controller.controllers.notifications.text));
        Fall();
        Frames(30);
        Assert.True(Shown(controller.popups.currency.mission));
        Assert.Equal("+30", Text(controller.popups.currency.mission.text));
        var currency = controller.counter.values.currency;
        Tap("mission.claim");
        Assert.Equal(Controller.State.FINISH, controller.state);
        Assert.Equal(currency + 30, controller.counter.values.currency);
        Assert.Equal(1, controller.controllers.mission.GetCurrentMission().GetIndex());
        Assert.Equal(1, Storage.GetInt("missions.index"));
    }

    [Fact]
    public void PauseStopsTheRunAndResumeGoesOnWhereItWas()
    {
        Start();
        Play();
        Tap("pause");
        Assert.True(controller.IsPause());
        Assert.True(Shown(controller.popups.pause));
        var position = controller.character.transform.position;
        var score = controller.counter.values.score.current;
        // While paused, thirty frames change neither the ball's position nor the score. After
        // resume, ten frames add exactly ten points and move the ball on in z.
        Frames(30);
        Assert.Equal(position, controller.character.transform.position);
        Assert.Equal(score, controller.counter.values.score.current);
        Tap("resume");
        Frames(10);
        Assert.False(controller.IsPause());
        Assert.Equal(score + 10, controller.counter.values.score.current);
        Assert.True(controller.character.GetPositionZ() > position.z);
        Tap("pause");
        Tap("pause.home");
        Frames(40);
        Assert.Equal(Controller.State.MENU, controller.state);
        Assert.False(Shown(controller.screens.game));
    }

    [Fact]
    public void SettingsSwitchesChangeAndKeepTheSettings()
    {
        Start();
        Tap("settings");
        Frames(60);
        // The three switches turn sound, music and vibration off. Music off also sets the menu
        // music volume to 0, and the vibration button reads OFF.
        Tap("sound");
        Tap("music");
        Tap("vibration");
        Assert.Equal(Velsavel.Audio.Sound.State.DISABLE, Velsavel.Audio.Sound.state);
        Assert.Equal(Velsavel.Audio.Music.State.DISABLE, Velsavel.Audio.Music.state);
        Assert.Equal(0, controller.environment.audio.menu.volume);
        Assert.Equal("OFF", Text(controller.screens.more.buttons.vibration.GetComponentsInChildren<Velsavel.Entities.Text>()[0]));
        // After vibration is turned back on and ten frames pass, the log holds exactly two
        // [vibrate] entries.
        Tap("vibration");
        Frames(10);
        Assert.Equal(2, output.ToString().Split("[vibrate]").Length - 1);
        Tap("settings.close");
        Frames(20);
        Assert.Equal(Controller.State.MENU, controller.state);
        // The choices survive a relaunch: sound stays disabled and vibration stays enabled.
        Restart();
        Assert.Equal(Velsavel.Audio.Sound.State.DISABLE, Velsavel.Audio.Sound.state);
        Assert.Equal(Vibration.State.ENABLE, Vibration.state);
    }

    [Fact]
    public void TheDailyRewardComesFirstAndGivesTodaysReward()
    {
        // With the daily reward due, the launch goes to PROMOTION before the menu and marks the
        // first day current. The double button adds 20 gems.
        Start(rewardDue: true);
        Assert.Equal(Controller.State.PROMOTION, controller.state);
        Frames(60);
        var promotion = controller.screens.promotion;
        Assert.True(Shown(promotion));
        Assert.Equal(DisplayPromotionElement.State.CURRENT, promotion.elements[0].GetState());
        var currency = controller.counter.values.currency;
        Tap("double");
        Assert.Equal(currency + 20, controller.counter.values.currency);
        Frames(250);
        // Closing the reward reaches MENU and logs the app-rating request. After a relaunch the
        // reward is not due again, so the game opens on the menu.
        Tap("promotion.close");
        Frames(60);
        Assert.Equal(Controller.State.MENU, controller.state);
        Assert.Contains("[ads] app rating asked", output.ToString());
        Restart();
        Assert.Equal(Controller.State.MENU, controller.state);
    }

    [Fact]
    public void TheTimedGiftOpensItsPopupWhenDue()
    {
        Start();
        Play();
        Fall();
        Frames(30);
        var gift = controller.screens.finish.GetComponentsInChildren<PresentButton>()[0];
        // A fresh gift shows a 05:00 wait, and a tap then opens nothing. Moving its saved start
        // six minutes back makes it due, and claiming adds 30 gems and closes the popup.
        Assert.Equal("05:00", Text(gift.text1));
        Tap("gift");
        Assert.False(Shown(controller.popups.currency.present));
        Storage.SetInt("present.time.current", Times.Now() - Times.Minutes(6));
        Frames(30);
        Tap("gift");
        Assert.True(Shown(controller.popups.currency.present));
        var currency = controller.counter.values.currency;
        Tap("gift.claim");
        Assert.Equal(currency + 30, controller.counter.values.currency);
        Assert.False(Shown(controller.popups.currency.present));
    }

    [Fact]
    public void TheSocialButtonGivesItsRewardOnce()
    {
        Start();
        var currency = controller.counter.values.currency;
        // The social button gives 50 gems once. A second tap opens no popup, and after a relaunch
        // the gems are kept and the button's background stays hidden.
        Tap("facebook");
        Frames(40);
        Tap("social.claim");
        Assert.Equal(currency + 50, controller.counter.values.currency);
        Tap("facebook");
        Frames(40);
        Assert.False(Shown(controller.popups.currency.promotion));
        Restart();
        Assert.Equal(currency + 50, controller.counter.values.currency);
        Assert.False(Shown(controller.screens.menu.buttons.btnFacebook.GetComponent<SocialButton>().background));
    }

    [Fact]
    public void TheStoreSelectsOrBuysTheBallOfTheNextRun()
    {
        // With 100 gems saved before launch, buying ball 2003 costs exactly 100, and the third
        // store entry then reads 2003 SELECTED. The next run's ball uses the Balls/2003 texture
        // with its light particles on.
        Storage.SetInt("values.currency", 100);
        Start();
        Tap("store");
        Frames(40);
        var currency = controller.counter.values.currency;
        Tap("ball.2003");
        Assert.Equal(currency - 100, controller.counter.values.currency);
        Assert.Equal("2003 SELECTED", Text(controller.screens.store.content.transform.GetChild(2).GetComponentsInChildren<Velsavel.Entities.Text>()[0]));
        Tap("store.close");
        Frames(40);
        Play();
        Assert.Equal("Balls/2003", controller.character.GetComponent<Renderer>().material.mainTexture.name);
        Assert.True(controller.character.linghtParticles.gameObject.activeSelf);
    }

    [Fact]
    public void MenuLinksDoWhatTheyCall()
    {
        Start();
        foreach (var link in new[] { "rate", "leaderboard", "facebook", "twitter", "instagram", "application" })
        {
            Tap(link);
        }
        // The log holds the rate and leaderboard calls and exactly three open facebook page
        // entries over the six links. It also holds the application link with its number and
        // package name.
        var said = output.ToString();
        Assert.Contains("[ads] rate the game", said);
        Assert.Contains("[ads] leaderboard", said);
        Assert.Equal(3, said.Split("[ads] open facebook page").Length - 1);
        Assert.Contains("[ads] open application 1 com.example.one", said);
        Tap("wheel");
        Assert.Equal(Controller.State.WHEEL, controller.state);
        // The wheel opens in WHEEL state with a sprite on every particle image, and closing it
        // returns to MENU.
        Assert.All(controller.screens.wheel.particles, p => Assert.NotNull(p.GetComponent<UnityEngine.UI.Image>().sprite));
        Tap("wheel.close");
        Assert.Equal(Controller.State.MENU, controller.state);
    }

    [Fact]
    public void TextsComeFromTheLanguageFile()
    {
        Start();
        Assert.Equal("BALL RUNNER", Text(controller.screens.menu.title));
        Assert.Equal("HOLD AND DRAG TO STEER", Text(controller.screens.menu.tutorial));
        // Both a mission template key and an unknown key come back from the language manager as
        // the key text itself.
        Assert.Equal("COLLECT {0} GEMS", I18NManager.Instance.GetValue("COLLECT {0} GEMS"));
        Assert.Equal("NO SUCH KEY", I18NManager.Instance.GetValue("NO SUCH KEY"));
    }

    [Fact]
    public void EachResetMovesToTheNextColourSchemeAndFastFlightSpawnsStreaks()
    {
        // Each play-again reset moves the colour index on by one modulo 7, so scheme 6 wraps to 0.
        // The score text and the UI background then take the environment's new colours.
        Start();
        var scheme = controller.environment.colorIndex;
        Play();
        Fall();
        Frames(30);
        Tap("again");
        Assert.Equal((scheme + 1) % 7, controller.environment.colorIndex);
        Assert.Equal(controller.environment.GetColor(), controller.screens.game.texts.score.GetColor());
        Assert.Equal(controller.environment.GetBackgroundColor(), controller.environment.uiColorController.background.GetColor());
        Assert.Equal(0, Live(controller.elements.characterDecoration2));
        // No streak decoration is live before the boost; one frame after a boost, at least one is.
        Build(1000);
        Touch("BOOST");
        Frames(1);
        Assert.True(Live(controller.elements.characterDecoration2) > 0);
    }
}
