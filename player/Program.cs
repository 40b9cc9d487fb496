/*
 * Boots the scenes, then reads standard input one line at a time and turns each line into a host
 * action: calling a public method or setting a public field on a scene component by reflection,
 * pressing a key, running frames, printing an object tree or printing the prefs file. Click and
 * Set both find their component through Target. A command that throws is reported with its line,
 * and reading goes on with the next line.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The start: boots the game as Unity would, then plays a player's commands from standard input,
// one a line: click, set, key, wait, show, prefs (see the README).
static class Program
{
    static void Main()
    {
        Scenes.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so repeated spaces don't shift the words, and a blank
            // line gives no words and is skipped.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // A missing word throws an index exception inside Run, which this catch prints as "?
            // line: message".
            try { Run(words); }
            catch (Exception e) { Console.WriteLine("? " + line + ": " + e.Message); }
        }
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            // ElementAtOrDefault gives null when there is no third word, which selects a method
            // with no parameters.
            case "click": Click(words[1], words.ElementAtOrDefault(2)); break;
            case "set": Set(words[1], words[2]); break;
            case "key": Host.PressKey(Enum.Parse<KeyCode>(words[1])); break;
            // Host.Run rounds seconds times 30 to whole frames, so "wait 1.5" runs 45 frames; the
            // invariant culture keeps "1.5" readable under any locale.
            case "wait": Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "show": Show(Host.Objects.FirstOrDefault(o => o.name == words[1]) ?? throw new Exception("no object of that name"), ""); break;
            case "prefs": if (File.Exists(PlayerPrefs.File)) Console.Write(File.ReadAllText(PlayerPrefs.File)); break;
            default: throw new Exception("unknown command");
        }
    }

    // A UI button's OnClick: the public method on the scene's handler, or on the component TYPE.
    static void Click(string name, string argument)
    {
        var (target, member) = Target(name);
        // Overloads are told apart only by parameter count, so the first public method with that
        // name and count wins.
        var method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == member && m.GetParameters().Length == (argument == null ? 0 : 1))
            ?? throw new Exception("no such method");
        // The one text argument is converted to the parameter's type, so "3" becomes an int for an
        // int parameter.
        var arguments = argument == null ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            // A method returning IEnumerator is started as a coroutine on its component, so later
            // frames step it; an exception thrown inside the method is logged as Unity would log
            // it, not reported as a failed command.
            if (method.Invoke(target, arguments) is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    // A public field, as the Inspector sets it.
    static void Set(string name, string value)
    {
        var (target, member) = Target(name);
        var field = target.GetType().GetField(member) ?? throw new Exception("no such field");
        field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
    }

    static (Component target, string member) Target(string name)
    {
        // For "TimeScript.seconds" the last dot splits off type "TimeScript" and member "seconds";
        // with no dot, dot is -1, type is null and Substring(0) keeps the whole name.
        int dot = name.LastIndexOf('.');
        string type = dot < 0 ? null : name.Substring(0, dot);
        // Kept objects are searched too; without a type, the first menu or gameplay handler found
        // is used.
        var target = Host.Objects.SelectMany(o => o.GetComponents<Component>()).FirstOrDefault(c =>
            type == null ? c is Menus_Script_Handler || c is Gameplay_Script_Handler : c.GetType().Name == type);
        return (target ?? throw new Exception("no " + (type ?? "scene handler") + " in this scene"), name.Substring(dot + 1));
    }

    static void Show(GameObject shown, string indent)
    {
        Console.WriteLine(indent + shown.name + (shown.activeSelf ? " active" : " inactive")
            + (shown.GetComponent<Text>() is Text text ? " text=\"" + text.text + "\"" : "")
            + (shown.GetComponent<Slider>() is Slider slider ? " value=" + slider.value.ToString(CultureInfo.InvariantCulture) : "")
            + (shown.GetComponent<Button>() is Button button ? " interactable=" + button.interactable : "")
            + (shown.GetComponent<Image>() is Image image ? " sprite=" + image.sprite?.name : ""));
        // Children are printed depth first, two more spaces of indent per level.
        for (int i = 0; i < shown.transform.childCount; i++) Show(shown.transform.GetChild(i).gameObject, indent + "  ");
    }
}
