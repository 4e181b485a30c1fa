/*
 * Runs the game from a text script. Main sets an invariant culture and reads the command-line
 * options into Scenes' static settings. It then registers the prefabs and scenes, loads the first
 * scene and steps once. After that it reads standard input line by line until a quit command, the
 * end of input or EngineHost.QuitRequested. Run dispatches each line by its first word. Most
 * commands find their object through Target: FindType resolves the class name, Numbered splits off
 * an optional #N, and Active lists the live instances. A failing command prints one line and the
 * loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CommonFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: registers the scenes and prefabs, opens the first scene, then runs the
/// commands read from standard input, one a line.
///   dotnet run --project example -- [SCENE] [--debug NAME,NAME] [--start-stage N]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Both the thread default and the current culture are fixed, so float.Parse on commands
        // and the F2 output always use '.' decimals, whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        // START is used when no scene name is given; if several scene names are given, the last
        // one wins.
        E_SCENE_INDEX firstScene = E_SCENE_INDEX.START;
        for (int i = 0; i < args.Length; i++)
        {
            // An option with no value after it, such as a trailing --debug, falls to the else
            // branch and is parsed as a scene name, so it is rejected as an unknown scene.
            if (args[i] == "--debug" && i + 1 < args.Length)
            {
                // Names accumulate across repeated --debug options, and empty entries such as the
                // middle of 'a,,b' are dropped.
                Scenes.DebugSwitches.AddRange(args[++i].Split(',', StringSplitOptions.RemoveEmptyEntries));
            }
            else if (args[i] == "--start-stage" && i + 1 < args.Length)
            {
                Scenes.StartStageIndex = int.Parse(args[++i]);
            }
            else
            {
                firstScene = ParseScene(args[i]);
            }
        }
        // STAGE1 through STAGE5 are treated as a consecutive range. Opened alone, a stage scene
        // would have no SystemManager, because StageLayout.Build creates none, so the program
        // prints a hint and exits before registering anything.
        if (firstScene >= E_SCENE_INDEX.STAGE1 && firstScene <= E_SCENE_INDEX.STAGE5)
        {
            Console.WriteLine(firstScene + " is a stage scene, added by GAME: open GAME (with --start-stage N) instead");
            return;
        }

        // Scene builders read fields that Prefabs.RegisterAll fills, such as Prefabs.WeaponItem
        // and WeaponChangeEffects, so the prefabs must exist before any scene is built.
        Prefabs.RegisterAll();
        Scenes.RegisterAll();
        // The scene is loaded by build index, which Scenes.RegisterAll assigns in E_SCENE_INDEX
        // order.
        SceneManager.LoadScene((int)firstScene);
        EngineHost.Step();

        string line;
        // QuitRequested is checked before each read, so a command that makes the game quit ends
        // the loop without waiting for another line.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Surrounding whitespace and runs of spaces are ignored, so 'tap  X  Y' gives the same
            // three words as 'tap X Y'; tabs inside a line are not separators.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            // Any exception, such as a missing argument (IndexOutOfRangeException), a bad number
            // (FormatException) or an unknown class, is reported together with the line, and the
            // next line is read.
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("command failed: " + line + ": " + e.GetType().Name + ": " + e.Message);
            }
        }
    }

    /// <summary>
    /// Matches case-insensitively against each enum name from START up to but not including MAX, so
    /// 'title' gives TITLE; an unknown name throws ArgumentException out of Main.
    /// </summary>
    private static E_SCENE_INDEX ParseScene(string name)
    {
        for (E_SCENE_INDEX scene = E_SCENE_INDEX.START; scene < E_SCENE_INDEX.MAX; scene++)
        {
            if (string.Equals(scene.ToString(), name, StringComparison.OrdinalIgnoreCase))
            {
                return scene;
            }
        }
        throw new ArgumentException("unknown scene: " + name);
    }

    private static void Run(string[] words)
    {
        // Each case reads its arguments by position, so a missing one throws
        // IndexOutOfRangeException, which the loop in Main reports.
        switch (words[0])
        {
            case "wait":
                // Seconds are given as a float, for example 'wait 1.5'.
                EngineHost.Run(float.Parse(words[1]));
                break;
            case "tap":
                // Everything after the method name is rejoined with single spaces into one
                // argument, so 'tap X#2 Say hello world' passes 'hello world'. With only three
                // words the argument is null.
                Tap(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                EngineHost.Step();
                break;
            case "key":
                // Key names are parsed case-sensitively as KeyCode members, for example 'key
                // Escape'.
                EngineHost.PressKey(Enum.Parse<KeyCode>(words[1]));
                EngineHost.Step();
                EngineHost.Step();
                EngineHost.Step();
                break;
            case "drag":
                // The four numbers are the from x, from y, to x and to y, as in 'drag 0 0 100 50'.
                Drag(new Vector2(float.Parse(words[1]), float.Parse(words[2])), new Vector2(float.Parse(words[3]), float.Parse(words[4])));
                break;
            case "gui":
                int n;
                // The rest of the line is the label, and a trailing #N picks the Nth button with
                // that label: 'gui Start#2' gives label Start and n 2.
                string label = Numbered(string.Join(" ", words.Skip(1)), out n);
                EngineHost.PressGuiButton(label, n);
                EngineHost.Step();
                break;
            case "set":
                // The value is everything after the field name, so it may contain spaces; it is
                // converted to the field's own type.
                SetField(words[1], words[2], string.Join(" ", words.Skip(3)));
                break;
            case "focus":
                // bool.Parse accepts true or false in any letter case; anything else throws.
                EngineHost.SetFocus(bool.Parse(words[1]));
                EngineHost.Step();
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Calls a handler on the Nth active component of a class, as its button, toggle or slot would.
    /// </summary>
    private static void Tap(string target, string methodName, string arg)
    {
        Type type;
        Component component = Target("tap", target, out type);
        if (component == null)
        {
            return;
        }

        // With an argument, a method qualifies only if it can take exactly one: at most one
        // required parameter and at least one parameter in all. Without an argument, every
        // parameter must be optional.
        int argCount = arg == null ? 0 : 1;
        // Among matching overloads, the first one GetMethods returns is used. Inherited public and
        // protected instance methods are searched too, but private methods of base classes are
        // not.
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= argCount && m.GetParameters().Length >= argCount);
        if (method == null)
        {
            Console.WriteLine("tap: no method " + type.Name + "." + methodName);
            return;
        }

        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[parameters.Length];
        for (int i = 0; i < parameters.Length; i++)
        {
            // The single argument goes to the first parameter, and the remaining parameters get
            // their declared defaults: Foo(int a, bool b = false) with '3' is called as Foo(3,
            // false).
            values[i] = i < argCount ? Convert(arg, parameters[i].ParameterType) : parameters[i].DefaultValue;
        }
        try
        {
            method.Invoke(component, values);
        }
        catch (TargetInvocationException e)
        {
            Exception inner = e.InnerException;
            Console.WriteLine(inner.GetType().Name + ": " + inner.Message);
            Console.WriteLine(inner.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
    }

    /// <summary>
    /// Sets a serialized field (any access, base classes included) of the Nth active component of a
    /// class, as the inspector does.
    /// </summary>
    private static void SetField(string target, string fieldName, string value)
    {
        Type type;
        Component component = Target("set", target, out type);
        if (component == null)
        {
            return;
        }
        // Make.Field walks the resolved type and its base classes, so a private serialized field
        // declared in a base class is found.
        FieldInfo field = Make.Field(type, fieldName);
        if (field == null)
        {
            Console.WriteLine("set: no field " + target + "." + fieldName);
            return;
        }
        // Enum fields take the member name, such as WEAPON_TYPE_S. Other types, such as int, float
        // or bool, go through ChangeType with the invariant culture.
        field.SetValue(component, Convert(value, field.FieldType));
    }

    /// <summary>
    /// The Nth (from 1) active component of the class that TYPE[#N] names, or null (said on the screen).
    /// </summary>
    private static Component Target(string command, string target, out Type type)
    {
        int n;
        // An unknown class name throws from FindType. A known class with too few active instances
        // only prints a message and returns null, and an n of 0 or less also yields null through
        // ElementAtOrDefault.
        type = FindType(Numbered(target, out n));
        Component component = Active(type).ElementAtOrDefault(n - 1);
        if (component == null)
        {
            Console.WriteLine(command + ": no active " + target);
        }
        return component;
    }

    /// <summary>
    /// "NAME#N" gives NAME and N; without a number after the last '#', the whole text and 1.
    /// </summary>
    private static string Numbered(string text, out int n)
    {
        // Only the last '#' splits the text, and only when a valid int follows it: 'A#B#3' gives
        // 'A#B' and 3, while 'Label#x' stays whole with n 1.
        int hash = text.LastIndexOf('#');
        if (hash >= 0 && int.TryParse(text.Substring(hash + 1), out n))
        {
            return text.Substring(0, hash);
        }
        n = 1;
        return text;
    }

    private static object Convert(string text, Type type)
    {
        if (type.IsEnum)
        {
            // Enum.Parse here is case-sensitive and also accepts a numeric string such as '2'.
            return Enum.Parse(type, text);
        }
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static Type FindType(string name)
    {
        // The game's assembly is searched before the engine's, so a game class wins over an engine
        // class with the same simple name. Namespaces are not matched, and only Component types
        // count.
        Assembly[] assemblies = { typeof(SystemManager).Assembly, typeof(GameObject).Assembly };
        foreach (Assembly assembly in assemblies)
        {
            Type type = assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            if (type != null)
            {
                return type;
            }
        }
        throw new ArgumentException("unknown component class: " + name);
    }

    /// <summary>
    /// The components of a class (derived classes included) on active objects, in creation order.
    /// </summary>
    private static List<Component> Active(Type type)
    {
        // The activeInHierarchy filter drops components whose object or any parent is inactive,
        // such as those on the Player that StageLayout leaves inactive.
        return UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().Where(c => c.gameObject.activeInHierarchy).ToList();
    }

    /// <summary>
    /// Presses at the first point, moves to the second over ten frames and releases.
    /// </summary>
    private static void Drag(Vector2 from, Vector2 to)
    {
        const int steps = 10;
        EngineHost.SetPointer(from, true);
        EngineHost.Step();
        for (int i = 1; i <= steps; i++)
        {
            // Positions run from 1/10 to 10/10 of the way, so the last pressed frame is already at
            // the end point: from (0,0) to (100,0) the pointer passes 10, 20 and so on up to 100,
            // then releases at 100.
            EngineHost.SetPointer(Vector2.Lerp(from, to, (float)i / steps), true);
            EngineHost.Step();
        }
        EngineHost.SetPointer(to, false);
        EngineHost.Step();
    }

    /// <summary>
    /// Prints the screen: loaded scenes, open UIs, shown texts, the music and visible sprites.
    /// </summary>
    private static void Look()
    {
        Console.WriteLine("look>");
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Console.WriteLine("scene: " + SceneManager.GetSceneAt(i).name);
        }
        foreach (BaseUI<E_UI_TYPE> ui in Active(typeof(BaseUI<E_UI_TYPE>)))
        {
            Console.WriteLine("ui: " + ui.UIType);
        }
        foreach (Text text in Active(typeof(Text)))
        {
            // Texts that are disabled or empty are skipped even when their object is active.
            if (text.enabled && !string.IsNullOrEmpty(text.text))
            {
                Console.WriteLine("text: " + text.text);
            }
        }
        // GUI labels come from EngineHost rather than from components; only their text is printed,
        // not their colour.
        foreach (KeyValuePair<string, Color> label in EngineHost.GuiLabels)
        {
            Console.WriteLine("text: " + label.Key);
        }
        // Music is the first source that is enabled, looping, playing and has a clip. A
        // non-looping sound never counts, and with no match the line says none.
        AudioSource music = Active(typeof(AudioSource)).Cast<AudioSource>()
            .FirstOrDefault(s => s.enabled && s.loop && s.isPlaying && s.clip != null);
        Console.WriteLine("music: " + (music != null ? music.clip.name : "none"));
        foreach (SpriteRenderer sprite in Active(typeof(SpriteRenderer)))
        {
            if (sprite.sprite != null && sprite.isVisible)
            {
                PrintSprite(sprite.sprite, sprite.transform);
            }
        }
        foreach (Image image in Active(typeof(Image)))
        {
            if (image.enabled && image.sprite != null)
            {
                PrintSprite(image.sprite, image.transform);
            }
        }
    }

    private static void PrintSprite(Sprite sprite, Transform transform)
    {
        Vector3 position = transform.position;
        // The world position is printed, not the local one, so a child image such as the boss's
        // Image shows where the boss is.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sprite: {0} {1:F2} {2:F2}", sprite.name, Round(position.x), Round(position.y)));
    }

    private static float Round(float value)
    {
        // Adding 0 turns -0 into 0, so that a rounded small negative prints as 0.00.
        return (float)Math.Round(value, 2) + 0f;
    }
}
