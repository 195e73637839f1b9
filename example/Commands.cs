// The player's part: typed commands turned into clicks, swipes, stick and aim, and the frames that pass.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Input given by commands is held across calls in two static fields: `Wait` reapplies `stick` and
/// `aimed` inside the callback it passes to `Host.Run`. `Boot` must run first, because it clears
/// both fields and loads the first scene.
/// </summary>
public static class Commands
{
    /// <summary>
    /// The stick value from the last "stick x y" command. It stays in force for every later `Wait`
    /// until another "stick" command or `Boot` replaces it.
    /// </summary>
    private static Vector2 stick;
    /// <summary>
    /// A name or tag for the camera to look at. Null means `Aim` points the camera along
    /// `Vector3.up`. The target is looked up again on each `Aim` call, so it may appear after the
    /// "aim" command.
    /// </summary>
    private static string aimed;

    /// <summary>Starts the player: registers the scenes and popups and loads the first scene.</summary>
    public static void Boot(int seed = 0)
    {
        Host.Reset(seed);
        // Clearing the held input here means a second `Boot` does not carry the old stick or aim
        // into the new run.
        stick = new Vector2(0, 0);
        aimed = null;
        // The "Boot" key is a plain string, so it must match the `LoadScene` call below. The other
        // two scenes are keyed by their `SceneNames` text.
        Host.RegisterScene("Boot", MenuScene.BuildBoot);
        Host.RegisterScene(SceneNames.Menu.ToString(), MenuScene.BuildMenu);
        Host.RegisterScene(SceneNames.Game.ToString(), GameScene.Build);
        foreach (string sound in new[] { "BuildSound", "EquipSound", "UpgradeSound", "ButtonSound" })
        {
            Host.RegisterAsset(sound, Kit.Blank<AudioClip>(sound));
        }
        // The popups are built through `GameScene.RegisterPopups`, which stores each one as an
        // asset under its `PopupNames` text.
        Host.Build(GameScene.RegisterPopups);
        Host.LoadScene("Boot");
        // The boot scene runs for a tenth of a second of game time before the first command is
        // read.
        Wait(0.1f);
    }

    /// <summary>Runs one command line; returns false on quit. A malformed line is reported and skipped.</summary>
    public static bool Execute(string line)
    {
        // Only two exception types are caught here; any other exception passes to the caller.
        // Example: "stick 0.5" leaves `xy` with one element, so `xy[1]` throws
        // `IndexOutOfRangeException` and the line is reported as unreadable.
        try { return Run(line); }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("cannot read: " + line);
            return true;
        }
    }

    private static bool Run(string line)
    {
        // The line splits into at most two parts, the command word and the rest. Names with
        // spaces, such as "aim New Joystick", therefore reach the command as one argument.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and keeps the loop running.
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "quit":
                return false;
            case "click":
                Click(arg);
                break;
            case "swipe":
                // Any direction other than "left" or "right" throws `FormatException`, which
                // `Execute` reports as unreadable.
                if (arg != "left" && arg != "right") throw new FormatException();
                Swipe(arg == "left" ? -300 : 300);
                break;
            case "wait":
                // The invariant culture makes "0.5" parse the same under any system locale.
                Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "stick":
                // The values must be separated by exactly one space. A double space yields an
                // empty second entry, and `float.Parse` then throws `FormatException`. Values
                // after the second are ignored.
                string[] xy = arg.Split(' ');
                stick = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                break;
            case "aim":
                // The name is kept even when nothing matches it yet; the message below is only a
                // warning.
                aimed = arg == "none" ? null : arg;
                if (aimed != null && Find(arg) == null) Console.WriteLine("no object named " + arg);
                // The camera turns at once, without waiting for the next `Wait`.
                Aim();
                break;
            case "goto":
                GameObject target = Find(arg);
                // With no `LevelController` instance, as in the menu, there is no player, and the
                // same "no object named" message is printed.
                GameObject player = LevelController.instance != null ? LevelController.instance.GetCurrentPlayer() : null;
                if (target == null || player == null) Console.WriteLine("no object named " + arg);
                else player.transform.position = target.transform.position;
                // This runs whether or not the move happened, so every "goto" advances the same
                // game time.
                Wait(0.02f);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        // Every command except "quit" keeps the loop running, including unknown ones.
        return true;
    }

    /// <summary>An active object by name, or else the first active one with that tag.</summary>
    public static GameObject Find(string name)
    {
        // `GameObject.Find` only sees active objects; the lookup by tag is the fallback.
        GameObject go = GameObject.Find(name);
        if (go != null) return go;
        // An `ArgumentException` from the tag lookup is treated the same as finding nothing.
        try { return GameObject.FindGameObjectWithTag(name); }
        catch (ArgumentException) { return null; }
    }

    public static void Click(string name)
    {
        // Unlike `Find`, this looks up by name only and has no tag fallback.
        GameObject go = GameObject.Find(name);
        Button button = go != null ? go.GetComponent<Button>() : null;
        // When `Host.Click` returns false, the button exists but is not interactable.
        if (button == null) Console.WriteLine("no button named " + name);
        else if (!Host.Click(button)) Console.WriteLine(name + " is not interactable");
        // The short wait runs even when no click happened.
        Wait(0.02f);
    }

    private static void Swipe(float dx)
    {
        // The swipe starts at screen point (500, 300) and moves along x only.
        Vector2 start = new Vector2(500, 300);
        // Six pressed frames are sent, at i = 0 to 5. For dx = 300, x runs 500, 560, 620, 680,
        // 740, 800.
        for (int i = 0; i <= 5; i++)
        {
            Host.Pointer(new Vector2(start.x + dx * i / 5, start.y), true);
            Host.Frame();
        }
        // The release comes at the end point, one step after the last pressed frame.
        Host.Pointer(new Vector2(start.x + dx, start.y), false);
        Wait(0.1f);
    }

    /// <summary>Runs the game for that much game time, holding the stick and the aim.</summary>
    public static void Wait(float seconds)
    {
        Host.Run(seconds, () =>
        {
            // The joystick is looked up on every call because the scene can change; in the menu it
            // is absent and only the `CrossPlatformInput` axes are set.
            GameObject joystickObject = GameObject.Find("New Joystick");
            if (joystickObject != null)
            {
                ETCJoystick joystick = joystickObject.GetComponent<ETCJoystick>();
                // Both the value and the speed value are set, so both read paths of the joystick
                // see the held stick.
                joystick.axisX.axisValue = joystick.axisX.axisSpeedValue = stick.x;
                joystick.axisY.axisValue = joystick.axisY.axisSpeedValue = stick.y;
            }
            CrossPlatformInputManager.SetAxis("Horizontal", stick.x);
            CrossPlatformInputManager.SetAxis("Vertical", stick.y);
            // Aiming again on each call keeps the camera on a target that moves.
            Aim();
        });
    }

    private static void Aim()
    {
        Camera camera = Camera.main;
        // With no camera tagged MainCamera, aiming does nothing.
        if (camera == null) return;
        GameObject target = aimed != null ? Find(aimed) : null;
        // A missing target, or "aim none", makes the camera look straight up.
        Vector3 direction = target != null ? target.transform.position - camera.transform.position : Vector3.up;
        camera.transform.rotation = Quaternion.LookRotation(direction);
    }

    /// <summary>Prints what the screen shows: texts, sliders, image fills and buttons, by object name.</summary>
    public static void Show()
    {
        // The two roots are the HUD canvas and the exit popup. `Canvas` skips a root that is not
        // found.
        foreach (string root in new[] { "Canvas", PopupNames.ExitPopup.ToString() }) Canvas(GameObject.Find(root));
    }

    private static void Canvas(GameObject canvas)
    {
        if (canvas == null) return;
        // Passing false skips inactive objects, so hidden panels print nothing. The root's own
        // components are included.
        foreach (Text t in canvas.GetComponentsInChildren<Text>(false))
        {
            // Texts with an empty string are left out.
            if (t.text != "") Console.WriteLine(t.name + ": " + t.text);
        }
        // The "0.##" format drops trailing zeros: 0.5 prints "0.5", 1 prints "1", 0.333 prints
        // "0.33".
        foreach (Slider s in canvas.GetComponentsInChildren<Slider>(false)) Console.WriteLine(s.name + " = " + s.value.ToString("0.##", CultureInfo.InvariantCulture));
        // Every active `Image` is listed, whether or not it uses filling.
        foreach (Image i in canvas.GetComponentsInChildren<Image>(false)) Console.WriteLine(i.name + " fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
        foreach (Button b in canvas.GetComponentsInChildren<Button>(false)) Console.WriteLine("[" + b.name + "]" + (b.interactable ? "" : " (not interactable)"));
    }
}
