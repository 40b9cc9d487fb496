using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is one shared state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game once as player/ does; each test starts from empty PlayerPrefs and reads what was printed.
public abstract class GameTest
{
    protected readonly StringWriter output = new StringWriter();

    static GameTest()
    {
        Console.SetOut(TextWriter.Null);
        Scenes.Boot();
    }

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        PELDERIXInAppPurchases.bought.Clear();
        Console.SetOut(output);
    }

    protected int Printed(string line) => output.ToString().Split(Environment.NewLine).Count(l => l == line);

    protected static GameObject Find(string name) => Host.Objects.First(o => o.name == name);

    protected static bool Locked(int level) => Find("Lock" + level).activeSelf;

    protected static Menus_Script_Handler Menu()
    {
        Scenes.Load(1);
        return Find(nameof(Menus_Script_Handler)).GetComponent<Menus_Script_Handler>();
    }

    protected static Gameplay_Script_Handler Level(int level, int unlocked = 1)
    {
        PlayerPrefs.SetInt("Selected_level", level);
        PlayerPrefs.SetInt("unlockLevel", unlocked);
        Scenes.Load(2);
        return Gameplay_Script_Handler.gsh;
    }
}
