/*
 * Drives the gameplay scene through the shared base class. Each test picks a level through
 * PlayerPrefs, loads scene 2, moves simulated time forward with Host.Run or Host.Frame, and then
 * checks which objects are active, their texts and positions, PlayerPrefs and the lines printed to
 * the console. The static handler instance that Level returns is the entry point for most calls.
 * Restarting a level replaces that instance, so tests read it again after a reload. Waits in the
 * tests are the delays the handler is expected to keep, such as five seconds for the loading
 * screen or half a second before a pause freezes time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : GameTest
{
    /// <summary>
    /// Find compares the whole string to object names, so a path such as "timerBg/0" must match the
    /// name exactly as the host reports it.
    /// </summary>
    static string TextOf(GameObject holder) => holder.GetComponent<Text>().text;
    /// <summary>
    /// Any time scale below 0.001 counts as frozen, so the check does not depend on an exact zero.
    /// </summary>
    static bool Frozen => Time.timeScale < 0.001f;

    // Level start and the objective's OK, as a player reaches the level's own intro.
    static Gameplay_Script_Handler Playing(int level, int unlocked = 1)
    {
        var gp = Level(level, unlocked);
        // Five seconds let the loading screen close and the objective dialog open, as the first
        // test checks, before OK is pressed.
        Host.Run(5);
        gp.Ok_dailoug_pressed();
        return gp;
    }

    [Fact]
    public void LevelStartShowsTheSelectedLevelThenTypesItsObjective()
    {
        // Level 3 with three levels unlocked. Only that level's root is active, and the gameplay
        // music clip is set before any time passes.
        var gp = Level(3, 3);
        Assert.True(Find("Level 3").activeSelf);
        Assert.False(Find("Level 2").activeSelf);
        Assert.Same(SoundManager_Script._instance.gpSound, SoundManager_Script._instance.musicSource.clip);
        Assert.True(gp.loadingScreenObject.activeSelf);
        // After five seconds the loading screen is gone and the objective dialog is up. Three more
        // seconds let its text finish typing: "Day 3:", a newline, then the objective line.
        Host.Run(5);
        Assert.False(gp.loadingScreenObject.activeSelf);
        Assert.True(gp.objective_dailoug.activeSelf);
        Host.Run(3);
        Assert.Equal("Day 3:\nObjective of day 3.", TextOf(Find("objective_dailoug/1/0")));
    }

    [Fact]
    public void ObjectiveOkStartsButtonsTimerAndTheLevelsIntro()
    {
        var gp = Playing(3, 3);
        // Two seconds after OK, the three button groups are showing but the timer background is
        // still hidden. It appears by five seconds, together with the enabled TimeScript.
        Host.Run(2);
        Assert.True(gp.gp_1.activeSelf && gp.gp_2.activeSelf && gp.gp_3.activeSelf);
        Assert.False(gp.timerBg.activeSelf);
        Host.Run(3);
        Assert.True(gp.timerBg.activeSelf);
        Assert.True(gp.GetComponent<TimeScript>().enabled);
        // Level 3 puts the mother at PlayerSpawn3 and the car at CarSpawn3, with on-foot controls
        // rather than vehicle controls.
        Assert.Equal(Find("PlayerSpawn3").transform.position, gp.thirdPersonPlayer_Mother.transform.position);
        Assert.Equal(Find("CarSpawn3").transform.position, gp.playerCar.transform.position);
        Assert.True(gp.thirdPersonControl.activeSelf);
        Assert.False(gp.vehicleControls.activeSelf);

        // Level 7 uses the daughter instead of the mother and spawns her at PlayerSpawn7, with
        // only the default single level unlocked.
        gp = Playing(7);
        Host.Run(3.1f);
        Assert.True(gp.thirdPersonPlayer_Daughter.activeSelf);
        Assert.Equal(Find("PlayerSpawn7").transform.position, gp.thirdPersonPlayer_Daughter.transform.position);

        // Level 1 has a longer intro. At 5.4 seconds the rotate swipe hint is shown, and five
        // seconds later it gives way to the move hint.
        gp = Playing(1);
        Host.Run(5.4f);
        Assert.Equal(Find("PlayerSpawn1").transform.position, gp.thirdPersonPlayer_Mother.transform.position);
        Assert.True(gp.Rotate_Swipe.activeSelf);
        Host.Run(5);
        Assert.False(gp.Rotate_Swipe.activeSelf);
        Assert.True(gp.Press_Move.activeSelf);
    }

    [Fact]
    public void TutorialTypesFiveStepsOrIsSkippedThenTheObjectiveFollows()
    {
        var gp = Level(1);
        Host.Run(5);
        // The objective dialog is hidden first, so its return after skipping shows that the skip
        // path opened it again.
        gp.objective_dailoug.SetActive(false);
        gp.skipButton_Click();
        Assert.False(gp.IntroductionDialog.activeSelf);
        Host.Run(5);
        Assert.True(gp.objective_dailoug.activeSelf);

        gp = Level(1);
        Host.Run(5);
        gp.objective_dailoug.SetActive(false);
        // Each of the five steps is shown, with a character image for the first four only. It
        // types for six seconds before the dialog's OK button appears, and pressing OK hides that
        // step.
        gp.TutorialStory();
        for (int step = 0; step < 5; step++)
        {
            Assert.True(gp.tutorial.transform.GetChild(step).gameObject.activeSelf);
            if (step < 4) Assert.True(gp.charactersImages.transform.GetChild(step).gameObject.activeSelf);
            Host.Run(6);
            Assert.True(gp.IntroductionDialog.activeSelf && gp.IntroductionDialogOkBtn.activeSelf);
            Assert.Equal(gp.TutorialText[step], TextOf(Find("IntroductionDialog/1/0")));
            gp.OkBtnPressedOfTutorial();
            Assert.False(gp.tutorial.transform.GetChild(step).gameObject.activeSelf);
        }
        // After the fifth OK the loading screen returns, and five seconds later the objective
        // dialog opens.
        Assert.True(gp.loadingScreenObject.activeSelf);
        Host.Run(5);
        Assert.True(gp.objective_dailoug.activeSelf);
    }

    [Fact]
    public void TasksOpenTheStepsSecondaryObjectiveAndLevel3Step3StopsTheTimer()
    {
        var gp = Level(3, 3);
        var secondary = Find("secObjective_dailoug/0");
        // TimeScript is enabled by hand, so the test can see step 3 of level 3 switch it off.
        gp.GetComponent<TimeScript>().enabled = true;
        for (int step = 0; step < 4; step++)
        {
            // Each call to taskHandler(3) moves one step forward. Step n shows secObjective[11 +
            // n], so steps 0 to 3 show entries 11 to 14, typed in within a second.
            gp.taskHandler(3);
            Assert.True(gp.secObjective_dailoug.activeSelf);
            Host.Run(1);
            Assert.Equal(gp.secObjective[11 + step], TextOf(secondary));
            gp.Ok_dailoug_pressedSec();
            Assert.False(gp.secObjective_dailoug.activeSelf);
        }
        // After the fourth step the mother stands at the car entry point with on-foot controls,
        // and the timer is disabled.
        Assert.Equal(gp.playerCarEnter.transform.position, gp.thirdPersonPlayer_Mother.transform.position);
        Assert.True(gp.thirdPersonPlayer_Mother.activeSelf && gp.thirdPersonControl.activeSelf);
        Assert.False(gp.GetComponent<TimeScript>().enabled);

        // smallobjective_text writes at once. smallobjective_text_new types its text, so it needs
        // a second before the check.
        gp.smallobjective_text("Find the keys");
        Assert.Equal("Find the keys", TextOf(Find("small_dailoug/0")));
        gp.ActiveObject();
        Assert.True(gp.secObjective_dailoug.activeSelf);
        gp.smallobjective_text_new("Go");
        Host.Run(1);
        Assert.Equal("Go", TextOf(secondary));
    }

    [Fact]
    public void ActivitiesPlaceTheirActorAtTheMotherAndOffRestoresControls()
    {
        var gp = Level(5, 5);
        // The joystick is child 2 of child 1 of the on-foot control root. A change to that
        // hierarchy breaks this lookup.
        var joystick = gp.thirdPersonControl.transform.GetChild(1).GetChild(2).GetComponent<InvectorJoystick>();
        // An arbitrary mother position lets the test tell that each actor was moved to her, not
        // left at a spawn point.
        gp.thirdPersonPlayer_Mother.transform.position = new Vector3(4, 0, 2);
        var activities = new (System.Action on, System.Action off, GameObject actor, GameObject sound)[]
        {
            (gp.sprayWater_ON, gp.sprayWater_OFF, gp.hoseInHand_Person, gp.sprayWater),
            (gp.Vaccuum_On, gp.Vaccum_Off, gp.VaccumMan, gp.vaccumbutton),
            (gp.Guitar_On, gp.Guitar_Off, gp.Guitar_Mom, gp.Guitar_button),
        };
        // Each activity's on action shows its actor at the mother's position, shows the task
        // slider, starts the sound and stops joystick movement. Its off action reverses all of
        // that and leaves on-foot controls active.
        foreach (var (on, off, actor, sound) in activities)
        {
            on();
            Assert.True(actor.activeSelf && gp.taskslider.gameObject.activeSelf);
            Assert.Equal(new Vector3(4, 0, 2), actor.transform.position);
            Assert.True(sound.GetComponent<AudioSource>().isPlaying);
            Assert.True(joystick.stopMovement);
            off();
            Assert.False(actor.activeSelf || sound.GetComponent<AudioSource>().isPlaying || joystick.stopMovement);
            Assert.True(gp.thirdPersonControl.activeSelf);
        }
        // task_slider on its own shows the slider outside any activity.
        gp.task_slider();
        Assert.True(gp.taskslider.gameObject.activeSelf);
    }

    [Fact]
    public void ControlsSwitchAndTheTouchpadHidesForFourSeconds()
    {
        var gp = Level(1);
        var joystick = gp.thirdPersonControl.transform.GetChild(1).GetChild(2).GetComponent<InvectorJoystick>();
        gp.showAllControls();
        Assert.True(gp.gp_3.activeSelf);
        // Hiding all controls also sets stopMovement on the joystick, and showing them clears it
        // again.
        gp.hideAllControls();
        Assert.True(joystick.stopMovement);
        Assert.False(gp.gp_3.activeSelf);
        gp.showAllControls();
        Assert.False(joystick.stopMovement);
        // Car and on-foot controls exclude each other. Switching back to on foot also clears
        // stopMovement.
        gp.loadCarControls();
        Assert.True(gp.vehicleControls.activeSelf);
        Assert.False(gp.thirdPersonControl.activeSelf);
        gp.loadThirdPersonControls();
        Assert.False(joystick.stopMovement || gp.vehicleControls.activeSelf);
        Assert.True(gp.thirdPersonControl.activeSelf);

        gp.Touchpad.SetActive(true);
        // take_touch hides the touchpad, and it comes back after four seconds.
        gp.take_touch();
        Assert.False(gp.Touchpad.activeSelf);
        Host.Run(4);
        Assert.True(gp.Touchpad.activeSelf);
    }

    [Fact]
    public void DoorClothesFadeAndCompleteTrigger()
    {
        var gp = Level(4, 4);
        // HouseNo selects which door the button opens. It is reset to 0 right away because
        // GameConstants is static and shared by later tests.
        GameConstants.HouseNo = 2;
        gp.DoorOpenBtn.SetActive(true);
        gp.DoorOpenBtnPressed();
        GameConstants.HouseNo = 0;
        // Only the selected door gets its animator enabled and its collider turned into a trigger.
        // The button hides itself.
        Assert.True(gp.Door[2].GetComponent<Animator>().enabled && gp.Door[2].GetComponent<BoxCollider>().isTrigger);
        Assert.False(gp.Door[0].GetComponent<Animator>().enabled);
        Assert.False(gp.DoorOpenBtn.activeSelf);

        // The two clothes handlers swap the pants texture and show or hide the firefighter outfit.
        gp.fireFighterClothesHandler();
        Assert.Same(gp.firefighterClothes_tex, gp.pantsMaterial.mainTexture);
        Assert.True(gp.fireFighterClothes.activeSelf);
        gp.civilClothesHandler();
        Assert.Same(gp.civilClothes_tex, gp.pantsMaterial.mainTexture);
        Assert.False(gp.fireFighterClothes.activeSelf);

        // The fade overlay appears at once for initFadeToBlack(1) and is gone by 4.1 seconds.
        gp.StartCoroutine(gp.initFadeToBlack(1));
        Assert.True(gp.fadeToBlack.activeSelf);
        Host.Run(4.1f);
        Assert.False(gp.fadeToBlack.activeSelf);

        // For level 4 the complete trigger enabled is CompleteTrigger4.
        gp.enableLevelCompleteTrigger();
        Assert.True(Find("CompleteTrigger4").activeSelf);
    }

    [Fact]
    public void PauseFreezesAfterHalfASecondAndResumeRestartHomeGoOn()
    {
        var gp = Level(2, 2);
        var music = SoundManager_Script._instance.musicSource;
        // A pause followed at once by resume must cancel the pending freeze, so time is still
        // running half a second later.
        gp.pause_game_play();
        gp.resume_game_play();
        Host.Run(0.5f);
        Assert.False(Frozen);
        // A pause that is left alone hides the buttons and stops the music at once. It freezes
        // time after half a second and prints one interstitial.
        gp.pause_game_play();
        Assert.True(gp.pause_dailoug.activeSelf);
        Assert.False(gp.gp_1.activeSelf || music.isPlaying);
        Host.Run(0.5f);
        Assert.True(Frozen);
        Assert.Equal(1, Printed("Ad: interstitial"));

        gp.resume_game_play();
        Assert.Equal(1, Time.timeScale);
        Assert.False(gp.pause_dailoug.activeSelf);
        Assert.True(gp.gp_1.activeSelf && music.isPlaying);

        // Restart reloads the scene on the next frame, which gives a new handler instance for the
        // same level. Home, called on that new instance, goes back to scene 1.
        gp.restart_game_play();
        Host.Frame();
        Assert.NotSame(gp, Gameplay_Script_Handler.gsh);
        Assert.True(Find("Level 2").activeSelf);
        Gameplay_Script_Handler.gsh.home();
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void CompletingUnlocksTheNextLevelShowsThePanelAndFreezes()
    {
        var gp = Level(3, 3);
        // The complete dialog waits two seconds. At 1.9 seconds nothing shows. By 2.1 seconds
        // unlockLevel has gone from 3 to 4, the panel is up and the level root is hidden.
        gp.level_complete_dailoug(2);
        Host.Run(1.9f);
        Assert.False(gp.level_complete.activeSelf);
        Host.Run(0.2f);
        Assert.Equal(4, PlayerPrefs.GetInt("unlockLevel"));
        Assert.True(gp.level_complete.activeSelf);
        Assert.False(Find("Level 3").activeSelf);
        Assert.False(Frozen);
        // Time freezes one second later, and one interstitial and one right-side big banner are
        // printed.
        Host.Run(1);
        Assert.True(Frozen);
        Assert.Equal(1, Printed("Ad: interstitial"));
        Assert.Equal(1, Printed("Ad: big banner, Right"));
    }

    [Fact]
    public void CompletionRules_UnlockOnlyFromTheHighestRateDialogOnceAndOneShotPerLoad()
    {
        // Completing level 2 with three levels unlocked leaves unlockLevel at 3, because only the
        // highest unlocked level raises it. A fail right after completion is ignored.
        var gp = Level(2, 3);
        gp.level_complete_dailoug(0);
        Host.Frame();
        gp.level_fail_dailoug();
        Assert.Equal(3, PlayerPrefs.GetInt("unlockLevel"));
        Assert.True(gp.level_complete.activeSelf);
        Assert.False(gp.level_fail.activeSelf);

        // The first completion of level 10 shows the rate dialog instead of the panel. "Not now"
        // closes it and shows the panel.
        gp = Level(10, 10);
        gp.level_complete_dailoug(0);
        Host.Frame();
        Assert.True(gp.rate_us_dialoug.activeSelf);
        Assert.False(gp.level_complete.activeSelf);
        gp.rateUSButton();
        Assert.Equal(1, Printed("Open URL: " + ConsoliAds.Instance.RateUsURL()));
        gp.not_now_rate();
        Assert.False(gp.rate_us_dialoug.activeSelf);
        Assert.True(gp.level_complete.activeSelf);

        // Within the same test, a second completion of level 10 skips the rate dialog and goes
        // straight to the panel.
        gp = Level(10, 10);
        gp.level_complete_dailoug(0);
        Host.Frame();
        Assert.False(gp.rate_us_dialoug.activeSelf);
        Assert.True(gp.level_complete.activeSelf);
    }

    [Fact]
    public void FailingShowsThePanelVibratesAndFreezes()
    {
        var gp = Level(2, 2);
        // Failing shows the panel, prints a vibration, hides the level root and plays the fail
        // sound. Time freezes one second later, with one interstitial.
        gp.level_fail_dailoug();
        Assert.True(gp.level_fail.activeSelf);
        Assert.Equal(1, Printed("The phone vibrates"));
        Assert.False(Find("Level 2").activeSelf);
        Assert.Same(SoundManager_Script._instance.levelFail, SoundManager_Script._instance.soundSource.clip);
        Host.Run(1);
        Assert.True(Frozen);
        Assert.Equal(1, Printed("Ad: interstitial"));
    }

    [Fact]
    public void NextGoesToTheNextLevelAndAfterTheLastToLevelSelection()
    {
        // Next from level 3 sets Selected_level to 4 and reloads, so level 4 is active on the next
        // frame.
        var gp = Level(3, 3);
        gp.next_button_pressed();
        Host.Frame();
        Assert.Equal(4, PlayerPrefs.GetInt("Selected_level"));
        Assert.True(Find("Level 4").activeSelf);

        // Level 12 is the last level, so next returns to the menu's level selection, where level
        // 12 stays open with 13 unlocked. Output is cleared so that only ads printed after the
        // press are counted.
        gp = Level(12, 13);
        output.GetStringBuilder().Clear();
        gp.next_button_pressed();
        Host.Run(10);
        var menu = Find(nameof(Menus_Script_Handler)).GetComponent<Menus_Script_Handler>();
        Assert.True(menu.level_selection.activeSelf);
        Assert.False(Locked(12));
        Assert.Equal(1, Printed("Ad: interstitial"));
    }

    [Fact]
    public void BikeInputsDriveControlHubAndStuntsCountUnlessCrashed()
    {
        // Full forward throttle is scaled to 1 / 1.112, while -1 passes through unchanged.
        var gp = Level(8, 8);
        gp.Accelerate(1);
        Assert.Equal(1 / 1.112f, gp.hub.Vertical);
        gp.Accelerate(-1);
        Assert.Equal(-1, gp.hub.Vertical);
        gp.Brake(true);
        gp.Steer(0.5f);
        Assert.True(gp.hub.rearBrakeOn);
        Assert.Equal(0.5f, gp.hub.Horizontal);

        // Stunts requested during a stunt wait. The bunny hop indicator stays hidden until inStunt
        // clears. Within 0.6 seconds after that it shows, and both counts reach 1.
        gp.hub.inStunt = true;
        gp.DoABunnyHop();
        gp.DoAFlip180();
        Host.Run(1);
        Assert.False(gp.stunts.BunnyHop.activeSelf);
        gp.hub.inStunt = false;
        Host.Run(0.6f);
        Assert.True(gp.stunts.BunnyHop.activeSelf);
        Assert.Equal(1, gp.BunnyHopCount);
        Assert.Equal(1, gp.Flip180Count);

        // A stunt requested while crashed is never counted.
        gp.hub.crashed = true;
        gp.DoAFlip360();
        Host.Run(1);
        Assert.Equal(0, gp.Flip360Count);
    }

    [Fact]
    public void InspectorSwitchesCompleteOnEscapeAndFailAtOnce()
    {
        var gp = Level(2, 2);
        // With level_complete_test set, two seconds alone do nothing. About a second after Escape
        // is pressed, the complete panel shows.
        gp.level_complete_test = true;
        Host.Run(2);
        Assert.False(gp.level_complete.activeSelf);
        Host.PressKey(KeyCode.Escape);
        Host.Run(1.1f);
        Assert.True(gp.level_complete.activeSelf);

        gp = Level(2, 2);
        // level_fail_test fails the level on the next frame.
        gp.level_fail_test = true;
        Host.Frame();
        Assert.True(gp.level_fail.activeSelf);
    }

    [Fact]
    public void TimerCountsDownShowsMinutesAndFailsAtZero()
    {
        var gp = Level(6, 6);
        var timer = gp.GetComponent<TimeScript>();
        // Starting from 62 seconds, the display reads "01:00" after 1.5 seconds. Sixty-one seconds
        // later it reads "00:00", the level has failed and the timer has disabled itself.
        timer.seconds = 62;
        gp.timerBg.SetActive(true);
        timer.enabled = true;
        Host.Run(1.5f);
        Assert.Equal("01:00", TextOf(Find("timerBg/0")));
        Assert.False(gp.level_fail.activeSelf);
        Host.Run(61);
        Assert.Equal("00:00", TextOf(Find("timerBg/0")));
        Assert.True(gp.level_fail.activeSelf);
        Assert.False(timer.enabled);
    }
}
