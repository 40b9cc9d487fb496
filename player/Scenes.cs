/*
 * Builds in code what the scene files would hold. Boot makes three objects that survive scene
 * loads, registers a builder for build index 1 (menu) and 2 (gameplay) with Host, and loads scene
 * 1. Each builder creates its handler script on an inactive object through Script, which fills
 * every null public reference with a blank object or a named asset. It then shapes the child trees
 * that the scripts reach by index through Path, and activates the handler object last, so Awake
 * runs with every reference already set.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part that Unity's scene files would do: the objects that live across scenes, and the
// objects of scene 1 (menu) and scene 2 (gameplay) with their Inspector values, blank where art would be.
public static class Scenes
{
    public static void Boot()
    {
        // A kept object is active and has no parent, so the sound script's Awake runs inside
        // AddComponent, before the sources and clips below are assigned.
        var sound = Kept("SoundManager").AddComponent<SoundManager_Script>();
        sound.gameObject.AddComponent<AudioListener>();
        sound.musicSource = sound.gameObject.AddComponent<AudioSource>();
        sound.soundSource = sound.gameObject.AddComponent<AudioSource>();
        sound.gpSound = Asset<AudioClip>("gpSound");
        sound.mmSound = Asset<AudioClip>("mmSound");
        sound.levelFail = Asset<AudioClip>("levelFail");
        sound.levelComplete = Asset<AudioClip>("levelComplete");
        sound.buttonClick = Asset<AudioClip>("buttonClick");

        var ads = Kept("ConsoliAds").AddComponent<ConsoliAds>();
        ads.rateUsLink = "https://store.example/apps/family-life";
        ads.moreFunLink = "https://store.example/developer/more-apps";

        // AddComponent wakes the purchases component at once, so its static instance is set before
        // any scene script runs.
        var purchases = Kept("InAppPurchases").AddComponent<PELDERIXInAppPurchases>();
        // restorePurchases walks this array, so only these three ids can ever be restored.
        purchases.SKUS = new[] { "remove_ads", "unlock_all_levels", "unlock_everything" }
            .Select(id => new PELDERIXInAppPurchases.SKU { ID = id }).ToArray();

        // Both builders must be registered before Load, because Host looks the builder up by build
        // index when the pending load happens.
        Host.RegisterScene(1, Menu);
        Host.RegisterScene(2, Gameplay);
        Load(1);
    }

    // Asks for the scene as a script does, and runs frames until its scripts have started.
    public static void Load(int buildIndex)
    {
        // LoadScene only records the request. The first Frame runs its Start and Update pass and
        // then builds the scene at its end. The new scene's scripts get Start only in the second
        // Frame.
        SceneManager.LoadScene(buildIndex);
        Host.Frame();
        Host.Frame();
    }

    static void Menu()
    {
        // True makes the blank reference objects active, unlike the gameplay scene, which passes
        // false.
        var menu = Script<Menus_Script_Handler>(true);
        menu.pelderixStore = true;
        menu.privacyButton.AddComponent<Image>();
        menu.privacyLinks = Enumerable.Range(1, 5).Select(i => "https://privacy.example/store" + i).ToArray();
        menu.privacyImages = Enumerable.Range(1, 5).Select(i => Asset<Sprite>("privacyStore" + i)).ToArray();
        menu.aboutUsDialoug_InteractiveButtons = new[] { "Facebook", "YouTube", "Twitter", "GooglePlus" }.Select(n => Blank(n, true)).ToArray();
        menu.fb_Link = "https://facebook.example/familylife";
        menu.youTube_Link = "https://youtube.example/familylife";
        menu.gPlus_Link = "https://plus.example/familylife";
        menu.twitterLink = "https://twitter.example/familylife";
        // Twelve level buttons, Level1 to Level12, each starting non-interactable with a Lock
        // child of the same number.
        for (int i = 1; i <= 12; i++)
        {
            var level = Blank("Level" + i, true, menu.levelParent);
            level.AddComponent<Button>().interactable = false;
            Blank("Lock" + i, true, level);
        }
        foreach (var hidden in new[] { menu.level_selection, menu.aboutUs_Dialoug, menu.settings_Dialoug, menu.Menu_btn, menu.inAppSheet })
            hidden.SetActive(false);
        // Activating last wakes the handler only after every field above is set; an earlier
        // SetActive(true) would run Awake with these values still missing.
        menu.gameObject.SetActive(true);
    }

    static void Gameplay()
    {
        // False makes every blank reference object start inactive, so nothing on them is shown
        // until the handler turns it on.
        var gp = Script<Gameplay_Script_Handler>(false);
        var timer = gp.gameObject.AddComponent<TimeScript>();
        // A disabled script is skipped by Host's Update pass, so the countdown from 300 seconds
        // (shown as 05:00) starts only when something enables it.
        timer.enabled = false;
        timer.seconds = 300;

        gp.totalLevels_Parent.SetActive(true);
        // Index 0 is the childless "BeforeLevel1", so child i of totalLevels_Parent is level i for
        // i from 1 to 12.
        for (int i = 0; i <= 12; i++)
        {
            var level = Blank(i == 0 ? "BeforeLevel1" : "Level " + i, false, gp.totalLevels_Parent);
            if (i == 0) continue;
            // The spawn points are told apart by position: x is the level number, with z 0 for the
            // car and 1 for the player.
            Blank("CarSpawn" + i, true, level).transform.position = new Vector3(i, 0, 0);
            Blank("PlayerSpawn" + i, true, level).transform.position = new Vector3(i, 0, 1);
            Blank("CompleteTrigger" + i, false, level);
        }
        // With an empty dialog, Path adds children "…/0" and "…/1", goes into child 1, adds its
        // child 0, and that object gets the Text.
        Path(gp.objective_dailoug, true, 1, 0).AddComponent<Text>();
        Path(gp.IntroductionDialog, true, 1, 0).AddComponent<Text>();
        Path(gp.small_dailoug, true, 0).AddComponent<Text>();
        Path(gp.secObjective_dailoug, true, 0).AddComponent<Text>();
        // TimeScript writes its minutes:seconds into the Text of timerBg's child 0.
        Path(gp.timerBg, true, 0).AddComponent<Text>();
        Path(gp.thirdPersonControl, true, 1, 2).AddComponent<InvectorJoystick>();
        // Only the existence of children 0 to 4 matters here, so the returned object is not used.
        Path(gp.tutorial, false, 4);
        Path(gp.charactersImages, false, 3);
        // Matches public fields whose name contains "cutscene" in any case; the cast requires each
        // to hold a GameObject, and each gets a child 0.
        foreach (var field in typeof(Gameplay_Script_Handler).GetFields().Where(f => f.Name.ToLower().Contains("cutscene")))
            Path((GameObject)field.GetValue(gp), false, 1);
        foreach (var actor in new[] { gp.thirdPersonPlayer_Mother, gp.thirdPersonPlayer_Son, gp.thirdPersonPlayer_Daughter, gp.fadeToBlack })
            actor.AddComponent<Animator>();
        foreach (var sound in new[] { gp.sprayWater, gp.vaccumbutton, gp.Guitar_button })
            sound.AddComponent<AudioSource>();
        // Three doors with a disabled Animator and a collider each, replacing whatever Script put
        // into Door.
        gp.Door = Enumerable.Range(0, 3).Select(i =>
        {
            var door = Blank("Door" + i, true);
            door.AddComponent<Animator>().enabled = false;
            door.AddComponent<BoxCollider>();
            return door;
        }).ToArray();
        gp.stunts = new Gameplay_Script_Handler.Stunts { Flip360 = Blank("Flip360", true), Flip180 = Blank("Flip180", true), BunnyHop = Blank("BunnyHop", true) };
        gp.objectiveText = Texts("Objective of day ", 1, 12);
        gp.secObjective = Texts("Task ", 0, 33);
        gp.smallobjtext = Texts("Hint ", 1, 12);
        gp.TutorialText = Texts("Tutorial step ", 1, 5);
        gp.gameObject.SetActive(true);
    }

    // The script on an inactive object, every empty Inspector reference filled with a blank object
    // or asset named after its field; it wakes when the builder activates the object.
    static T Script<T>(bool objectsActive) where T : MonoBehaviour
    {
        // The host object starts inactive, so adding T does not wake it; the builder decides when
        // Awake runs.
        var script = Blank(typeof(T).Name, false).AddComponent<T>();
        // Only fields still null are filled, so a value set by the script's own initializer stays.
        // Strings, arrays and other non-engine types are left null.
        foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(script) == null))
        {
            var type = field.FieldType;
            if (type == typeof(GameObject))
                field.SetValue(script, Blank(field.Name, objectsActive));
            else if (typeof(Component).IsAssignableFrom(type))
                field.SetValue(script, Blank(field.Name, objectsActive).AddComponent(type));
            else if (typeof(UnityEngine.Object).IsAssignableFrom(type))
                field.SetValue(script, Asset(type, field.Name));
        }
        return script;
    }

    static GameObject Kept(string name)
    {
        var kept = new GameObject(name);
        // Host.Load keeps any object whose root carries this flag, so the object and its children
        // survive every scene change.
        UnityEngine.Object.DontDestroyOnLoad(kept);
        return kept;
    }

    static GameObject Blank(string name, bool active, GameObject parent = null)
    {
        var blank = new GameObject(name);
        blank.SetActive(active);
        // A null parent leaves the object at the root.
        blank.transform.SetParent(parent?.transform);
        return blank;
    }

    // The child at that path of indices, blank children added on the way where they are missing.
    static GameObject Path(GameObject root, bool active, params int[] indices)
    {
        foreach (int index in indices)
        {
            while (root.transform.childCount <= index) Blank(root.name + "/" + root.transform.childCount, active, root);
            root = root.transform.GetChild(index).gameObject;
        }
        return root;
    }

    static T Asset<T>(string name) where T : UnityEngine.Object => (T)Asset(typeof(T), name);

    static UnityEngine.Object Asset(Type type, string name)
    {
        // The asset type needs a parameterless constructor; the object is not tracked by Host, so
        // scene loads never destroy it.
        var asset = (UnityEngine.Object)Activator.CreateInstance(type);
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// Texts("Task ", 0, 33) gives "Task 0." through "Task 32.", and Texts("Hint ", 1, 12) gives
    /// "Hint 1." through "Hint 12.".
    /// </summary>
    static string[] Texts(string prefix, int first, int count) => Enumerable.Range(first, count).Select(i => prefix + i + ".").ToArray();
}
