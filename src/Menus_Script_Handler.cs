using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menus_Script_Handler : MonoBehaviour, RewardedVideoListenrer, IGSSInAppPurchases
{

    [Header("######### Main Menu Screen Stuff #########")]
    
    public GameObject PlayButton;                            // Reference of Play Button
    public GameObject loadingScreenObject;                        // Reference of GameObject of loading screen
    public GameObject main_menu_screen;                           // Reference of GameObject of Main Menu
    public GameObject level_selection;                            // Reference of GameObject of Level Selection
    public GameObject unlockAllButton;                            // Reference of unlockAll Button
    public GameObject RemoveAdsButton;                            // Reference of RemoveAds Button
    public GameObject restore;                                    // Reference of Restore Button
    public GameObject rewardedAdsButton;                          // Reference of Rewarded Button
    public GameObject privacyButton;                              // Reference of Privay Button
    public GameObject inAppSheet;                                 // Reference of InApp Sheet

    [Header("######### About Us Screen Stuff #########")]

    public GameObject aboutUs_Dialoug;                            // Reference of GameObject of AboutUs Dialoug
    public GameObject aboutUsButton;                              // Reference of GameObject of AboutUs Button
    public string aboutUs_text;                                   // First Time Pop UP Game Description (Used in AboutUs_Dialoug
    public Text aboutUs_Text_UI;                                  // Reference of AboutUs_Dialoug's text component 
    public GameObject[] aboutUsDialoug_InteractiveButtons;        // It just acts as parent of about us's social media buttons

    [Header("######### Settings Screen Stuff #########")]

    public GameObject settings_Dialoug;                           // Reference of GameObject of Settings_Dialoug
    public Image lowButton;                                       // Referece of Low Grphics Setting's Image Component
    public Image mediumButton;                                    // Referece of Medium Grphics Setting's Image Component
    public Image highButton;                                      // Referece of High Grphics Setting's Image Component

    public Sprite lowButton_ON, mediumButton_ON, highButton_ON;   // Reference of graphics Settings References of when settings are active
    public Sprite lowButton_OFF, mediumButton_OFF, highButton_OFF;// Reference of graphics Settings References of when settings are disactive

    public string fb_Link, youTube_Link, gPlus_Link, twitterLink; // Saved Links of game's social media handles

    [Header("######### Level Selection Screen Stuff #########")]

    [Header("-- No need to assign automatically assigned from Levels Parent --")]

    [SerializeField]
    private GameObject[] level;                                   // Holds all level no. gameObjects
    public GameObject levelParent;                                // Holds all level no;
    public int playerPrefUnlockValue;

    [Header("######### Other Important Variables Stuff #########")]

    public bool inLevelSelection;                                 // Is main menu in anisection of level selection
    public bool vitalStore;                                       // Is game built for the first store
    public bool pelderixStore;                                         // Is game built for the second store
    public bool titanStore;                                       // Is game built for the third store
    public bool whiplashStore;                                    // Is game built for the fourth store
    public bool bravarenStore;                                         // Is game built for the fifth store

    public Slider volumeSilder_ref;                               // References of Volume ON/ OFF Slider in settings
    public Slider musicSilder_ref;                                // References of Music ON/ OFF Slider in settings

    public bool showSocialMediaButtons;                           // Check to show Social Media Icons in Main Menu (Mainly for Harcoding purpose for our publishers' apps)

    public string currentPrivacyLink;                             // Current link for current published store (Privacy button)
    public string[] privacyLinks;                                 // List of privacy policies for respective stores (Privacy button)
    public Sprite[] privacyImages;                                // Reference of Privay Button images
    public GameObject Menu_btn;
    [Header("######### CLEAR ALL DATA (EDITOR ONLY) #########")]
    public bool clearData;
    public GameObject ConsoliAdsobject;
    public static int levelAd = 0;
    public GameObject unlockeverythingButton;
    public static Menus_Script_Handler msh = null;                                //static reference to access these variables

    void Awake()
    {
        // The time scale is reset in case a previous scene left the game paused or slowed down.
        Time.timeScale = 1;

        // Only the first enabled store flag applies, in this order; with none set, the privacy
        // link and sprite keep their Inspector values and showSocialMediaButtons keeps whatever
        // the Inspector holds. Each index needs a matching entry in both privacyLinks and
        // privacyImages.
        if (vitalStore) {
            currentPrivacyLink = privacyLinks[0];
            privacyButton.GetComponent<Image>().sprite = privacyImages[0];
            showSocialMediaButtons = false;
        }
        else
        if (pelderixStore)
        {
            currentPrivacyLink = privacyLinks[1];
            privacyButton.GetComponent<Image>().sprite = privacyImages[1];
            showSocialMediaButtons = true;
        }
        else
        if (titanStore)
        {
            currentPrivacyLink = privacyLinks[2];
            privacyButton.GetComponent<Image>().sprite = privacyImages[2];
            showSocialMediaButtons = true;
        }
        else
        if (whiplashStore)
        {
            currentPrivacyLink = privacyLinks[3];
            privacyButton.GetComponent<Image>().sprite = privacyImages[3];
            showSocialMediaButtons = true;
        }
        else
        if (bravarenStore)
        {
            currentPrivacyLink = privacyLinks[4];
            privacyButton.GetComponent<Image>().sprite = privacyImages[4];
            showSocialMediaButtons = true;
        }


        // privacyButton is dereferenced above before this null check, so the check only guards
        // SetNativeSize when no store flag matched.
        if (privacyButton.GetComponent<Image>() != null)
        {
            privacyButton.GetComponent<Image>().SetNativeSize();
        }

        if (!showSocialMediaButtons)
        {
            for (int i = 0; i < aboutUsDialoug_InteractiveButtons.Length; i++)
            {
                aboutUsDialoug_InteractiveButtons[i].SetActive(false);
            }
        }

        // The button shows for any stored value other than 1, and for a missing key.
        if (PlayerPrefs.GetInt("RemoveAds", 0) == 1)
        {
            RemoveAdsButton.SetActive(false);
        }
        else
        {
            RemoveAdsButton.SetActive(true);
        }
        

        // The level array is rebuilt from the children of levelParent on every Awake, in hierarchy
        // order, so the order of the children is the order of the levels; each child needs a
        // Button plus a lock overlay as child 0.
        level = new GameObject[levelParent.transform.childCount];

        for (int i = 0; i < levelParent.transform.childCount; i++)
        {
            level[i] = levelParent.transform.GetChild(i).gameObject;
        }
    }

    public void privacyButton_Click()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        Application.OpenURL(currentPrivacyLink);
    }

    private void Start()
    {
        // This depends on SoundManager_Script._instance already existing when Start runs; unlike
        // the click handlers, it has no null check.
        SoundManager_Script._instance.playMusic_Sound(SoundManager_Script._instance.mmSound);
        StartCoroutine(loadScreenDisplay());
        // A "Coming_From_GP" value of "Yes" skips straight to level selection once, then the key
        // is cleared and "ChartBoastPart" is armed so the showMainMenuAds call below shows an
        // interstitial.
        if (PlayerPrefs.GetString("Coming_From_GP").Equals("Yes"))
        {
            playButton();
            PlayerPrefs.DeleteKey("Coming_From_GP");
            PlayerPrefs.SetInt("ChartBoastPart", 1);
        }
        showMainMenuAds();

        SoundManager_Script._instance.playMusic_Sound(SoundManager_Script._instance.mmSound);
        SoundManager_Script._instance.volumeSilder = volumeSilder_ref;
        SoundManager_Script._instance.musicSilder = musicSilder_ref;
        SoundManager_Script._instance.set_AudioListinerVolume(PlayerPrefs.GetFloat("savedVolume", 1f));
        SoundManager_Script._instance.set_AudioListinerMusic(PlayerPrefs.GetFloat("savedMusicVolume", 1f));

        CustomAnalytics.logDesignEvent("MainMenu_Scene_Start");
    }
    public void showRewardedAd()
    {
        AdsUtility.showRewardedVideo(this);
        CustomAnalytics.logDesignEvent("Rewarded_Ad_Click");
    }

    public void RewardedVideoComplete()
    {
        // Adds one level per completed video, starting from the default of 1 when the key is
        // absent, so the first video stores 2.
        PlayerPrefs.SetInt("unlockLevel", PlayerPrefs.GetInt("unlockLevel", 1) + 1);
         CustomAnalytics.logDesignEvent("User_Unlocked_LevelNo" + PlayerPrefs.GetInt("unlockLevel", 1) + "from_Rewarded_Ad");
        // With GetInt's default of 0, a missing key never hides the buttons; they hide once the
        // unlock count reaches the number of level children.
        if (PlayerPrefs.GetInt("unlockLevel") >= level.Length)
        {
            unlockAllButton.SetActive(false);
            rewardedAdsButton.SetActive(false);
        }
        levelCheck();
    }

    void showMainMenuAds()
    {
        CustomAnalytics.logDesignEvent("Showing_mainmenu_ads");

        // "ChartBoastPart" is a one-shot flag: it is reset to 0 right after the ad request, so
        // each arming shows at most one interstitial.
        if (PlayerPrefs.GetInt("ChartBoastPart") == 1)
        {
            AdsUtility.showAd(false);
             PlayerPrefs.SetInt("ChartBoastPart", 0);
        }

        // The same key check as in Start; whichever runs first consumes "Coming_From_GP", so the
        // flag is armed only once.
        if (PlayerPrefs.GetString("Coming_From_GP").Equals("Yes"))
        {
            PlayerPrefs.DeleteKey("Coming_From_GP");
            PlayerPrefs.SetInt("ChartBoastPart", 1);
        }
    }

    IEnumerator loadScreenDisplay()
    {
        Debug.Log("Banner Call Sent Now Show Ad = Banner");
        AdsUtility.showBanner();
        loadingScreenObject.SetActive(true);
        // The loading screen always stays up for 9 seconds on entering the menu, with the banner
        // requested first; showMainMenuAds then runs a second time, which picks up a flag armed
        // during Start.
        yield return new WaitForSeconds(9f);
        loadingScreenObject.SetActive(false);
        showMainMenuAds();
        Menu_btn.SetActive(true);
    }

    void Update()
    {

        // Escape on the main menu requests the exit interstitial; in level selection it returns to
        // the menu instead.
        if (!inLevelSelection)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log("Interstitial Call Sent Now Show Ad = AppExit Interstitial");
                AdsUtility.showExitAd();
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                backButton();
            }
        }
    }

    #region MainMenu Buttons

    ///////////////////////// About US Button

    public void aboutUsDialoug(bool temp)
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        if (temp)
        {
            aboutUs_Dialoug.SetActive(true);
        }
        else if (!temp)
        {
            aboutUs_Dialoug.SetActive(false);
        }
    }

    ///////////////////////// Settings Button

    public void settingsDialoug(bool temp)
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        if (temp)
        {
            settings_Dialoug.SetActive(true);
        }
        else if (!temp)
        {
            settings_Dialoug.SetActive(false);
        }
    }

    ///////////////////////// RateUS Button

    public void rateUSButton()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        CustomAnalytics.logDesignEvent("User_Rated_from_Main_Menu_Button");
        Application.OpenURL(ConsoliAds.Instance.RateUsURL());
    }

    ///////////////////////// More Apps Button

    public void moreAppsButton()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        CustomAnalytics.logDesignEvent("UserClicked_moreapps_btn");
        Application.OpenURL(ConsoliAds.Instance.MoreFunURL());
    }

    ////////////////////////// Social Media Links

    public void visitFacebook()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        Application.OpenURL(fb_Link);
    }

    public void visitYoutube()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        Application.OpenURL(youTube_Link);
    }

    public void visitTwitter()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        Application.OpenURL(twitterLink);
    }

    public void visitGooglePlus()
    {
        Application.OpenURL(gPlus_Link);
    }

    ///////////////////////// Play Button Stuff

    public void playButton()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        main_menu_screen.SetActive(false);
        level_selection.SetActive(true);
        inLevelSelection = true;

        level_selection_initaliztion();
    }

    #endregion

    ////////////////////////////// Show Quality Settings

    public void changeQuality_Settings(int temp)
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        // Values other than 1, 2 or 3 change nothing, neither the quality nor the button sprites;
        // the quality level is applied with expensive changes deferred (false).
        switch (temp)
        {
            case 1:
                QualitySettings.SetQualityLevel((int)QualityLevel.Fast, false);
                QualitySettings.vSyncCount = 0;
                QualitySettings.antiAliasing = 0;

                lowButton.sprite = lowButton_ON;
                mediumButton.sprite = mediumButton_OFF;
                highButton.sprite = highButton_OFF;

                break;
            case 2:
                QualitySettings.SetQualityLevel((int)QualityLevel.Good, false);
                QualitySettings.vSyncCount = 0;
                QualitySettings.antiAliasing = 0;

                lowButton.sprite = lowButton_OFF;
                mediumButton.sprite = mediumButton_ON;
                highButton.sprite = highButton_OFF;

                break;
            case 3:
                QualitySettings.SetQualityLevel((int)QualityLevel.Fantastic, false);
                QualitySettings.vSyncCount = 0;
                // The High setting alone sets antiAliasing to 2; the other presets set it to 0,
                // and all three turn vSync off.
                QualitySettings.antiAliasing = 2;

                lowButton.sprite = lowButton_OFF;
                mediumButton.sprite = mediumButton_OFF;
                highButton.sprite = highButton_ON;

                break;
        }
    }
    public void RestoreButtonClick()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        // The restore result comes back through the same PurchaseSuccessful/PurchaseFailed
        // callbacks on this object.
        PELDERIXInAppPurchases.restorePurchases(this);
    }
    ////////////////////////////// Level Selection Initiliazation

    public void level_selection_initaliztion()
    {

        Time.timeScale = 1;
        // Uses the 0 default, unlike levelCheck, so the unlock buttons stay visible until the key
        // has been written.
        if (PlayerPrefs.GetInt("unlockLevel") >= level.Length)
        {
            unlockAllButton.SetActive(false);
            rewardedAdsButton.SetActive(false);
        }

        CustomAnalytics.logDesignEvent("Showing Level Selection Screen");

        levelCheck();
    }

    //////////////////////////// Level Selection Check Function
    public void levelCheck()
    {
        // The default of 1 keeps the first level always open on a fresh install.
        playerPrefUnlockValue = PlayerPrefs.GetInt("unlockLevel", 1);

        for (int i = 0; i < playerPrefUnlockValue && i < level.Length; i++)
        {
            // Index i maps to level number i+1, so unlock value N opens levels 1..N; a stored
            // value above level.Length opens every level.
            level[i].transform.GetChild(0).gameObject.SetActive(false);
            level[i].transform.GetComponent<Button>().interactable = true;
        }
    }

    //////////////////////////// Play Particular Level Function

    public void PlayLevel(int levelNumber)
    {
        // The counter is static, so it survives scene reloads for the whole session; an
        // interstitial is requested on the 1st, 3rd, 5th… press, and the count rises even when the
        // level is locked and nothing loads.
        levelAd = levelAd + 1;
        if (levelAd % 2 == 1)
        {
            AdsUtility.showAd(false);
        }
        // A level counts as locked while its first child (the lock overlay) is active; levelNumber
        // is 1-based, so 1 reads level[0], and 0 or anything above level.Length throws.
        if (!(level[levelNumber - 1].transform.GetChild(0).gameObject.activeSelf))
        {
            if (SoundManager_Script._instance != null)
                SoundManager_Script._instance.buttonClickSound();

            loadingScreenObject.SetActive(true);
            PlayerPrefs.SetInt("Selected_level", levelNumber);
            StartCoroutine(LoadingAsyncScene(2));
        }

        CustomAnalytics.logDesignEvent("LevelStared" + levelNumber);
    }

    //////////////////////////// IE for Level Scene Loading

    IEnumerator LoadingAsyncScene(int sceneNo)
    {
        // Activation is held back so the loading screen stays for a fixed 9 seconds even if the
        // scene finishes sooner; scene build index 2 is loaded for every level, and the chosen
        // level travels through the "Selected_level" pref.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneNo);
        asyncLoad.allowSceneActivation = false;
        yield return new WaitForSeconds(9f);
        asyncLoad.allowSceneActivation = true;
    }

    //////////////////////////// Back Button for Level Selection -> Main Menu

    public void backButton()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();

        main_menu_screen.SetActive(true);
        level_selection.SetActive(false);
        inLevelSelection = false;
        showMainMenuAds();
    }

    ///////////////////////// Unlock All Button

    public void unlockAllButtonPressed()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        
        // SKU order is fixed by index: 0 removes ads, 1 unlocks all levels, 2 unlocks everything
        // (ads plus levels); the success and failure handlers below rely on the same indices.
        handlerIAPItem(PELDERIXInAppPurchases.instance.SKUS[1].ID);
    }
    public void unlockeverythingButtonPressed()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        handlerIAPItem(PELDERIXInAppPurchases.instance.SKUS[2].ID);

    }

    ///////////////////////// Remove Ad Button

    public void RemoveAdsButtonPressed()
    {
        if (SoundManager_Script._instance != null)
            SoundManager_Script._instance.buttonClickSound();
        handlerIAPItem(PELDERIXInAppPurchases.instance.SKUS[0].ID);
    }

    public void handlerIAPItem(string id)
    {
        PELDERIXInAppPurchases.PurchaseItem(id,this);
    }
    
    public void PurchaseFailed(string Id)
    {
        // Reports the failure through a log entry only; no button or pref state changes.
        if(PELDERIXInAppPurchases.instance.SKUS[0].ID.Equals(Id))
        {
            Debug.Log("######################## Remove Ads InApp Canceled ###########################");
        }
        if(PELDERIXInAppPurchases.instance.SKUS[1].ID.Equals(Id))
        {
            Debug.Log("######################## Unlock All(Levels) InApp Canceled ###########################");
        }
        if(PELDERIXInAppPurchases.instance.SKUS[2].ID.Equals(Id))
        {
            Debug.Log("######################## unlockeverythingfailed ###########################");
        }
    }

    public void PurchaseSuccessful(string Id)
    {
        if (Id.Equals(PELDERIXInAppPurchases.instance.SKUS[0].ID))
        {
            CustomAnalytics.logDesignEvent("InApp_Removeads_Purchased");
            AdsUtility.removeAds();
            RemoveAdsButton.SetActive(false);
        }
        if(Id.Equals(PELDERIXInAppPurchases.instance.SKUS[1].ID))
        {
            CustomAnalytics.logDesignEvent("Unlock_All_Levels_In_Apps_Purchased_Successfully");
            // Sets the unlock count to the level total so levelCheck opens every level and the
            // unlock buttons are hidden.
            PlayerPrefs.SetInt("unlockLevel", level.Length);
            level_selection_initaliztion();
        }
        // The checks are independent ifs, so an ID that matched more than one index would apply
        // every matching grant.
        if(Id.Equals(PELDERIXInAppPurchases.instance.SKUS[2].ID))
        {
            CustomAnalytics.logDesignEvent("InApp_UnlockEverything_Purchased");
            AdsUtility.removeAds();
            PlayerPrefs.SetInt("unlockLevel", level.Length);
            level_selection_initaliztion();
            unlockeverythingButton.SetActive(false);
            RemoveAdsButton.SetActive(false);
        }
    }
}
