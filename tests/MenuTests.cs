/*
 * Exercises the main menu scene loaded through Menu(). It checks stored settings and purchase
 * state applied at start, level locks driven by unlockLevel, delayed level loading, dialogs,
 * quality presets, volume persistence, external links, rewarded unlocks and purchases. Results are
 * read from object activity, sprites, PlayerPrefs and the active scene index. Ads, analytics, URL
 * opens and purchase outcomes are seen as lines printed to the console.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuStartAppliesStoreSettingsAndShowsTheArmedInterstitialOnce()
    {
        // Stored volumes and the privacy choice are written before loading, so the menu reads them
        // at start. ChartBoastPart 1 selects the second privacy link and image.
        PlayerPrefs.SetFloat("savedVolume", 0.4f);
        PlayerPrefs.SetFloat("savedMusicVolume", 0.3f);
        PlayerPrefs.SetInt("ChartBoastPart", 1);
        var menu = Menu();
        var sound = SoundManager_Script._instance;

        Assert.Equal(menu.privacyLinks[1], menu.currentPrivacyLink);
        Assert.Same(menu.privacyImages[1], menu.privacyButton.GetComponent<Image>().sprite);
        Assert.True(menu.aboutUsDialoug_InteractiveButtons[0].activeSelf);
        Assert.True(menu.RemoveAdsButton.activeSelf);
        Assert.Same(sound.mmSound, sound.musicSource.clip);
        Assert.True(sound.musicSource.isPlaying);
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal(0.3f, sound.musicSource.volume);
        Assert.True(menu.loadingScreenObject.activeSelf);
        // After nine seconds of loading, the menu button shows, and exactly one interstitial and
        // one start analytics event have been printed.
        Host.Run(9);
        Assert.False(menu.loadingScreenObject.activeSelf);
        Assert.True(menu.Menu_btn.activeSelf);
        Assert.Equal(1, Printed("Ad: interstitial"));
        Assert.Equal(1, Printed("Analytics: MainMenu_Scene_Start"));
    }

    [Fact]
    public void PlayOpensTheUnlockedLevelsAndHidesUnlockButtonsOnceAllAreOpen()
    {
        // With unlockLevel 3, levels up to 3 are open and playable, level 4 is locked, and
        // unlock-all is offered.
        PlayerPrefs.SetInt("unlockLevel", 3);
        var menu = Menu();
        menu.playButton();
        Assert.True(menu.level_selection.activeSelf);
        Assert.False(menu.main_menu_screen.activeSelf);
        Assert.False(Locked(3));
        Assert.True(Find("Level3").GetComponent<Button>().interactable);
        Assert.True(Locked(4));
        Assert.True(menu.unlockAllButton.activeSelf);

        // Past the last level, as after completing level 12: every level opens.
        PlayerPrefs.SetInt("unlockLevel", 13);
        menu = Menu();
        menu.playButton();
        Assert.False(Locked(12));
        // Once every level is open, both the unlock-all and the rewarded-ad buttons are hidden.
        Assert.False(menu.unlockAllButton.activeSelf);
        Assert.False(menu.rewardedAdsButton.activeSelf);
    }

    [Fact]
    public void PlayLevelLoadsAnOpenLevelAfterNineSecondsWithAnAdOnOddPresses()
    {
        // levelAd is static, so it is reset here so that earlier tests cannot shift which press
        // shows the ad.
        Menus_Script_Handler.levelAd = 0;
        var menu = Menu();
        menu.playButton();
        // A press on locked level 2 prints the interstitial but leaves Selected_level at 0. The
        // next press, on level 1, prints no ad, sets the level, and loads scene 2 only after nine
        // seconds.
        menu.PlayLevel(2);
        Assert.Equal(1, Printed("Ad: interstitial"));
        Assert.Equal(0, PlayerPrefs.GetInt("Selected_level"));

        menu.PlayLevel(1);
        Assert.Equal(1, Printed("Ad: interstitial"));
        Assert.Equal(1, PlayerPrefs.GetInt("Selected_level"));
        Assert.True(menu.loadingScreenObject.activeSelf);
        Host.Run(8.9f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Host.Run(0.2f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void BackAndEscapeLeaveLevelSelectionThenAskForTheExitAd()
    {
        var menu = Menu();
        menu.playButton();
        // The first Escape leaves level selection without an ad. A second Escape, from the main
        // screen, asks for the exit interstitial.
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(menu.main_menu_screen.activeSelf);
        Assert.False(menu.level_selection.activeSelf);
        Assert.Equal(0, Printed("Ad: exit interstitial"));
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(1, Printed("Ad: exit interstitial"));
    }

    [Fact]
    public void AboutUsAndSettingsDialogsOpenAndClose()
    {
        var menu = Menu();
        menu.aboutUsDialoug(true);
        menu.settingsDialoug(true);
        Assert.True(menu.aboutUs_Dialoug.activeSelf && menu.settings_Dialoug.activeSelf);
        menu.aboutUsDialoug(false);
        menu.settingsDialoug(false);
        Assert.False(menu.aboutUs_Dialoug.activeSelf || menu.settings_Dialoug.activeSelf);
    }

    [Fact]
    public void QualityButtonsSetQualityAndSpritesAndOtherValuesChangeNothing()
    {
        var menu = Menu();
        // Value 1 gives Fast with no antialiasing and the low sprite on. Value 3 gives Fantastic
        // with 2x antialiasing and vsync off. Value 7 leaves quality at Fantastic and the high
        // sprite on, but sets the low sprite off.
        menu.changeQuality_Settings(1);
        Assert.Equal((int)QualityLevel.Fast, QualitySettings.GetQualityLevel());
        Assert.Equal(0, QualitySettings.antiAliasing);
        Assert.Same(menu.lowButton_ON, menu.lowButton.sprite);
        Assert.Same(menu.highButton_OFF, menu.highButton.sprite);

        menu.changeQuality_Settings(3);
        Assert.Equal((int)QualityLevel.Fantastic, QualitySettings.GetQualityLevel());
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Same(menu.highButton_ON, menu.highButton.sprite);

        menu.changeQuality_Settings(7);
        Assert.Equal((int)QualityLevel.Fantastic, QualitySettings.GetQualityLevel());
        Assert.Same(menu.lowButton_OFF, menu.lowButton.sprite);
        Assert.Same(menu.highButton_ON, menu.highButton.sprite);
    }

    [Fact]
    public void VolumeAndMusicSlidersApplySaveAndComeBackAtTheNextMenuStart()
    {
        var menu = Menu();
        var sound = SoundManager_Script._instance;
        // The setters apply at once and save, and the menu's volume slider follows the new value.
        sound.set_AudioListinerVolume(0.4f);
        sound.set_AudioListinerMusic(0.2f);
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal(0.2f, sound.musicSource.volume);
        Assert.Equal(0.4f, menu.volumeSilder_ref.value);

        // Volume is forced back to 1, so the reloaded menu must restore 0.4 from the saved value.
        AudioListener.volume = 1;
        menu = Menu();
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal(0.4f, menu.volumeSilder_ref.value);
        Assert.Equal(0.2f, menu.musicSilder_ref.value);
    }

    [Fact]
    public void LinksOpenTheirUrls()
    {
        var menu = Menu();
        // Each link button prints exactly one "Open URL" line with its own address.
        menu.rateUSButton();
        menu.moreAppsButton();
        menu.privacyButton_Click();
        menu.visitFacebook();
        menu.visitYoutube();
        menu.visitTwitter();
        menu.visitGooglePlus();
        foreach (var url in new[] { ConsoliAds.Instance.RateUsURL(), ConsoliAds.Instance.MoreFunURL(), menu.currentPrivacyLink,
                                    menu.fb_Link, menu.youTube_Link, menu.twitterLink, menu.gPlus_Link })
            Assert.Equal(1, Printed("Open URL: " + url));
    }

    [Fact]
    public void RewardedVideoUnlocksOneMoreLevel()
    {
        var menu = Menu();
        menu.playButton();
        // The rewarded ad raises unlockLevel to 2 and refreshes the locks, which opens level 2
        // only.
        menu.showRewardedAd();
        Assert.Equal(2, PlayerPrefs.GetInt("unlockLevel"));
        Assert.False(Locked(2));
        Assert.True(Locked(3));
    }

    [Fact]
    public void PurchasesAreRefusedWhileUnpaidAndGrantedOnceBought()
    {
        var menu = Menu();
        menu.playButton();
        // With nothing bought, each purchase button prints a cancel or failure line, RemoveAds
        // stays 0 and level 2 stays locked. Restore changes nothing either.
        menu.RemoveAdsButtonPressed();
        menu.unlockAllButtonPressed();
        menu.unlockeverythingButtonPressed();
        menu.RestoreButtonClick();
        Assert.Equal(1, Printed("######################## Remove Ads InApp Canceled ###########################"));
        Assert.Equal(1, Printed("######################## Unlock All(Levels) InApp Canceled ###########################"));
        Assert.Equal(1, Printed("######################## unlockeverythingfailed ###########################"));
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));
        Assert.True(Locked(2));

        // Once a product is marked bought, the same button succeeds. Unlock-all opens level 12 and
        // hides its own button, but remove ads is still offered.
        PELDERIXInAppPurchases.bought.Add("unlock_all_levels");
        menu.unlockAllButtonPressed();
        Assert.False(Locked(12));
        Assert.False(menu.unlockAllButton.activeSelf);
        Assert.True(menu.RemoveAdsButton.activeSelf);

        PELDERIXInAppPurchases.bought.Add("remove_ads");
        // Restore picks up the bought remove-ads product and hides its button.
        menu.RestoreButtonClick();
        Assert.False(menu.RemoveAdsButton.activeSelf);
        PELDERIXInAppPurchases.bought.Add("unlock_everything");
        menu.unlockeverythingButtonPressed();
        Assert.False(menu.unlockeverythingButton.activeSelf);

        // Output is cleared so that only this load counts. A new menu keeps remove ads hidden and
        // prints no banner, showing that the purchase persisted.
        output.GetStringBuilder().Clear();
        Assert.False(Menu().RemoveAdsButton.activeSelf);
        Assert.Equal(0, Printed("Ad: banner"));
    }
}
