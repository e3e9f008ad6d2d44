/*
 * Runs the game from the console. It registers the scenes built in code with the host, loads the
 * tutorial and steps one frame. Each line read after that becomes a number of frames, a pointer or
 * mouse move, a connection, a status print, a widget action or an input action. Bad input of the
 * caught kinds prints a line starting "? " and the loop goes on. The loop ends on "quit", at the
 * end of input or on the host's quit request, and Application.Quit is called only when the host
 * has not already requested a quit.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part. Registers the scenes, loads the first, then reads commands,
/// one a line, until "quit" or the end of the input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Tutorial");
        // The first frame is shown before the player can act.
        Host.Frame(1 / 60f);
        string line;
        // The quit flag is tested before reading, so no further line is taken once a frame has
        // asked to quit; ReadLine gives null at the end of input.
        while (!Host.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line.Trim());
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // A missing word raises IndexOutOfRangeException, an unreadable number
                // FormatException, and an unknown or non-widget object ArgumentException. Each of
                // these is reported and the next line is read, while any other exception leaves
                // Main.
                Console.WriteLine("? " + e.Message);
            }
        }
        if (!Host.quitRequested)
            Application.Quit();
    }

    static float Number(string text)
    {
        // The invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces between words do no harm; a blank line
        // yields no words and does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "frames":
                // "frames 60" steps sixty frames of 1/60 s, one second of game time, and stops
                // early if one of them requests a quit.
                for (int i = int.Parse(words[1], CultureInfo.InvariantCulture); i > 0 && !Host.quitRequested; i--)
                    Host.Frame(1 / 60f);
                return;
            case "pointer":
                Host.Pointer(Number(words[1]), Number(words[2]));
                return;
            case "mouse":
                Host.MouseDelta(Number(words[1]), Number(words[2]));
                return;
            case "connect":
                Host.Connect(words[1]);
                return;
            case "status":
                Status();
                return;
            case "ui":
                // The line is trimmed and its first word is "ui", so cutting two characters leaves
                // just the widget text.
                Widget(line.Substring(2).Trim());
                return;
        }
        // An input action, with a number at the end as its value (1 without one).
        float value = 1;
        // A trailing number is only taken as the value when other words come before it. "throttle
        // 0.5" sends action "throttle" with 0.5, while a lone "3" is looked up as an action named
        // "3" with value 1.
        if (words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float given))
        {
            value = given;
            words = words.Take(words.Length - 1).ToArray();
        }
        // A false result means the current action map has no such action.
        if (!Host.Input(string.Join(" ", words), value))
            Console.WriteLine("? no action '" + string.Join(" ", words) + "' in the current action map");
    }

    /// <summary>Sets a widget's value or clicks a button, as a player would: "name [value]".</summary>
    static void Widget(string text)
    {
        // The whole text is tried as a name first, because object names here contain spaces, such
        // as "Hover Sensitivity". GameObject.Find sees only active objects.
        GameObject target = GameObject.Find(text);
        string value = null;
        int space = text.LastIndexOf(' ');
        // Only when the whole text names nothing is it split at its last space. "Volume -20" gives
        // the object "Volume" and the value "-20", and "Fullscreen" alone keeps value null.
        if (target == null && space > 0)
        {
            target = GameObject.Find(text.Substring(0, space));
            value = text.Substring(space + 1);
        }
        if (target == null)
            throw new ArgumentException("no active object '" + text + "'");
        // The checks run from slider to button, and the first component found decides. With no
        // value, Number(null) makes float.Parse throw ArgumentNullException, an ArgumentException,
        // so it is reported like other bad input.
        if (target.GetComponent<Slider>() is Slider slider)
            slider.value = Number(value);
        else if (target.GetComponent<Toggle>() is Toggle toggle)
            toggle.isOn = value == null ? !toggle.isOn : Number(value) != 0;
        else if (target.GetComponent<Dropdown>() is Dropdown dropdown)
            dropdown.value = (int)Number(value);
        else if (target.GetComponent<InputField>() is InputField field)
        {
            // The text is set and end-of-edit is raised by hand, as if the player had typed and
            // left the field; the value may be null.
            field.text = value;
            field.onEndEdit.Invoke(value);
        }
        else if (target.GetComponent<Button>() is Button button)
            button.onClick.Invoke();
        else
            throw new ArgumentException("'" + target.name + "' is no widget");
    }

    /// <summary>What the player sees.</summary>
    static void Status()
    {
        // Only a jet that is present is printed; scenes without JetControls print just the scene
        // and texts.
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        JetControls jet = UnityEngine.Object.FindObjectOfType<JetControls>();
        if (jet != null)
        {
            Vector3 p = jet.transform.position;
            // P0 prints a fraction as a whole percentage, so a shield at 0.75 reads 75 with a
            // percent sign.
            Console.WriteLine(FormattableString.Invariant($"jet: position {p}, speed {jet.Velocity.magnitude:0.0} m/s, altitude {p.y:0.0} m, throttle {jet.Throttle:0.0}, shield {jet.ShieldHealthNormalized:P0}, energy {jet.MeterLevel:P0}, gun {jet.MainGunStatus}{(jet.MainGunsOverheated ? " (overheated)" : "")}{(jet.Dead ? ", dead" : "")}"));
        }
        foreach (TMP_Text text in Host.Find<TMP_Text>())
        {
            // Empty texts are skipped, and newlines become " | " so each text stays on one console
            // line.
            if (text.text.Length > 0)
                Console.WriteLine("[" + text.name + "] " + text.text.Replace("\n", " | "));
        }
    }
}
