/*
 * Drives a single level scene from load to result. On Awake it turns the saved level number into
 * an index into the children of a level parent object and activates that child. It then starts a
 * five-second loading screen that ends in a typed objective dialog, and pressing that dialog's OK
 * button starts a per-level intro that moves a character to the level's spawn child under
 * third-person controls. During play, other scripts call in through the static gsh reference to
 * advance a per-level task counter that picks secondary objectives, to toggle activity props and
 * control sets, and to feed vehicle input and stunt counts. Fail and complete share one flag, so
 * only the first outcome runs; it hides the level, may raise the saved unlock level, then nearly
 * freezes time and shows ads until a button reloads a scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// The saved level number N is used as an index in two ways: totalLevels[N] is the live level
/// object and objectiveText[N - 1] is its objective text. Level 1 therefore uses child 1 of
/// totalLevels_Parent and objectiveText[0].
/// </summary>
public class Gameplay_Script_Handler : MonoBehaviour {
    /// <summary>
    /// Static handle assigned in Awake. Each Awake overwrites it, and nothing in this class sets it
    /// back to null.
    /// </summary>
    public static Gameplay_Script_Handler gsh=null;

    [Header("### Objective Screens and Objective Text ###")]
    public GameObject objective_dailoug;
    public GameObject small_dailoug;
    public GameObject secObjective_dailoug;

    /// <summary>
    /// Indexed by selectedLevel_Prefs - 1 in initializeObjective_Text, so it needs one entry per
    /// playable level; saved level 3 reads objectiveText[2].
    /// </summary>
    public string[] objectiveText;
    /// <summary>
    /// Indexed directly by the numbers taskHandler and delay_kids_arrival pass to
    /// openSecondaryObjective. Those numbers reach 32, so the array needs at least 33 entries for
    /// all of them to resolve.
    /// </summary>
    public string[] secObjective;
    public string[] smallobjtext;
    [Header("### Assign Gameplay Button ###")]
    public GameObject gp_1;
    public GameObject gp_2;
    public GameObject gp_3;

    [Header("### Loading Screen ###")]
    public GameObject loadingScreenObject;

    [Header("### Level Paused Dialoug ###")]
    public GameObject pause_dailoug;

    [Header("### Level Failed Dialoug ###")]
    public GameObject level_fail;

    [Header("### Level Complete Dialoug ###")]
    public GameObject level_complete;

    [Header("### Total Levels in Scene ###")]
    [Header("-- No need to assign levels here automatically assigned on runtime --")]
    [SerializeField]
    private GameObject[] totalLevels;
    /// <summary>
    /// Its children, in sibling order, become totalLevels in Awake. Each level child is also read
    /// by position: child 0 is the car spawn, child 1 the character spawn, and the last child the
    /// level-complete trigger.
    /// </summary>
    public GameObject totalLevels_Parent;

    public GameObject DoorOpenBtn;
    /// <summary>
    /// Indexed by GameConstants.HouseNo in DoorOpenBtnPressed, so each entry needs an Animator and
    /// a BoxCollider.
    /// </summary>
    public GameObject[] Door;

    [Header("### Other Gameplay Variables ###")]
    public bool level_complete_or_fail_event;
    public bool displayAdsOnce;
    /// <summary>
    /// Test switches read in Update. level_complete_test waits for Escape and then completes the
    /// level after a 1 s delay, while level_fail_test fails the level on the next frame. Each is
    /// cleared before use, so it fires once.
    /// </summary>
    public bool level_complete_test;
    public bool level_fail_test;
    public bool sprayingWater;
    public GameObject rate_us_dialoug;
    /// <summary>
    /// Copied from PlayerPrefs "Selected_level" in Awake and used as the level index throughout.
    /// next_button_pressed writes the incremented value back before reloading the scene.
    /// </summary>
    public int selectedLevel_Prefs;
    public int unlockedLevel_Prefs;

    /// <summary>
    /// Per-scene step counter for taskHandler. Every call with taskNum 1 to 4 or 6 to 10 increments
    /// it once, even when no step matches. Calls past the last step therefore show nothing but keep
    /// counting.
    /// </summary>
    public int levelTasks;

    public GameObject fadeToBlack,vehicleControls, thirdPersonControl;
    /// <summary>
    /// Whether thirdPersonPlayerCam is active in the hierarchy decides in resume_game_play if all
    /// gameplay buttons return. baby_cam replaces it in the level 7 intro.
    /// </summary>
    public GameObject thirdPersonPlayerCam, vehicleCam, thirdPersonPlayer_Mother, thirdPersonPlayer_father, thirdPersonPlayer_Son, thirdPersonPlayer_Daughter, baby_cam;
    public GameObject playerCar, TP_Dog_control, Dog_cam, Bicycle_control, bicycle_cam, bicycle_canvas;
    public GameObject playerFireTruck;
    public GameObject playerCarEnter, playerTruckEnter;
    /// <summary>
    /// hoseInHand_Person takes the mother's pose while water is sprayed. sprayWater and
    /// vaccumbutton carry the AudioSources those activities play, and timerBg appears with the
    /// level timer in Delay_timer.
    /// </summary>
    public GameObject fireFighterClothes, civilClothes, timerBg,hoseInHand_Person, sprayWater, vaccumbutton, cameracutscene1, Cutscene2, Cutscene3, cutscene5, cutscene6, Cutscene7, Cutscene8, Cutscene9, Cutscene_new, neighbour;
    public GameObject level_complete_trigger;
    public GameObject kid_son;
    public Texture civilClothes_tex, firefighterClothes_tex;
    public Material pantsMaterial;
    public GameObject joystick;
    public Image imageParent, imageFiller;
    public GameObject ActionButton;
    public GameObject carcam;
    /// <summary>
    /// taskslider is shown by each activity. fireSlider is hidden by the spray and vacuum off
    /// routines.
    /// </summary>
    public Slider taskslider, fireSlider;
    public GameObject[] fireInLevels;
    public GameObject sofa, tablechair,bed;
    public GameObject[] Water;
    public GameObject[] Moving_Obj; 
    public GameObject VaccumMan,Guitar_Mom, Guitar_button;
    public GameObject Baloons_cutscene,cutscene_kids_arrival,homework_panel,maths_panel,birthday_cutscene;
    public GameObject training,BikeButtons, StuntsButtons,Bike,crying;
    public GameObject cutsceneLevel8,cutsceneLevel9;
    public GameObject Touchpad;
    public GameObject tutorial;
    public  GameObject IntroductionDialog;
    public Animator MomAnimator;
    public string[] TutorialText; 
    /// <summary>
    /// Static, so it survives scene reloads within the same run. It indexes the tutorial children,
    /// the character images and TutorialText, and only OkBtnPressedOfTutorial advances it.
    /// </summary>
    static int countOfIntroMsg ;
    public GameObject IntroductionDialogOkBtn;
    public GameObject charactersImages;
    public GameObject sprint_btn,Rotate_Swipe,Press_Move;
    private int option;
    public int options_count 
    { 
        get { return option; }
        set { option = value; }
    }

    /// <summary>
    /// Receives vehicle input from Accelerate, Brake and Steer. Its inStunt and crashed flags
    /// decide whether the stunt counters increase.
    /// </summary>
    public controlHub hub;
    /// <summary>
    /// Swapped onto the mother's Animator: the pickup controller in the level 1 intro and the
    /// default one in several later intros.
    /// </summary>
    public RuntimeAnimatorController Animator_pickup;
    public RuntimeAnimatorController Animator_Default;
    public GameObject enviroment;

    void Awake() {
        enviroment.SetActive(true);
        gsh = this;
        // The array is rebuilt from the hierarchy on every load, so adding or reordering children
        // of totalLevels_Parent changes which level each saved number opens.
        totalLevels = new GameObject[totalLevels_Parent.transform.childCount];
        for (int i = 0;i < totalLevels_Parent.transform.childCount; i++)
        {
            totalLevels[i] = totalLevels_Parent.transform.GetChild(i).gameObject;
        }
        // The sound manager may be absent, so every use of it in this class is guarded. Its
        // AudioListener is enabled here and disabled again when the level ends.
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.playMusic_Sound(SoundManager_Script._instance.gpSound);
            SoundManager_Script._instance.gameObject.GetComponent<AudioListener>().enabled = true;
        }

        Debug.Log("Hide Banner and Log Screen Event Call Sent");
        AdsUtility.hideBanner();

        // Both default to 1 when never saved, so a first run opens level 1 with only level 1
        // unlocked.
        selectedLevel_Prefs = PlayerPrefs.GetInt("Selected_level", 1);
        unlockedLevel_Prefs = PlayerPrefs.GetInt("unlockLevel", 1);
        // Unity keeps the time scale across scene loads, and the pause and end screens leave it
        // near zero. It is restored here before any timed coroutine starts.
        Time.timeScale = 1;
        PlayerPrefs.SetInt("ChartBoastPart", 1);
        Debug.Log("Total levels" + totalLevels.Length);
        // Only values from 1 to Length - 1 reach a real level object.
        if (selectedLevel_Prefs < totalLevels.Length)
        {
            loadNextLevel(selectedLevel_Prefs);
        }
        // The loading screen runs whether or not the tutorial is used. After 5 s it opens the
        // objective dialog for the selected level.
        StartCoroutine(loadScreenDisplay());
        tutorial.SetActive(false);
    }
    
    /// <summary>
    /// The pause and end-of-level paths show the big banner. Hiding it here keeps it from staying
    /// up once this object is disabled, which Unity also does when the scene unloads.
    /// </summary>
    private void OnDisable()
    {
        AdsUtility.hideBigBanner();
    }

    /// <summary>
    /// Blocks the touchpad for 4 s of scaled time. While paused, the near-zero time scale stretches
    /// that wait.
    /// </summary>
    public void take_touch()
    {
        StartCoroutine(delayedtouch());
    }
    IEnumerator delayedtouch()
    {
       Touchpad.SetActive(false);
        yield return new WaitForSeconds(4f);
        Touchpad.SetActive(true);
    }

    /// <summary>
    /// Shows step countOfIntroMsg. A character image exists only for steps 0 to 3, while the
    /// tutorial child is shown for every step. The dialog text follows 4 s later through
    /// ShowMessage1.
    /// </summary>
    public void TutorialStory()
    {
        Debug.Log("Variable Count :" + countOfIntroMsg);
        if (countOfIntroMsg < 4)
        {
            charactersImages.transform.GetChild(countOfIntroMsg).gameObject.SetActive(true);
        }
        tutorial.transform.GetChild(countOfIntroMsg).gameObject.SetActive(true);
        StartCoroutine(ShowMessage1());

    }

    IEnumerator ShowMessage1()
    {
        yield return new WaitForSeconds(4f);
        initializeTutorial_Text();

    }

    void initializeTutorial_Text()
    {

        // The dialog's text field is child 0 of child 1 of IntroductionDialog. The small objective
        // dialog is hidden while the tutorial text shows.
        Intro_text(TutorialText[countOfIntroMsg], IntroductionDialog.transform.GetChild(1).GetChild(0).GetComponent<Text>());
        IntroductionDialog.SetActive(true);
        small_dailoug.SetActive(false);
    }

    void Intro_text(string temp, Text textfield)
    {
        textfield.text = null;
        StartCoroutine(StartTextAnimationForIntro(temp, textfield));
    }
    /// <summary>
    /// Appends one character every 0.08 s, so a 50-character message takes 4 s. Only then is the OK
    /// button enabled, which keeps the step from advancing mid-text.
    /// </summary>
    IEnumerator StartTextAnimationForIntro(string temp, Text textfield)
    {
        for (int i = 0; i < temp.Length; i++)
        {
            textfield.text += temp[i];
            yield return new WaitForSeconds(0.08f);
        }
        IntroductionDialogOkBtn.SetActive(true);
    }

    /// <summary>
    /// Hides what TutorialStory showed for the current step before the counter advances, so each
    /// step's objects are hidden with the same index that showed them.
    /// </summary>
    public void OkBtnPressedOfTutorial()
    {
        IntroductionDialog.SetActive(false);

        
        tutorial.transform.GetChild(countOfIntroMsg).gameObject.SetActive(false);
        if (countOfIntroMsg < 4)
        {
            charactersImages.transform.GetChild(countOfIntroMsg).gameObject.SetActive(false);
        }

        IntroductionDialogOkBtn.SetActive(false);
        countOfIntroMsg++;
        


        // Five steps (0 to 4) make up the tutorial. After the fifth OK it closes and the loading
        // screen runs; otherwise the next step starts.
        if (countOfIntroMsg == 5)
        {
            tutorial.SetActive(false);
            StartCoroutine(loadScreenDisplay());
        }
        else
        {
            TutorialStory();
        }
        

    }

    /// <summary>
    /// Ends the tutorial at any step and starts the loading screen. countOfIntroMsg is left where
    /// it was.
    /// </summary>
    public void skipButton_Click()
    {
        IntroductionDialog.SetActive(false);
        tutorial.SetActive(false);
        StartCoroutine(loadScreenDisplay());
    }

    /// <summary>
    /// Activates only the requested child and leaves the other level children as they are.
    /// </summary>
    void loadNextLevel(int levelNumber)
    {
        totalLevels[levelNumber].SetActive(true);
    }
    /// <summary>
    /// Level 1 intro. It waits 0.3 s, plays cameracutscene1 for 3.5 s, gives the mother the pickup
    /// animator, places her at the level's spawn child and starts the movement hints.
    /// </summary>
    IEnumerator delayedCutscene1()
    {
        yield return new WaitForSeconds(0.3f);
        cameracutscene1.SetActive(true);
        yield return new WaitForSeconds(3.5f);
        thirdPersonPlayer_Mother.GetComponent<Animator>().runtimeAnimatorController = Animator_pickup;
        // will activate some objects from levelobject 
        thirdPersonPlayer_Mother.SetActive(true);
        thirdPersonPlayerCam.SetActive(true);
        // Child 1 of the current level object is the character spawn. Every intro reads position
        // and rotation from it, so moving that child moves where the level starts.
        thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position; 
        thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
        loadThirdPersonControls();
        cameracutscene1.SetActive(false);
        StartCoroutine(Tutotial());
        

    }

    /// <summary>
    /// After a 2 s shot it switches to third-person controls, shows the sprint button and places
    /// the son at the spawn point.
    /// </summary>
    IEnumerator delayedCutscene7()
    {
        Cutscene7.SetActive(true);
        Cutscene7.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        Cutscene7.transform.GetChild(0).gameObject.SetActive(false);
        Cutscene7.SetActive(false);
        loadThirdPersonControls();
        // will activate some objects from levelobject 
        sprint_btn.SetActive(true);
        thirdPersonPlayer_Son.SetActive(true);
        thirdPersonPlayer_Son.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Son.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
        thirdPersonPlayerCam.SetActive(true);

    }

    /// <summary>
    /// Level 2 intro: a 2 s shot, then the mother at the spawn point with third-person controls.
    /// Unlike level 1's intro it leaves her animator controller as it is.
    /// </summary>
    IEnumerator delayedCutscene8() {
        Cutscene8.SetActive(true);
        Cutscene8.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        Cutscene8.transform.GetChild(0).gameObject.SetActive(false);
        Cutscene8.SetActive(false);
        loadThirdPersonControls();
        thirdPersonPlayer_Mother.SetActive(true);
        thirdPersonPlayerCam.SetActive(true);
        thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;

    }


    /// <summary>
    /// Level 7 intro: a 3 s shot, then the daughter at the spawn point. She is seen through
    /// baby_cam instead of thirdPersonPlayerCam.
    /// </summary>
    IEnumerator delayedCutscene9()
    {
        Cutscene9.SetActive(true);
        Cutscene9.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        Cutscene9.transform.GetChild(0).gameObject.SetActive(false);
        Cutscene9.SetActive(false);
        loadThirdPersonControls();
        // will activate some objects from levelobject 
        thirdPersonPlayer_Daughter.SetActive(true);
        baby_cam.SetActive(true);
        thirdPersonPlayer_Daughter.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Daughter.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
    }

    /// <summary>
    /// After a 4 s shot the mother gets the default animator and is placed at the spawn point.
    /// Resetting the controller undoes the pickup controller if the level 1 intro set it earlier in
    /// this scene.
    /// </summary>
    IEnumerator delayedCutscene5()
    {
        cutscene5.SetActive(true);
        cutscene5.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        cutscene5.transform.GetChild(0).gameObject.SetActive(false);
        loadThirdPersonControls();
        thirdPersonPlayer_Mother.GetComponent<Animator>().runtimeAnimatorController = Animator_Default;
        cutscene5.SetActive(false);
        // will activate some objects from levelobject 
        thirdPersonPlayer_Mother.SetActive(true);
        thirdPersonPlayerCam.SetActive(true);
        thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;


    }

    /// <summary>
    /// A 4 s shot followed by the usual mother spawn under third-person controls.
    /// </summary>
    IEnumerator delayedCutscene6()
    {
        cutscene6.SetActive(true);
        cutscene6.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        cutscene6.transform.GetChild(0).gameObject.SetActive(false);
        cutscene6.SetActive(false);
        loadThirdPersonControls();
        thirdPersonPlayer_Mother.SetActive(true);
        thirdPersonPlayerCam.SetActive(true);
        thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
    }

    /// <summary>
    /// Level 8 intro. After the 4 s shot it also shows ActionButton. It deactivates the cutscene
    /// root but leaves child 0 active, unlike the routines that clear both.
    /// </summary>
    IEnumerator delayedCutsceneLevel8()
    {
        cutsceneLevel8.SetActive(true);
        cutsceneLevel8.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        cutsceneLevel8.SetActive(false);
        ActionButton.SetActive(true);
        loadThirdPersonControls();
        thirdPersonPlayerCam.SetActive(true);
        thirdPersonPlayer_Mother.SetActive(true);
        thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
    }


    /// <summary>
    /// Level 9 intro, with the same steps as level 8's but without the action button.
    /// </summary>
    IEnumerator delayedCutsceneLevel9()
    {
         cutsceneLevel9.SetActive(true);
         cutsceneLevel9.transform.GetChild(0).gameObject.SetActive(true);
         yield return new WaitForSeconds(4f);
         cutsceneLevel9.SetActive(false);
        loadThirdPersonControls();
        thirdPersonPlayerCam.SetActive(true);
        thirdPersonPlayer_Mother.SetActive(true);
        thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
    }

    /// <summary>
    /// Level 3 intro. After the 4 s shot the mother goes to spawn child 1 and the player car to
    /// child 0, so this level's object needs both children.
    /// </summary>
    IEnumerator delayedCutscene_new()
    {
        Cutscene_new.SetActive(true);
        Cutscene_new.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        Cutscene_new.transform.GetChild(0).gameObject.SetActive(false);
        Cutscene_new.SetActive(false);
        loadThirdPersonControls();
        thirdPersonPlayer_Mother.SetActive(true);
        thirdPersonPlayerCam.SetActive(true);
        thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
        playerCar.SetActive(true);
        playerCar.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(0).position;
        playerCar.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(0).rotation; 
    }

    /// <summary>
    /// Level 4 intro. It plays child 0 of cutscene6 and only turns thirdPersonControl on; it skips
    /// the vehicle-control switch and joystick reset that loadThirdPersonControls performs.
    /// </summary>
    IEnumerator delayedCutscene3()
    {
        cutscene6.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        cutscene6.SetActive(false);
        thirdPersonControl.SetActive(true);
        thirdPersonPlayer_Mother.GetComponent<Animator>().runtimeAnimatorController = Animator_Default;
        // will activate some objects from levelobject 
        thirdPersonPlayer_Mother.SetActive(true);
        thirdPersonPlayerCam.SetActive(true);
        thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
    }

    /// <summary>
    /// Two 4 s shots from children 0 and 1, then a fade call and secondary objective 3, the same
    /// text taskHandler shows for taskNum 1 at step 3.
    /// </summary>
    IEnumerator delay_kids_arrival()
    {
        cutscene_kids_arrival.SetActive(true);
        cutscene_kids_arrival.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        cutscene_kids_arrival.transform.GetChild(0).gameObject.SetActive(false);
        cutscene_kids_arrival.transform.GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        cutscene_kids_arrival.transform.GetChild(1).gameObject.SetActive(false);
        cutscene_kids_arrival.SetActive(false);
        StartCoroutine(initFadeToBlack(0.3f));
        openSecondaryObjective(3);
    }

    /// <summary>
    /// Level 10 intro: two 4 s shots, then the mother with the default animator at the spawn point
    /// under third-person controls.
    /// </summary>
    IEnumerator Birthday()
    {
        StartCoroutine(initFadeToBlack(0.5f));
        birthday_cutscene.SetActive(true);
        birthday_cutscene.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        birthday_cutscene.transform.GetChild(0).gameObject.SetActive(false);
        birthday_cutscene.transform.GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(4f);
        birthday_cutscene.transform.GetChild(1).gameObject.SetActive(false);
        birthday_cutscene.SetActive(false);
        StartCoroutine(initFadeToBlack(0.3f));
        loadThirdPersonControls();
        thirdPersonPlayer_Mother.GetComponent<Animator>().runtimeAnimatorController = Animator_Default;
        thirdPersonPlayer_Mother.SetActive(true);
        thirdPersonPlayerCam.SetActive(true);
        thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
        thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;

    }


    /// <summary>
    /// Movement hints after the level 1 intro: a 1.5 s pause, the swipe hint for 5 s, then the move
    /// hint for 5 s. Both are gone 11.5 s after it starts.
    /// </summary>
    IEnumerator Tutotial()
    {
        yield return new WaitForSeconds(1.5f);
        Rotate_Swipe.SetActive(true);
        yield return new WaitForSeconds(5f);
        Rotate_Swipe.SetActive(false);
        Press_Move.SetActive(true);
        yield return new WaitForSeconds(5f);
        Press_Move.SetActive(false);
    }

    /// <summary>
    /// Level scripts call this as each task finishes. taskNum picks a level's list of secondary
    /// objectives, levelTasks picks the step, and then the counter advances. For example, taskNum 9
    /// shows objectives 24, 25, 26 and 27 on its first four calls. taskNum 2 and 6 share one list,
    /// and taskNum 5 neither shows anything nor advances the counter.
    /// </summary>
    public void taskHandler(int taskNum)
    {
        if (taskNum == 1)
        {
            // The first three checks form an else-if chain and the fourth stands alone. The
            // counter matches at most one value, so each call still shows at most one objective.
            if (levelTasks == 0)
            {
                openSecondaryObjective(0);
            }
            else if (levelTasks == 1)
            {
                openSecondaryObjective(1);
            }
            else if (levelTasks == 2)
            {
                openSecondaryObjective(2);
            }
            if (levelTasks == 3)
            {
                openSecondaryObjective(3);
            }
            levelTasks++;
        }

        if (taskNum == 2)
        {

            if (levelTasks == 0)
            {
                openSecondaryObjective(18);     
            }
          
            if (levelTasks == 1)
            {
                openSecondaryObjective(15);
            }

            if (levelTasks == 2)
            {
                openSecondaryObjective(16);
            }

            if (levelTasks == 3)
            {
                openSecondaryObjective(17);
            }

            levelTasks++;
        }

        if (taskNum == 3)
        {

            if (levelTasks == 0)
            {
                openSecondaryObjective(11);
            }

            if (levelTasks == 1)
            {
                openSecondaryObjective(12);
            }

            if (levelTasks == 2)
            {
                openSecondaryObjective(13);
            }
            // The fourth step of taskNum 3 also takes the mother out of the vehicle. She is placed
            // at playerCarEnter, third-person controls and camera come back, the vehicle camera
            // goes off and the level timer stops, and then objective 14 appears.
            if (levelTasks == 3)
            {
                thirdPersonPlayer_Mother.transform.position = playerCarEnter.transform.position;
                thirdPersonPlayer_Mother.transform.rotation = playerCarEnter.transform.rotation;
                thirdPersonPlayer_Mother.SetActive(true);
                loadThirdPersonControls();
                thirdPersonPlayerCam.SetActive(true);
                vehicleCam.SetActive(false);
                gameObject.GetComponent<TimeScript>().enabled = false;
                openSecondaryObjective(14);
            }
            // Only taskNum 3 has a fifth step, which shows objective 32.
            if (levelTasks == 4)
            {
                openSecondaryObjective(32);
            }
            levelTasks++;
        }

        if (taskNum == 4)
        {
            if (levelTasks == 0)
            {
                openSecondaryObjective(4);
            }
            if (levelTasks == 1)
            {
                openSecondaryObjective(5);
            }
            levelTasks++;
        }

        if(taskNum == 5)
        {
            
        }

        if (taskNum == 6)
        {

            if (levelTasks == 0)
            {
                openSecondaryObjective(18);
            }

            if (levelTasks == 1)
            {
                openSecondaryObjective(15);
            }

            if (levelTasks == 2)
            {
                openSecondaryObjective(16);
            }

            if (levelTasks == 3)
            {
                openSecondaryObjective(17);
            }

            levelTasks++;
        }

        if (taskNum == 7 )
        {
            if (levelTasks == 0)
            {
                openSecondaryObjective(20);

            }
            if (levelTasks == 1)
            {
                openSecondaryObjective(21);

            }
            levelTasks++;
        }
        if (taskNum == 8)
        {
            if (levelTasks ==0)
            {
                
                openSecondaryObjective(22);
            }
            if (levelTasks == 1)
            {

                openSecondaryObjective(23);

            }
          
            levelTasks++;
        }

        if (taskNum == 9)
        {
            if (levelTasks == 0)
            {
                openSecondaryObjective(24);
            }
            if(levelTasks == 1)
            {
                openSecondaryObjective(25);
            }
            if (levelTasks == 2)
            {
                openSecondaryObjective(26);
            }
            if(levelTasks == 3)
            {
                openSecondaryObjective(27);
            }
            levelTasks++;
         }

        if (taskNum == 10)
        {
            if (levelTasks == 0)
            {
                openSecondaryObjective(28);
            }
            if (levelTasks == 1)
            {
                openSecondaryObjective(29);
            }
            if (levelTasks == 2)
            {
                openSecondaryObjective(30);
            }
            if (levelTasks == 3)
            {
                openSecondaryObjective(31);
            }
            levelTasks++;
        }
    }

    /// <summary>
    /// Swaps in a hose-holding model at the mother's exact pose, starts the spray sound, shows the
    /// task slider and freezes the joystick. sprayWater_OFF restores the controls.
    /// </summary>
    public void sprayWater_ON()
    {
        sprayingWater = true;
        hoseInHand_Person.transform.position = thirdPersonPlayer_Mother.transform.position;
        hoseInHand_Person.transform.rotation = thirdPersonPlayer_Mother.transform.rotation;
        sprayWater.GetComponent<AudioSource>().Play();
        hoseInHand_Person.SetActive(true);
        taskslider.gameObject.SetActive(true);
        hideAllControls();
    }
    /// <summary>
    /// Same steps as sprayWater_ON, using the vacuum model and sound; it does not set
    /// sprayingWater.
    /// </summary>
    public void Vaccuum_On()
    {
        VaccumMan.transform.position = thirdPersonPlayer_Mother.transform.position;
        VaccumMan.transform.rotation = thirdPersonPlayer_Mother.transform.rotation;
        vaccumbutton.GetComponent<AudioSource>().Play();
        taskslider.gameObject.SetActive(true);
        VaccumMan.SetActive(true);
        hideAllControls();
    }

    /// <summary>
    /// Same steps with the guitar model. Guitar_Off later resets the slider.
    /// </summary>
    public void Guitar_On()
    {
       
        Guitar_Mom.transform.position = thirdPersonPlayer_Mother.transform.position;
        Guitar_Mom.transform.rotation = thirdPersonPlayer_Mother.transform.rotation;
        Guitar_button.GetComponent<AudioSource>().Play();
        taskslider.gameObject.SetActive(true);
        Guitar_Mom.SetActive(true);
        hideAllControls();
    }

    /// <summary>
    /// The sound is stopped in every case, but controls come back only while the hose model is
    /// active, so a second call does not reload them.
    /// </summary>
    public void sprayWater_OFF()
    {
        sprayingWater = false;
        if(sprayWater.GetComponent<AudioSource>().isPlaying) {
            sprayWater.GetComponent<AudioSource>().Stop();
        }

        if (hoseInHand_Person.activeSelf)
        {   
            hoseInHand_Person.SetActive(false);
            loadThirdPersonControls();
            fireSlider.gameObject.SetActive(false);
        }
    }

    public void task_slider()
    {
        taskslider.gameObject.SetActive(true);
    }
    /// <summary>
    /// Same guard as sprayWater_OFF: controls come back only if the vacuum model was showing.
    /// </summary>
    public void Vaccum_Off()
    {
    
        if (vaccumbutton.GetComponent<AudioSource>().isPlaying)
        {
            vaccumbutton.GetComponent<AudioSource>().Stop();
        }

        if (VaccumMan.activeSelf)
        {
            VaccumMan.SetActive(false);
            loadThirdPersonControls();
            fireSlider.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Besides restoring controls it hides taskslider and sets its value to 0.1, so the next
    /// Guitar_On starts the slider from there.
    /// </summary>
    public void Guitar_Off()
    {

        if (Guitar_button.GetComponent<AudioSource>().isPlaying)
        {
            Guitar_button.GetComponent<AudioSource>().Stop();
        }

        if (Guitar_Mom.activeSelf)
        {
            Guitar_Mom.SetActive(false);
            loadThirdPersonControls();
            taskslider.gameObject.SetActive(false);
            taskslider.value = 0.1f;
        }
    }


    /// <summary>
    /// Turns on the last child of the current level; with five children that is child 4. The
    /// trigger therefore has to stay last in sibling order.
    /// </summary>
    public void enableLevelCompleteTrigger()
    {
        totalLevels[selectedLevel_Prefs].transform.GetChild(totalLevels[selectedLevel_Prefs].transform.childCount - 1).gameObject.SetActive(true);
    }

    
    /// <summary>
    /// Enabling the door's Animator starts its animation, and turning its BoxCollider into a
    /// trigger stops it from blocking movement. The button then hides so it cannot be pressed
    /// twice.
    /// </summary>
    public void DoorOpenBtnPressed()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        Door[GameConstants.HouseNo].transform.GetComponent<Animator>().enabled = true;
        Door[GameConstants.HouseNo].transform.GetComponent<BoxCollider>().isTrigger = true;
        DoorOpenBtn.SetActive(false);
    }

    

    /// <summary>
    /// Swaps the visible clothing objects and sets the pants material's main texture to match.
    /// fireFighterClothesHandler does the reverse.
    /// </summary>
    public void civilClothesHandler()
    {
        civilClothes.SetActive(true);
        fireFighterClothes.SetActive(false);
        pantsMaterial.mainTexture = civilClothes_tex;
        
    }

    public void fireFighterClothesHandler()
    {
       
            civilClothes.SetActive(false);
            fireFighterClothes.SetActive(true);
            pantsMaterial.mainTexture = firefighterClothes_tex;
          
       

    }

    /// <summary>
    /// Acts only for exactly 1 or -1. With 1 it shows the fade object, waits 2 s and restarts
    /// itself with -1, which sets the animator's fadeToBlack flag, waits 2 more seconds and hides
    /// the object, 4 s in total. Any other value ends the coroutine without doing anything.
    /// </summary>
    public IEnumerator initFadeToBlack(float animSpeed)
    {
        if (animSpeed == 1f)
        {

            fadeToBlack.SetActive(true);
            yield return new WaitForSeconds(2f);
            StartCoroutine(initFadeToBlack(-1f));

        }
        else if (animSpeed == -1f)
        {
            fadeToBlack.GetComponent<Animator>().SetBool("fadeToBlack", true);
            yield return new WaitForSeconds(2f);
            fadeToBlack.SetActive(false);
        }
    }

    /// <summary>
    /// The joystick is found by position, as child 2 of child 1 of thirdPersonControl. Changing
    /// that hierarchy breaks every method here that sets stopMovement. Only gp_3 is hidden.
    /// </summary>
    public void hideAllControls() {
        thirdPersonControl.transform.GetChild(1).GetChild(2).GetComponent<InvectorJoystick>().stopMovement = true;
        gp_3.SetActive(false);
    }

    public void showAllControls() {
        if(thirdPersonControl)
        {
            // This clears the stopMovement that hideAllControls set, so the joystick moves again.
            thirdPersonControl.transform.GetChild(1).GetChild(2).GetComponent<InvectorJoystick>().stopMovement = false;
         
        }
        gp_3.SetActive(true);
    }

    /// <summary>
    /// Sets stopMovement and hides the third-person set while showing the vehicle set.
    /// loadThirdPersonControls reverses all three, so only one control set is active at a time.
    /// </summary>
    public void loadCarControls()
    {
        thirdPersonControl.transform.GetChild(1).GetChild(2).GetComponent<InvectorJoystick>().stopMovement = true;
        vehicleControls.SetActive(true);
        thirdPersonControl.SetActive(false);
    }

    /// <summary>
    /// Every activity-off routine and most intros use this to return to walking.
    /// </summary>
    public void loadThirdPersonControls()
    { 
        thirdPersonControl.transform.GetChild(1).GetChild(2).GetComponent<InvectorJoystick>().stopMovement = false;
        vehicleControls.SetActive(false);
        thirdPersonControl.SetActive(true);

    }


    /// <summary>
    /// Holds the loading screen for 5 s of scaled time, then opens the objective dialog.
    /// </summary>
    IEnumerator loadScreenDisplay()
    {
        loadingScreenObject.SetActive(true);
        yield return new WaitForSeconds(5f);
        loadingScreenObject.SetActive(false);
        initializeObjective_Text();
    }

    /// <summary>
    /// Reads objectiveText[selectedLevel_Prefs - 1], so saved level 1 uses entry 0. The text field
    /// is child 0 of child 1 of objective_dailoug.
    /// </summary>
    void initializeObjective_Text()
    {
        objective_text(objectiveText[selectedLevel_Prefs - 1], objective_dailoug.transform.GetChild(1).GetChild(0).GetComponent<Text>());
        objective_dailoug.SetActive(true);
        small_dailoug.SetActive(false);
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && level_complete_test)
        {
            level_complete_test = false;
            level_complete_dailoug(1f);
        }
        if (level_fail_test)
        {
            level_fail_test = false;
            level_fail_dailoug();
        }
        if (sprayingWater)
        {
        }
    }

    /// <summary>
    /// Logs the analytics event, then opens the rate-us URL the ad library supplies.
    /// </summary>
    public void rateUSButton()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        CustomAnalytics.logDesignEvent("User_Rated_from_Gameplay");
        Application.OpenURL(ConsoliAds.Instance.RateUsURL());
    }

    public void hide_all_game_play_buttons()
    {
        gp_1.SetActive(false);
        gp_2.SetActive(false);
        gp_3.SetActive(false);
    }

    public void show_all_game_play_buttons()
    {
        gp_1.SetActive(true);
        gp_2.SetActive(true);
        gp_3.SetActive(true);
    }


    /// <summary>
    /// Writes the day header first and then types the objective after it. For level 3 the field
    /// reads "Day 3:" on one line, followed by the objective at one character every 0.08 s.
    /// </summary>
    void objective_text(string temp, Text textfield)
    {
        textfield.text = null;
        textfield.text = "Day " + selectedLevel_Prefs + ":" + "\n";
        StartCoroutine(StartTextAnimation(temp, textfield));
    }

    /// <summary>
    /// Sets the small dialog's text at once, without typing.
    /// </summary>
    public void smallobjective_text(string temp)
    {
        small_dailoug.transform.GetChild(0).GetComponent<Text>().text = temp;
    }
    /// <summary>
    /// Types temp into the secondary-objective dialog without making the dialog visible;
    /// ActiveObject or openSecondaryObjective does that.
    /// </summary>
    public void smallobjective_text_new(string temp)
    {
        StartCoroutine(delayForTextAnimation(temp));
    }
    /// <summary>
    /// Clears the text first, then appends one character every 0.08 s of scaled time.
    /// </summary>
    IEnumerator delayForTextAnimation(string temp)
    {
        secObjective_dailoug.transform.GetChild(0).GetComponent<Text>().text = null;
        for (int i = 0; i < temp.Length; i++)
        {
            secObjective_dailoug.transform.GetChild(0).GetComponent<Text>().text += temp[i];
            yield return new WaitForSeconds(0.08f);
        }
    }
    /// <summary>
    /// Shows the secondary dialog with empty text, ready for smallobjective_text_new.
    /// </summary>
    public void ActiveObject()
    {
        secObjective_dailoug.transform.GetChild(0).GetComponent<Text>().text = null;
        secObjective_dailoug.SetActive(true);
    }

    void objective_textSec(int temp)
    {
        StartCoroutine(delayForTextAnimation(secObjective[temp]));
    }

    /// <summary>
    /// Shows the secondary dialog and types secObjective[temp] into it. temp is an array index, not
    /// a level number.
    /// </summary>
    public void openSecondaryObjective(int temp)
    {
        secObjective_dailoug.SetActive(true);
        objective_textSec(temp);
    }

    /// <summary>
    /// Appends to whatever the field already holds, which is how the day header written by
    /// objective_text stays in front.
    /// </summary>
    IEnumerator StartTextAnimation(string temp, Text textfield)
    {

        for (int i = 0; i < temp.Length; i++)
        {
            textfield.text += temp[i];
            yield return new WaitForSeconds(0.08f);
        }
    }

    /// <summary>
    /// Starts the level timer 5 s after the objective dialog closes by enabling TimeScript on this
    /// object. taskHandler disables it again at taskNum 3, step 4.
    /// </summary>
    IEnumerator Delay_timer()
    {
        yield return new WaitForSeconds(5f);
        timerBg.SetActive(true);
        gameObject.GetComponent<TimeScript>().enabled = true;
    }

    /// <summary>
    /// Starts three timelines at the same moment: the timer 5 s later, the gameplay buttons 2 s
    /// later and the intro for the selected level. Levels 1 to 12 each have a branch, and a saved
    /// level outside that range starts no intro.
    /// </summary>
    public void Ok_dailoug_pressed()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        objective_dailoug.SetActive(false);
        StartCoroutine(Delay_timer());

        //enable all buttons

        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        StartCoroutine(disable_game_play_buttons_on_start(2f));
        if (selectedLevel_Prefs == 1)
        {
            StartCoroutine(delayedCutscene1());
        }
        if(selectedLevel_Prefs == 2)
        {
            StartCoroutine(delayedCutscene8());
        }

            if (selectedLevel_Prefs == 3)
    
        {
            StartCoroutine(delayedCutscene_new());
        }
        if (selectedLevel_Prefs == 4)
        {
            StartCoroutine(delayedCutscene3());
        }
        // Levels 5 and 6 skip the shot and place the mother at once, turning thirdPersonControl on
        // directly as level 4's intro does.
        if (selectedLevel_Prefs == 5)
        {
            thirdPersonControl.SetActive(true);
            thirdPersonPlayer_Mother.GetComponent<Animator>().runtimeAnimatorController = Animator_Default;
            // will activate some objects from levelobject 
            thirdPersonPlayer_Mother.SetActive(true);
            thirdPersonPlayerCam.SetActive(true);
            thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
            thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
        }

        if (selectedLevel_Prefs == 6)
        {
            thirdPersonControl.SetActive(true);
            thirdPersonPlayer_Mother.GetComponent<Animator>().runtimeAnimatorController = Animator_Default;
            // will activate some objects from levelobject 
            thirdPersonPlayer_Mother.SetActive(true);
            thirdPersonPlayerCam.SetActive(true);

            thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
            thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
        }
        if (selectedLevel_Prefs == 7)
        {
            StartCoroutine(delayedCutscene9());
        }
        if (selectedLevel_Prefs == 8)
        {
            StartCoroutine(delayedCutsceneLevel8());
        }
        if (selectedLevel_Prefs == 9)
        {
            StartCoroutine(delayedCutsceneLevel9());
        }
        if (selectedLevel_Prefs == 10)
        {
            StartCoroutine(Birthday());
        }
        // Levels 11 and 12 also place the mother at once, but through loadThirdPersonControls, and
        // they keep her current animator controller.
        if (selectedLevel_Prefs == 11)
        {
            loadThirdPersonControls();
            thirdPersonPlayerCam.SetActive(true);
            thirdPersonPlayer_Mother.SetActive(true);
            thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
            thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
        }
        if (selectedLevel_Prefs == 12)
        {   
            loadThirdPersonControls();
            thirdPersonPlayerCam.SetActive(true);
            thirdPersonPlayer_Mother.SetActive(true);
            thirdPersonPlayer_Mother.transform.position = totalLevels[selectedLevel_Prefs].transform.GetChild(1).position;
            thirdPersonPlayer_Mother.transform.rotation = totalLevels[selectedLevel_Prefs].transform.GetChild(1).rotation;
        }
    }

    public void Ok_dailoug_pressedSec()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        secObjective_dailoug.SetActive(false);
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
    }

    /// <summary>
    /// Shows all three gameplay buttons after disable_time seconds of scaled time;
    /// Ok_dailoug_pressed passes 2 s.
    /// </summary>
    IEnumerator disable_game_play_buttons_on_start(float disable_time)
    {
        yield return new WaitForSeconds(disable_time);
        show_all_game_play_buttons();
    }


    /// <summary>
    /// Buttons and the dialog change at once, while the time freeze waits in
    /// delayedTimeScaler_Pause.
    /// </summary>
    public void pause_game_play()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
            SoundManager_Script._instance.gp_Sound_Stop();
        }
        hide_all_game_play_buttons();
        StartCoroutine(delayedTimeScaler_Pause());
        pause_dailoug.SetActive(true);

    }


    IEnumerator delayedTimeScaler_Pause()
    {
        yield return new WaitForSeconds(0.5f);
        // The 0.5 s wait before freezing lets the pause dialog appear under normal time, and the
        // ad calls run only after the freeze. A resume within the wait cancels the freeze.
        if (!pause_dailoug.activeSelf) yield break;
        // The scale is a tiny positive number rather than zero. Scaled waits such as
        // WaitForSeconds barely advance at this scale, so coroutines of this object that are
        // mid-wait stay stalled until resume restores 1.
        Time.timeScale = 0.0000001f;
        CustomAnalytics.logDesignEvent("Pause_Clicked");
        AdsUtility.showAd(false);
        AdsUtility.showBigBanner(BigBannerPosition.Right);
    }


    /// <summary>
    /// All gameplay buttons come back only when the third-person camera is not active in the
    /// hierarchy, while gp_1 is shown in every case.
    /// </summary>
    public void resume_game_play()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
            SoundManager_Script._instance.gp_Sound_Resume();
        }
        if (!thirdPersonPlayerCam.activeInHierarchy)
        {
            show_all_game_play_buttons();
            gp_1.SetActive(true);
        }
        gp_1.SetActive(true);
        // Restoring a scale of 1 lets the scaled waits stalled by the pause continue.
        Time.timeScale = 1f;
        pause_dailoug.SetActive(false);
        AdsUtility.hideBigBanner();
    }


    /// <summary>
    /// Clears stopMovement and restores the time scale before reloading, since a pause or end
    /// screen may have left them set. The saved level is unchanged, so the same level plays again.
    /// </summary>
    public void restart_game_play()
    {
        thirdPersonControl.transform.GetChild(1).GetChild(2).GetComponent<InvectorJoystick>().stopMovement = false;
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

    }

    /// <summary>
    /// Same reset as restart_game_play, then loads build index 1. The saved level is left
    /// unchanged.
    /// </summary>
    public void home()
    {
        thirdPersonControl.transform.GetChild(1).GetChild(2).GetComponent<InvectorJoystick>().stopMovement = false;
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        Time.timeScale = 1;

        SceneManager.LoadScene(1);

    }

    /// <summary>
    /// Closes the rate panel shown on the first level 10 completion and shows the complete panel in
    /// its place.
    /// </summary>
    public void not_now_rate()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        rate_us_dialoug.SetActive(false);
        level_complete.SetActive(true);
    }

    /// <summary>
    /// Runs only if no outcome has happened yet. It logs the failure with the level number, plays
    /// the fail sound, vibrates, shows the fail panel and deactivates the current level object,
    /// then nearly freezes time 1 s later.
    /// </summary>
    public void level_fail_dailoug()
    {
        if (!level_complete_or_fail_event)
        {
            CustomAnalytics.logDesignEvent("User_Failed_LevelNo" + selectedLevel_Prefs.ToString());
            level_complete_or_fail_event = true;
            if (SoundManager_Script._instance != null)
            {
                SoundManager_Script._instance.gp_Sound_Stop();
                SoundManager_Script._instance.levelFail_Or_CompleteSound(SoundManager_Script._instance.levelFail);
            }
            Handheld.Vibrate();
            level_fail.SetActive(true);
            totalLevels[selectedLevel_Prefs].SetActive(false);
            if (SoundManager_Script._instance != null)
            {
                SoundManager_Script._instance.gameObject.GetComponent<AudioListener>().enabled = false;
            }
            StartCoroutine(delayedTimeScaler_CompleteFail());
        }
    }

    /// <summary>
    /// The delay runs before the latch check, so a fail that arrives during the delay wins and this
    /// completion then does nothing.
    /// </summary>
    public void level_complete_dailoug(float delay)
    {
        StartCoroutine(CompleteLevel(delay));
    }

    IEnumerator CompleteLevel(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (!level_complete_or_fail_event)
        {
            level_complete_or_fail_event = true;
            CustomAnalytics.logDesignEvent("User_Completed_LevelNo" + selectedLevel_Prefs.ToString());

            // Advances the unlock level only when the played level is the highest unlocked one.
            // Saved selected 4 with unlocked 4 gives unlocked 5, while selected 2 with unlocked 5
            // leaves it at 5, so replays do not unlock extra levels.
            if (PlayerPrefs.GetInt("Selected_level", 1) == PlayerPrefs.GetInt("unlockLevel", 1))
            {
                PlayerPrefs.SetInt("unlockLevel", PlayerPrefs.GetInt("unlockLevel", 1) + 1);
                unlockedLevel_Prefs = PlayerPrefs.GetInt("unlockLevel", 1);
            }
            Handheld.Vibrate();
            if (SoundManager_Script._instance != null)
            {
                SoundManager_Script._instance.gp_Sound_Stop();
                SoundManager_Script._instance.levelFail_Or_CompleteSound(SoundManager_Script._instance.levelComplete);
            }

            // On the first completion of level 10 the rate flag is set and the rate panel shown;
            // not_now_rate then shows the complete panel. On every other completion the complete
            // panel is shown and the rate panel hidden.
            if (PlayerPrefs.GetInt("Selected_level", 1) == 10 && PlayerPrefs.GetInt("rateDialoug_show") != 1)
            {
                PlayerPrefs.SetInt("rateDialoug_show", 1);
                rate_us_dialoug.SetActive(true);
            }
            else
            {
                rate_us_dialoug.SetActive(false);
                level_complete.SetActive(true);
            }

            if (SoundManager_Script._instance != null)
            {

                SoundManager_Script._instance.gameObject.GetComponent<AudioListener>().enabled = false;
            }
            totalLevels[selectedLevel_Prefs].SetActive(false);

            StartCoroutine(delayedTimeScaler_CompleteFail());
        }
        StopCoroutine(CompleteLevel(delay));
    }

    /// <summary>
    /// One second of normal time lets the fail or complete panel and sound start before the
    /// near-zero time scale, the interstitial and the banner.
    /// </summary>
    IEnumerator delayedTimeScaler_CompleteFail()
    {
        yield return new WaitForSeconds(1f);
        Time.timeScale = 0.0000001f;
        showAds();
        AdsUtility.showBigBanner(BigBannerPosition.Right);
    }


    /// <summary>
    /// Moves on when a next level object exists. With 13 level children (indices 0 to 12), saved
    /// level 11 becomes 12 and this scene reloads, while saved level 12 returns to build index 1
    /// with the Coming_From_GP flag set.
    /// </summary>
    public void next_button_pressed()
    {
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
        }
        if (SoundManager_Script._instance != null)
        {
            SoundManager_Script._instance.buttonClickSound();
            SoundManager_Script._instance.Stop_levelFail_Or_CompleteSound();
        }

        if ((selectedLevel_Prefs + 1) < totalLevels.Length)
        {
            Debug.Log("Selected Level : " + selectedLevel_Prefs);
            Debug.Log("Total Level : " + totalLevels.Length);
            // The increment reads the saved value, not selectedLevel_Prefs, and the field is then
            // refreshed from it. Both hold the same number because Awake copied it.
            PlayerPrefs.SetInt("Selected_level", PlayerPrefs.GetInt("Selected_level", 1) + 1);
            selectedLevel_Prefs = PlayerPrefs.GetInt("Selected_level", 1);
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);

        }
        else
        {

            PlayerPrefs.SetString("Coming_From_GP", "Yes");
            PlayerPrefs.SetInt("ChartBoastPart", 0);
            SceneManager.LoadScene(1);

        }
    }



    /// <summary>
    /// Forward input is scaled down by 1.112, so 1.0 becomes about 0.899, while reverse input
    /// passes through unchanged. The value is set before the coroutine's single yield, so it takes
    /// effect in the same frame.
    /// </summary>
    public void Accelerate(float val)
    {
        StartCoroutine(AccelerationDown(val));
    }
    IEnumerator AccelerationDown(float val)
    {
        if (val > 0)
        {
            hub.Vertical = val / 1.112f;
        }
        else
        {
            hub.Vertical = val;
        }

        yield return null;
    }



    /// <summary>
    /// Sets the hub's rear brake and keeps the same state in brakePressed.
    /// </summary>
    public void Brake(bool val)
    {
        hub.rearBrakeOn = val;
        brakePressed = val;
    }

    public void Steer(float val)
    {
        hub.Horizontal = val;
    }


    bool racePressed, brakePressed;

    /// <summary>
    /// Stunt totals for the scene, raised only for stunts that end without a crash.
    /// </summary>
    [HideInInspector]
    public int Flip360Count, Flip180Count, BunnyHopCount;

    public void DoAFlip360()
    {
        StartCoroutine(CheckFlip360Finish());
    }

    public void DoAFlip180()
    {
        StartCoroutine(CheckFlip180Finish());
    }


    /// <summary>
    /// Hides the BunnyHop button while the hop is checked, so no second hop can start from it until
    /// CheckBunnyHopFinish shows it again.
    /// </summary>
    public void DoABunnyHop()
    {
        stunts.BunnyHop.SetActive(false);
        StartCoroutine(CheckBunnyHopFinish());
    }

    /// <summary>
    /// Waits 0.1 s, then polls hub.inStunt every frame until it clears, then waits 0.5 s more
    /// before reading hub.crashed. If inStunt is still false after the first wait, the loop ends at
    /// once. The button returns whether or not the hop counted.
    /// </summary>
    IEnumerator CheckBunnyHopFinish()
    {
        yield return new WaitForSeconds(0.1f);
        while (hub.inStunt)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        if (!hub.crashed)
        {
            BunnyHopCount++;
        }
        stunts.BunnyHop.SetActive(true);
    }

    /// <summary>
    /// Same timing as CheckBunnyHopFinish but adds to Flip360Count, and it hides no button.
    /// </summary>
    IEnumerator CheckFlip360Finish()
    {
        yield return new WaitForSeconds(0.1f);
        while (hub.inStunt)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        if (!hub.crashed)
        {
            Flip360Count++;
        }
    }

    /// <summary>
    /// Same check as CheckFlip360Finish, adding to Flip180Count.
    /// </summary>
    IEnumerator CheckFlip180Finish()
    {
        yield return new WaitForSeconds(0.1f);
        while (hub.inStunt)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        if (!hub.crashed)
        {
            Flip180Count++;
        }
    }

    /// <summary>
    /// Serializable so the stunt button objects can be assigned in the Inspector through the stunts
    /// field.
    /// </summary>
    [System.Serializable]
    public class Stunts
    {
        public GameObject Flip360;
        public GameObject Flip180;
        public GameObject BunnyHop;
    }
    [SerializeField]
    public Stunts stunts;


    /// <summary>
    /// Shows an interstitial; it runs from the end-of-level freeze, after the panels are up.
    /// </summary>
    private void showAds()
    {
        Debug.Log("Interstitial Call Sent Now Show Ad = Gameplay(Fail/Complete) Interstitial");
        AdsUtility.showAd(false);
    }
}
