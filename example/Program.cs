/*
 * Runs the game's scripts from standard input. Each scene is built in code: objects are made,
 * components are added and their private fields are set by reflection, and the result is
 * registered with Engine under the scene's name. Home is requested first and built at the end of
 * the first frame. Each input line then becomes one action on the objects now on screen, followed
 * by the number of frames that Command returns. Name lookups walk only objects whose own
 * activeSelf is set, so hidden panels and their children can't be pressed or set. The loop ends
 * when input runs out or a frame reports that the game has quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host: builds the scenes as their scene files would hold them, loads Home, then plays the commands read
/// from standard input, one a line, running one frame after each.
/// </summary>
public static class Program
{
    /// <summary>
    /// Scene names mapped to their builders. Main registers each one with Engine, and the scene
    /// command checks this map before loading, so only these three names can ever be loaded.
    /// </summary>
    private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>
    {
        { "Home", Home }, { "InGame", InGame }, { "Sandbox", Sandbox }
    };

    public static void Main()
    {
        // Invariant culture makes float.Parse accept "0.5" and makes printed numbers use a dot on
        // any machine, so input scripts and their output stay the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        foreach (var scene in scenes)
            Engine.Register(scene.Key, scene.Value);
        SceneManager.LoadScene("Home");
        // LoadScene only records the name. This first frame builds Home at its end and wakes its
        // objects, so their Start runs in the frame after the first command.
        bool running = Engine.Frame();
        string line;
        while (running && (line = Console.ReadLine()) != null)
        {
            // Stays 1 when a line can't be read, so a bad line still advances one frame.
            int frames = 1;
            try
            {
                frames = Command(line.Trim());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
            {
                // Only parse and index faults are caught. "click 3" has no words[2] and throws
                // IndexOutOfRangeException. "set x" has no space after the name, so LastIndexOf
                // gives -1 and Substring throws ArgumentOutOfRangeException. "wait soon" fails
                // float.Parse.
                Console.WriteLine("Can't read: " + line);
            }
            // Frames run one at a time and stop as soon as one reports quit, even in the middle of
            // a wait.
            for (int i = 0; i < frames && running; i++)
                running = Engine.Frame();
        }
    }

    // Gives the number of frames to run.
    private static int Command(string line)
    {
        string[] words = line.Split(' ');
        // rest is everything after the first word, so a name with spaces such as "Main Camera"
        // stays whole; an empty line falls to the default case.
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "press":
                // Takes the first match in depth-first order. Several buttons share names such as
                // "Back" or "Exit", but hidden panels are skipped, so the match is among the
                // visible ones. On a miss, Find has already printed a message and ?. skips the
                // click.
                Find(rest, g => g.GetComponent<Button>() != null)?.GetComponent<Button>().onClick();
                break;
            case "set":
                // The name runs from after the command to the last space, and the value is the
                // last word: "set VolumeBGM 0.5" gives the name "VolumeBGM" and 0.5.
                string name = rest.Substring(0, rest.LastIndexOf(' '));
                float value = float.Parse(words[^1]);
                GameObject control = Find(name, g => g.GetComponent<Slider>() != null || g.GetComponent<TMP_Dropdown>() != null);
                // A slider takes the float as given. A dropdown takes it cast to int, which
                // truncates toward zero, so 1.7 selects option 1.
                if (control?.GetComponent<Slider>() is Slider slider)
                    slider.value = value;
                else if (control != null)
                    control.GetComponent<TMP_Dropdown>().value = (int)value;
                break;
            case "key":
                // The key name is matched case-sensitively against the KeyCode enum, so "space"
                // fails where "Space" works.
                if (Enum.TryParse(rest, out KeyCode key))
                    Engine.Key(key);
                else
                    Console.WriteLine("No key named " + rest);
                break;
            case "click":
                // The point is held by the engine for the next frame only, together with the click
                // flag.
                Engine.Click(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                break;
            case "wait":
                // Seconds are converted at 60 frames each, rounded, and never fewer than one:
                // "wait 0.5" gives 30 frames, while "wait 0" and "wait -2" both give 1.
                return Math.Max(1, (int)Math.Round(float.Parse(rest) * 60));
            case "show":
                // Prints each active object depth first from every root, with its world position,
                // angle and any value.
                foreach (GameObject root in Engine.Roots.ToList())
                    Show(root.transform, "");
                break;
            case "scene":
                // The load itself happens at the end of the frame that runs after this command.
                if (scenes.ContainsKey(rest))
                    SceneManager.LoadScene(rest);
                else
                    Console.WriteLine("No scene named " + rest);
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
        // Every command except wait advances exactly one frame.
        return 1;
    }

    /// <summary>
    /// Yields an object before its children and drops any object whose own activeSelf is false,
    /// together with its whole subtree.
    /// </summary>
    private static IEnumerable<GameObject> Active(Transform transform) => transform.gameObject.activeSelf
        ? transform.Cast<Transform>().SelectMany(Active).Prepend(transform.gameObject)
        : Enumerable.Empty<GameObject>();

    private static GameObject Find(string name, Func<GameObject, bool> fits)
    {
        // The fits filter lets a Button named "Back" be found even when a non-button of the same
        // name comes first in root order.
        GameObject found = Engine.Roots.ToList().SelectMany(r => Active(r.transform)).FirstOrDefault(g => g.name == name && fits(g));
        if (found == null)
            Console.WriteLine("Nothing named " + name + " on screen");
        return found;
    }

    private static void Show(Transform transform, string indent)
    {
        if (!transform.gameObject.activeSelf)
            return;
        Vector3 position = transform.position, up = transform.up;
        // The angle comes from up. A transform rotated 90° counter-clockwise has up (-1, 0), and
        // Atan2(1, 0) prints 90.0°.
        string line = $"{indent}{transform.name} ({Round(position.x)}, {Round(position.y)}) {Round(Mathf.Atan2(-up.x, up.y) * Mathf.Rad2Deg)}°";
        // Only one value is appended: text first, then slider, then dropdown.
        if (transform.GetComponent<TMP_Text>() is TMP_Text text)
            line += ": " + text.text;
        else if (transform.GetComponent<Slider>() is Slider slider)
            line += ": " + slider.value;
        else if (transform.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown)
            line += ": " + dropdown.value;
        Console.WriteLine(line);
        foreach (Transform child in transform)
            Show(child, indent + "  ");
    }

    // One decimal, and never "-0.0".
    private static string Round(float value) => (Math.Round(value, 1) + 0.0).ToString("0.0");

    /// <summary>
    /// The constructor makes the object a root; setting parent moves it under the parent. Position
    /// is set after parenting, so x and y are world coordinates.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
            gameObject.transform.parent = parent.transform;
        gameObject.transform.position = new Vector3(x, y);
        return gameObject;
    }

    // Sets fields, private [SerializeField] ones included, as a scene file would.
    private static T Set<T>(T target, params (string field, object value)[] fields)
    {
        // The field is looked up on the runtime type. A name that isn't found gives null and the
        // call throws, which stops the scene build. A value must already have the field's type,
        // hence 3f for a float and 10 for an int.
        foreach (var (field, value) in fields)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }

    /// <summary>
    /// Scenes are built while loading, so AddComponent doesn't wake the component yet, and every
    /// field is in place before any Awake or OnEnable runs.
    /// </summary>
    private static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new() =>
        Set(gameObject.AddComponent<T>(), fields);

    private static void AddButton(string name, GameObject parent, Action onClick) => Add<Button>(Make(name, parent), ("onClick", onClick));

    private static TextMeshProUGUI AddText(string name, GameObject parent, string text) => Add<TextMeshProUGUI>(Make(name, parent), ("text", text));

    private static Slider AddSlider(string name, GameObject parent, float min, float max)
    {
        Slider slider = Add<Slider>(Make(name, parent), ("minValue", min), ("maxValue", max));
        // The range is set first so the value is clamped to it. Sliders start full: 1 for volume
        // and 5 for Hearts. Handlers wired afterwards don't fire for this set.
        slider.value = max;
        return slider;
    }

    private static void AddTrigger(string name, float x, float y, float width, float height)
    {
        GameObject trigger = Make(name, null, x, y);
        // The tag equals the name, so scripts see these triggers by tag; the four WorldBound
        // triggers share one tag. A trigger has no Rigidbody2D, so it reports only overlaps with
        // bodies.
        trigger.tag = name;
        Add<Collider2D>(trigger, ("size", new Vector2(width, height)), ("isTrigger", true));
    }

    private static void AddAudioManager()
    {
        GameObject audio = Make("AudioManager");
        // The sources are children named bgMusic and Sfx, so each Play prints which one sounded.
        Add<AudioManager>(audio, ("bgMusic", Make("bgMusic", audio).AddComponent<AudioSource>()), ("Sfx", Make("Sfx", audio).AddComponent<AudioSource>()));
    }

    private static void AddSettings(GameObject panel, string close, Action onClose)
    {
        SettingManager settings = panel.AddComponent<SettingManager>();
        Slider bgm = AddSlider("VolumeBGM", panel, 0.0001f, 1), sfx = AddSlider("VolumeSFX", panel, 0.0001f, 1);
        // The slider's new value is discarded. The settings methods are called with no argument.
        bgm.onValueChanged = _ => settings.setVolumeBGM();
        sfx.onValueChanged = _ => settings.setVolumeSFX();
        // Wired after both sliders are made, so the manager holds the same sliders the handlers
        // watch.
        Set(settings, ("volumeBGM", bgm), ("volumeSFX", sfx), ("mixer", new AudioMixer { name = "Mixer" }));
        AddButton(close, panel, onClose);
    }

    private static GameObject AddScoreRow(string name, GameObject parent, string rank, string score)
    {
        GameObject row = Make(name, parent);
        Add<ScoreLine>(row, ("rankTxt", AddText("Rank", row, rank)), ("scoreTxt", AddText("Score", row, score)));
        return row;
    }

    private static GameObject AddBody(string name, string tag, float gravityScale, float size)
    {
        GameObject body = Make(name);
        body.tag = tag;
        Add<Rigidbody2D>(body, ("gravityScale", gravityScale));
        Add<Collider2D>(body, ("size", new Vector2(size, size)));
        return body;
    }

    private static void Home()
    {
        Make("SaveManager").AddComponent<SaveManager>();
        AddAudioManager();
        Menu menu = Make("Menu").AddComponent<Menu>();
        GameObject menuBtn = Make("MenuBtn"), setting = Make("Setting"), credits = Make("Credits"), highScore = Make("HighScore");
        AddButton("Play", menuBtn, menu.PlayGame);
        AddButton("Settings", menuBtn, menu.SettingSwitch);
        AddButton("Credits", menuBtn, menu.CreditsSwitch);
        AddButton("HighScore", menuBtn, menu.HighScoreSwicth);
        AddButton("Quit", menuBtn, menu.QuitGame);
        AddSettings(setting, "Back", menu.SettingSwitch);
        AddText("Text", credits, "A bubble shooter");
        AddButton("Back", credits, menu.CreditsSwitch);
        GameObject scores = Make("Scores", highScore);
        AddScoreRow("Row", scores, "-", "-");
        // The ScoreLine row is built as a root and then taken out by Engine.Prefab, so it never
        // wakes and never shows. The table gets it as a template, plus Scores as the parent,
        // alongside the placeholder row of dashes.
        Add<HighScoreTable>(highScore, ("parent", scores.transform), ("ScoreLine", Engine.Prefab(AddScoreRow("ScoreLine", null, "", ""))));
        AddButton("Back", highScore, menu.HighScoreSwicth);
        Set(menu, ("Setting", setting), ("MenuBtn", menuBtn), ("Credits", credits), ("HighScore", highScore));
        // Hiding during the build only clears activeSelf. No OnDisable is sent, and Load later
        // skips these subtrees when it wakes the scene.
        setting.SetActive(false);
        credits.SetActive(false);
        highScore.SetActive(false);
    }

    private static void InGame()
    {
        Make("Main Camera").AddComponent<Camera>();
        AddAudioManager();

        // A prefab body with no gravity and a 1×1 box; its animator, sprite and count text are
        // children copied with it.
        GameObject target = Engine.Prefab(AddBody("Target", "Target", 0, 1));
        Add<Target_>(target, ("_animator", target.AddComponent<Animator>()), ("targetSprite", Make("Sprite", target).transform),
            ("countTxt", AddText("Count", target, "")));
        GameObject manager = Make("GameManager"), pause = Make("PauseBtn");
        PauseBtn pauseBtn = pause.AddComponent<PauseBtn>();
        Add<GameManager>(manager, ("scoreTxt", AddText("Score", manager, "")), ("targetText", AddText("SpawnCD", manager, "")),
            ("heartSlider", AddSlider("Hearts", manager, 0, 5)), ("defeat", pauseBtn), ("targetPrefab", target));
        // Four walls 1 thick at ±17.5 enclose a 36×36 square around the origin.
        AddTrigger("WorldBound", 0, 17.5f, 36, 1);
        AddTrigger("WorldBound", 0, -17.5f, 36, 1);
        AddTrigger("WorldBound", -17.5f, 0, 1, 36);
        AddTrigger("WorldBound", 17.5f, 0, 1, 36);

        // A bubble prefab with no gravity and a 0.5 box; the pool is given it with size 10.
        GameObject bubble = Engine.Prefab(AddBody("Bubble", "Bubble", 0, 0.5f));
        bubble.AddComponent<Animator>();
        bubble.AddComponent<RandomBubble>();
        Add<FrequencyMove>(bubble, ("speed", 1f));
        Add<BubblePool>(Make("BubblePool"), ("prefab", bubble), ("poolSize", 10));

        var guns = new BubbleGun[6];
        for (int i = 0; i < guns.Length; i++)
        {
            // Gives x = -5, -3, -1, 1, 3, 5, with every gun at y -4.
            float x = 2 * i - 5;
            GameObject gun = Make(i == 0 ? "Gun" : $"Gun ({i})", null, x, -4);
            gun.AddComponent<Collider2D>();
            Animator animator = gun.AddComponent<Animator>();
            // The two muzzles sit 0.3 to either side of the gun and 0.8 above it.
            Transform[] muzzles = { Make("Muzzle", gun, x - 0.3f, -3.2f).transform, Make("Muzzle", gun, x + 0.3f, -3.2f).transform };
            guns[i] = Add<BubbleGun>(gun, ("shootPosition", muzzles), ("numberOfBubbles", 3f), ("speed", 5f));
            gun.AddComponent<RotateGun>();
            Add<Shoot>(gun, ("anim", animator));
        }
        GameObject input = Make("InputHandler");
        // Every click runs OnClickGun on the handler, which holds all six guns.
        input.AddComponent<PlayerInput>().onClick = Add<InputHandler>(input, ("bubbleGun", guns)).OnClickGun;

        AddButton("Pause", pause, pauseBtn.PauseGame);
        GameObject pausePanel = Make("PausePanel", pause), defeatPanel = Make("DefeatPanel", pause);
        GameObject pausePanel2 = Make("PausePanel2", pausePanel), settingsPanel = Make("SettingsPanel", pausePanel);
        AddButton("Resume", pausePanel2, pauseBtn.ResumeGame);
        AddButton("Settings", pausePanel2, pauseBtn.Settings);
        AddButton("Exit", pausePanel2, pauseBtn.Exit);
        AddSettings(settingsPanel, "Close", pauseBtn.CloseSettings);
        AddText("Text", defeatPanel, "You lose!");
        AddButton("Exit", defeatPanel, pauseBtn.Exit);
        Set(pauseBtn, ("pausePanel", pausePanel), ("pausePanel2", pausePanel2), ("settingsPanel", settingsPanel), ("defeatPanel", defeatPanel));
        // As in Home, these panels are hidden while loading, so they stay asleep until shown.
        pausePanel.SetActive(false);
        settingsPanel.SetActive(false);
        defeatPanel.SetActive(false);
    }

    private static void Sandbox()
    {
        // The only body here with gravity; force and range are handed to FallingGuy.
        Add<FallingGuy>(AddBody("Guy", "Untagged", 1, 1), ("force", 1f), ("range", 1f));
        AddTrigger("DeathArea", 0, -7.5f, 40, 4);
        AddTrigger("Win", 0, -3, 40, 1);
        AddTrigger("Bubble", 0, 0, 1, 1);

        // A prefab without a collider, so bullets never take part in overlap messages.
        GameObject bullet = Engine.Prefab(Make("Bullet"));
        Add<Bullet>(bullet, ("riseSpeed", 2f), ("speedAmplitude", 1f), ("speedFrequency", 5f));
        GameObject shooter = Make("Shooter", null, -10, 0), shooting = Make("Shooting", shooter, -10, 0);
        // The fire position is Shooting's own transform, at (-10, 0).
        Add<Shooting>(shooting, ("_bulletPrefabs", bullet), ("firePos", shooting.transform), ("coolDown", 4f), ("maxAngle", 60f), ("numberOfBullet", 3));
        Add<Shooter>(shooter, ("_keyCode", KeyCode.F));
        Make("ObjectPoolManager").AddComponent<ObjectPoolManager>();

        GameObject sample = Make("DropdownSample");
        // One dropdown starts at option 0; the other starts at -1, with nothing selected.
        DropdownSample dropdowns = Add<DropdownSample>(sample, ("text", AddText("Text", sample, "")),
            ("dropdownWithoutPlaceholder", Add<TMP_Dropdown>(Make("DropdownWithoutPlaceholder", sample), ("value", 0))),
            ("dropdownWithPlaceholder", Add<TMP_Dropdown>(Make("DropdownWithPlaceholder", sample), ("value", -1))));
        AddButton("Submit", sample, dropdowns.OnButtonClick);
    }
}
