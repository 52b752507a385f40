// The host's part that Unity plays: builds the objects each scene holds, runs frames through the
// stand-in and turns typed commands into the events Unity would send.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using achievement_system;
using game_core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Printed by Main instead of the state line whenever Command rejects a line.
    /// </summary>
    public const string Commands = "commands: throttle, brake, release, gear, axis V, pause, resume, wait N, click N, select";

    /// <summary>
    /// The objects of the level scene by name, hidden ones too.
    /// </summary>
    public static Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

    /// <summary>
    /// A new run on the select screen.
    /// </summary>
    public static void Start()
    {
        // Reset first so the run starts with no objects or saved progress; the builder must be set
        // before LoadScene, which calls it once the old objects are dropped.
        Engine.Reset();
        Engine.sceneBuilder = Build;
        SceneManager.LoadScene("select");
    }

    /// <summary>
    /// Any name but "select" must be "level_" plus an integer: "level_3" builds level 3, while any
    /// other name makes Substring or int.Parse throw.
    /// </summary>
    static void Build(string sceneName)
    {
        built.Clear();
        if (sceneName == "select")
            BuildSelect();
        else
            BuildLevel(int.Parse(sceneName.Substring("level_".Length)));
    }

    /// <summary>
    /// A later object with the same name replaces the entry, so on the select screen repeated names
    /// such as bodyOpen keep only the last one made, and ShowButton walks the hierarchy instead.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0f)
    {
        GameObject made = new GameObject(name);
        if (parent != null)
            made.transform.parent = parent;
        made.transform.position = new Vector3(x, 0f, 0f);
        built[name] = made;
        return made;
    }

    static void BuildSelect()
    {
        for (int level = 1; level <= 3; level++)
        {
            GameObject button = Make("level" + level);
            Transform open = Make("bodyOpen", button.transform).transform;
            Make("NumberLevel", open).AddComponent<Text>();
            Make("Time", open).AddComponent<Text>();
            for (int star = 1; star <= 3; star++)
                Make("Star" + star, open).AddComponent<Image>();
            Make("NumberLevel", Make("bodyLocked", button.transform).transform).AddComponent<Text>();
            button.AddComponent<selectButtonBehaviour>().Init(level);
        }
    }

    /// <summary>
    /// The car at 0 faces the parking spot at 10 and a wall at 18. Odd levels have a gearbox and
    /// a timer; even ones have no gearbox object and drive on the pedals alone.
    /// </summary>
    static void BuildLevel(int level)
    {
        GameObject car = Make("car");
        // achievement reacts only to Player-tagged objects, so this tag lets the spot count the
        // car.
        car.tag = "Player";
        // With drag 1, each 1/60 s frame divides the velocity by 1 + 1/60, about 1.6 percent less
        // per frame when no force acts.
        car.AddComponent<Rigidbody2D>().drag = 1f;
        car.AddComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
        car.AddComponent<carBehaviour>();
        car.AddComponent<ackMotorBehaviour>();
        Make("throttle").AddComponent<throttleBehaviour>();
        Make("brake").AddComponent<throttleBehaviour>().negative = true;
        // Only levels 1 and 3 get a gearbox; on level 2 the gear command does nothing and Show
        // prints pedals.
        if (level % 2 == 1)
            Make("gearbox").AddComponent<gearBehaviour>();
        Make("audio_throttle").AddComponent<AudioSource>();
        Make("pauseMenu");
        Make("gameOverMenu");
        Transform completedMenu = Make("levelCompletedMenu").transform;
        for (int star = 1; star <= 3; star++)
            Make("star_" + star, completedMenu);
        Make("timer").AddComponent<Text>();

        GameObject camera = Make("camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        SmoothCamera2D follow = camera.AddComponent<SmoothCamera2D>();
        follow.target = car.transform;
        follow.limitsOnX = new Vector2(0f, 12f);
        follow.limitsOnZ = new Vector2(-10f, -10f);

        // Boxes overlap when their centres are closer than half their summed sizes: the 2-wide car
        // touches this 4-wide spot for x between 7 and 13, and the wall for x between 15 and 21.
        GameObject spot = Make("spot", null, 10f);
        BoxCollider2D spotBox = spot.AddComponent<BoxCollider2D>();
        spotBox.size = new Vector2(4f, 2f);
        spotBox.isTrigger = true;
        spot.AddComponent<achievement>().weight = 2000;
        Make("wall", null, 18f).AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);

        // Inactive until its fields are set, as a loaded scene enables it with them.
        GameObject game = Make("game");
        game.SetActive(false);
        game.AddComponent<GameBehaviour>().activeTime = level % 2 == 1;
        game.SetActive(true);
    }

    /// <summary>
    /// GameObject.Find skips inactive objects, so a command aimed at a hidden or absent object gets
    /// null here and, through ?., does nothing while still counting as a known command.
    /// </summary>
    static T Find<T>(string name) where T : Component
    {
        GameObject found = GameObject.Find(name);
        return found == null ? null : found.GetComponent<T>();
    }

    /// <summary>
    /// Delivers one typed command; false when it is unknown. Hidden buttons take no clicks.
    /// </summary>
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        float number;
        // With no second word the argument is empty and parsing fails, so axis, wait and click
        // without a number fall to the default case and are rejected.
        bool hasNumber = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        switch (words.FirstOrDefault())
        {
            case "throttle":
                Find<throttleBehaviour>("throttle")?.OnClickDown();
                break;
            case "brake":
                Find<throttleBehaviour>("brake")?.OnClickDown();
                break;
            case "release":
                Find<throttleBehaviour>("throttle")?.OnClickUp();
                Find<throttleBehaviour>("brake")?.OnClickUp();
                break;
            case "gear":
                Find<gearBehaviour>("gearbox")?.OnClick();
                break;
            case "axis" when hasNumber:
                Engine.SetAxis("Vertical", number);
                break;
            case "pause":
                TimeManager.isPaused = true;
                break;
            case "resume":
                TimeManager.isPaused = false;
                break;
            case "wait" when hasNumber:
                // The count is compared as a float, so wait 2.5 runs three frames and a zero or
                // negative count runs none.
                for (int frame = 0; frame < number; frame++)
                    Engine.Frame(1f / 60f);
                break;
            case "click" when hasNumber:
                // The float becomes text again: click 2 finds level2, while click 2.5 looks for
                // level2.5 and does nothing.
                Find<selectButtonBehaviour>("level" + number)?.OnClick();
                break;
            case "select":
                // There is no Engine.Reset here, unlike Start, so saved progress survives the
                // return to the select screen.
                LevelManager.Load("select");
                break;
            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// One line of what a player would see.
    /// </summary>
    public static string Show()
    {
        string scene = SceneManager.GetActiveScene().name;
        if (scene == "select")
            return scene + string.Concat(Enumerable.Range(1, 3).Select(ShowButton));
        // Read from built rather than found, since hidden menus and the timer are invisible to
        // GameObject.Find.
        Rigidbody2D car = built["car"].GetComponent<Rigidbody2D>();
        gearBehaviour gear = built.ContainsKey("gearbox") ? built["gearbox"].GetComponent<gearBehaviour>() : null;
        string menus = string.Join(",", new[] { "pauseMenu", "gameOverMenu", "levelCompletedMenu" }.Where(m => built[m].activeSelf));
        // A hidden timer shows off; a star shows * only while both it and the completed menu are
        // active.
        return string.Format(CultureInfo.InvariantCulture, "{0} x {1:0.00} speed {2:0.00} {3} pitch {4:0.00} timer {5} menus [{6}] stars {7}",
            scene, car.transform.position.x, car.velocity.magnitude, gear == null ? "pedals" : (gear.gearFlag ? "forward" : "reverse"),
            built["audio_throttle"].GetComponent<AudioSource>().pitch, built["timer"].activeSelf ? built["timer"].GetComponent<Text>().text : "off",
            menus, string.Concat(Enumerable.Range(1, 3).Select(s => built["star_" + s].activeInHierarchy ? "*" : "-")));
    }

    static string ShowButton(int level)
    {
        // A button counts as locked when bodyOpen's own flag is off, and a star counts as lit only
        // while its color is exactly white, the Image default.
        Transform button = GameObject.Find("level" + level).transform;
        Transform open = button.Find("bodyOpen");
        if (!open.gameObject.activeSelf)
            return " [" + button.Find("bodyLocked").Find("NumberLevel").GetComponent<Text>().text + " locked]";
        return " [" + open.Find("NumberLevel").GetComponent<Text>().text + " open " + open.Find("Time").GetComponent<Text>().text + " "
            + string.Concat(Enumerable.Range(1, 3).Select(s => open.Find("Star" + s).GetComponent<Image>().color.Equals(Color.white) ? "*" : "-")) + "]";
    }
}

public static class Program
{
    public static void Main()
    {
        // Makes the level name that click builds from a float, and all other culture-dependent
        // formatting, use a dot on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Start();
        Console.WriteLine(Scenes.Show());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Scenes.Command(line) ? Scenes.Show() : Scenes.Commands);
    }
}
