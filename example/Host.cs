// The host: Unity's part for the game. It builds each scene's objects (what the game's scene files would
// hold; sprites, materials and clips are blank placeholders named after their field), runs frames on the
// stand-in engine in stubs/, and takes the player's input as commands typed on standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Registers the scene builders before loading "terms", because the load looks up its builder
    /// by name. It then runs commands until input ends or the game quits.
    /// </summary>
    public static void Main()
    {
        Register();
        Engine.LoadNow("terms");
        Run(Console.In);
    }

    /// <summary>
    /// Each builder creates its scene's objects when the engine loads that name. The indexer
    /// replaces earlier entries, so calling this twice does not throw.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["terms"] = Terms;
        Engine.scenes["preloader"] = Preloader;
        Engine.scenes["menu"] = Menu;
        Engine.scenes["mode"] = Mode;
        Engine.scenes["options"] = Options;
        Engine.scenes["cars"] = Cars;
        Engine.scenes["game"] = Game;
        Engine.scenes["final"] = Final;
        Engine.scenes["garage"] = Garage;
    }

    /// <summary>
    /// Application.quit is tested before each read, so once a command makes the game quit, no
    /// further line is consumed.
    /// </summary>
    public static void Run(TextReader input)
    {
        string line;
        while (!Application.quit && (line = input.ReadLine()) != null)
        {
            // Empty entries are dropped, so repeated spaces are harmless. Words after the second
            // are ignored.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with '#' are comments.
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            // A missing argument becomes "", which int.Parse and float.Parse reject with a
            // FormatException.
            string arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "click": Click(arg); break;
                case "frames":
                    // "frames 3" runs up to three frames and stops early if a frame quits. Zero or
                    // a negative count runs none.
                    for (int i = int.Parse(arg); i > 0 && !Application.quit; i--)
                        Engine.Frame();
                    break;
                // The key is added before the frame so that frame sees the press. Enum.Parse here
                // is case-sensitive, so the name must match a KeyCode member exactly.
                case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(arg)); Engine.Frame(); break;
                case "swipe": Swipe(Number(arg)); break;
                // Only x is set, and no frame runs, so the tilt (like "axis") takes effect on the
                // next "frames" or other frame-running command.
                case "tilt": Input.acceleration = new Vector3(Number(arg), 0, 0); break;
                case "axis": Input.horizontal = Number(arg); break;
                case "show": Show(); break;
                default: Console.Error.WriteLine("unknown command: " + line); break;
            }
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under every locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    // What a UI button does: the public method on the live component of that type (the static one where none is live), then a frame.
    public static void Click(string typeAndMethod)
    {
        // "controlMenu.X" splits into a type name and a method name. The type is looked up by full
        // name in the assembly that holds Car.
        string[] parts = typeAndMethod.Split('.');
        Type type = typeof(Car).Assembly.GetType(parts[0]);
        // The first match in GameObject.all order wins, and subclasses of the type also match.
        Component target = GameObject.all.Where(g => g.alive).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
        try
        {
            // Invoke wraps an exception thrown by the method in another exception.
            // GetBaseException unwraps it, so Report sees the original, and the frame below still
            // runs.
            type.GetMethod(parts[1]).Invoke(target, null);
        }
        catch (Exception e)
        {
            Engine.Report(e.GetBaseException());
        }
        Engine.Frame();
    }

    public static void Swipe(float dx)
    {
        // The touch list is replaced rather than appended to. The one touch has ended and moved dx
        // horizontally.
        Input.touches = new[] { new Touch { deltaPosition = new Vector2(dx, 0), phase = TouchPhase.Ended } };
        Engine.Frame();
    }

    /// <summary>
    /// Prints the scene and time scale, then one line per live object with its position, angles and
    /// a summary of each known component.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevelName + ", timeScale " + Time.timeScale);
        foreach (GameObject go in GameObject.all.Where(g => g.alive))
        {
            string line = go.name + " " + go.transform.position + " " + go.transform.localEulerAngles;
            foreach (Component c in go.components)
                line += c switch
                {
                    Text t => " text=" + t.text + (t.enabled ? "" : " (hidden)"),
                    Image i => " sprite=" + i.sprite?.name + " " + i.color + (i.enabled ? " shown" : " hidden"),
                    CanvasGroup g => " alpha=" + g.alpha,
                    AudioSource a => " volume=" + a.volume + " pitch=" + a.pitch,
                    Renderer r => " material=" + r.material?.name + (r.enabled ? " shown" : " hidden"),
                    RectTransform r => " anchors=" + r.anchorMin + "-" + r.anchorMax,
                    _ => ""
                };
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// The parent is set before the position, so x and z place the object on the ground plane with
    /// y at 0.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent;
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    /// <summary>
    /// Each call makes a new object, so every component lives on its own object.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    static Image Img(string name, bool shown = true, Transform parent = null)
    {
        Image image = Add<Image>(name, parent);
        image.enabled = shown;
        return image;
    }

    /// <summary>
    /// Makes an asset that only carries a name, for fields expecting sprites, materials or clips.
    /// </summary>
    static T Blank<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    static void Box(GameObject go, float x, float z, bool trigger)
    {
        Collider collider = go.AddComponent<Collider>();
        // The box is x wide, 1.5 high and z deep.
        collider.size = new Vector3(x, 1.5f, z);
        collider.isTrigger = trigger;
    }

    static void Heading(GameObject go, string tag)
    {
        go.tag = tag;
        // Every car and traffic object gets the same yaw of 270 degrees.
        go.transform.localEulerAngles = new Vector3(0, 270, 0);
    }

    /// <summary>
    /// Shared by the menu and options scenes; it also adds a hidden "loading" image.
    /// </summary>
    static controlMenu MenuControl()
    {
        controlMenu menu = Add<controlMenu>("controlMenu");
        menu.soundOnImage = Blank<Sprite>("soundOnImage");
        menu.soundOffImage = Blank<Sprite>("soundOffImage");
        menu.checkedRadio = Blank<Sprite>("checkedRadio");
        menu.uncheckedRadio = Blank<Sprite>("uncheckedRadio");
        Img("loading", false);
        return menu;
    }

    static void Terms()
    {
        Img("loading", false);
        Add<controlTerms>("controlTerms");
    }

    static void Preloader()
    {
        Add<controlPreloader>("controlPreloader");
        Add<Lovin>("Lovin");
        // The music object also carries DontDestroy.
        Add<AudioSource>("music").gameObject.AddComponent<DontDestroy>();
        GameObject canvas = Obj("ExitCanvas");
        canvas.AddComponent<ExitScript>();
        sageata arrow = canvas.AddComponent<sageata>();
        arrow.d = Blank<Sprite>("d");
        arrow.sageataI = Blank<Sprite>("sageataI");
        // The exit canvas's panel and buttons start hidden, while its two background and arrow
        // images are shown.
        foreach (string name in new[] { "ExitPanel", "ContinueExit", "MoreGamesExit", "QuitExit", "newGameExit" })
            Img(name, false, canvas.transform);
        Img("SageataBackground", true, canvas.transform);
        Img("SageataImage", true, canvas.transform);
    }

    static void Menu()
    {
        MenuControl().linkMoreGames = "market://search?q=pub:DalvaTra";
        Add<Text>("cash");
        Transform panel = Add<CanvasGroup>("optionsPanel").transform;
        // The options panel starts fully transparent, though its buttons exist and are enabled.
        panel.GetComponent<CanvasGroup>().alpha = 0;
        foreach (string name in new[] { "soundButton", "tiltRadio", "arrowsRadio" })
            Img(name, true, panel);
        Transform buttons = Add<Butoane>("Butoane").transform;
        Img("LoadingPanel", false, buttons);
        Add<Text>("Loading...", buttons).enabled = false;
    }

    static void Mode()
    {
        Add<modeControl>("modeControl");
        Img("loading", false);
    }

    static void Options()
    {
        MenuControl();
        foreach (string name in new[] { "soundButton", "tiltRadio", "arrowsRadio" })
            Img(name);
    }

    static void Cars()
    {
        carControl cars = Add<carControl>("carControl");
        // The sprite order, charger, mercedes, lambo, matches the car names used in the game
        // scene.
        cars.carImages = new[] { Blank<Sprite>("charger"), Blank<Sprite>("mercedes"), Blank<Sprite>("lambo") };
        cars.priceMercedes = Blank<Sprite>("priceMercedes");
        cars.priceLambo = Blank<Sprite>("priceLambo");
        foreach (string name in new[] { "car", "locked", "buyButton", "selectButton" })
            Img(name);
        Add<Text>("cash");
    }

    static void Game()
    {
        // The component is named "carControl", the same name the cars scene gives its carControl
        // component.
        Car control = Add<Car>("carControl");
        control.idleBrakingLight = Blank<Material>("idleBrakingLight");
        control.activeBrakingLight = Blank<Material>("activeBrakingLight");
        control.minSpeed = 0;
        control.gameObject.AddComponent<AudioSource>();
        foreach (string name in new[] { "charger", "mercedes", "lambo" })
        {
            // All three cars start at the same spot, z -43.7, which is lane index 1 below.
            GameObject car = Obj(name, null, 0, -43.7f);
            Heading(car, "car");
            car.AddComponent<carIndividual>().crashSound = Blank<AudioClip>("crashSound");
            car.AddComponent<AudioSource>();
            Box(car, 4, 1, true);
            Transform lights = Obj("brakeLights", Obj("caroserie", car.transform).transform).transform;
            // Every brake renderer shares the one idle material object held by the control.
            Add<Renderer>("brake1", lights).material = control.idleBrakingLight;
            // The charger gets one brake light, the other cars two.
            if (name != "charger")
                Add<Renderer>("brake2", lights).material = control.idleBrakingLight;
            Obj("umbra", car.transform);
        }
        float[] lanes = { -42.48f, -43.7f, -45.33f, -46.8f };
        for (int i = 0; i < 6; i++)
        {
            // Car i sits at x = -40 - 35i in lane (i+1) % 4. For example, i = 0 gives x -40 in
            // lane -43.7, i = 3 gives x -145 in lane -42.48, and i = 5 gives x -215 in lane
            // -45.33.
            GameObject traffic = Obj("traffic" + i, null, -40 - 35 * i, lanes[(i + 1) % 4]);
            Heading(traffic, "traffic");
            traffic.AddComponent<trafficControl>().speed = 0.1f;
            Box(traffic, 4, 1, true);
            Add<Renderer>("body", traffic.transform);
        }
        Add<SmoothCamera2D>("Main Camera");
        Add<MoveMap>("road1");
        // The second road piece starts 972.65 units behind the first.
        Obj("road2", null, -972.65f).AddComponent<MoveMap>();
        // The cracked window is enabled but fully transparent.
        Img("crackedWindow").color = new Color(1, 1, 1, 0);
        Img("gameOver", false);
        // Giving "frana" a RectTransform makes Show print its anchors.
        Img("frana").gameObject.AddComponent<RectTransform>();
        foreach (string name in new[] { "left", "right", "carDamage" })
            Img(name);
        foreach (string name in new[] { "distance", "speed", "timeText", "carDamageText" })
            Add<Text>(name);
    }

    static void Final()
    {
        Add<controlFinal>("controlFinal");
        Add<inter>("inter");
        Img("loading", false);
    }

    static void Garage()
    {
        // The car's solid 4 by 4 box reaches z 398, and the rail's 1-deep box spans z 398 to 399,
        // so the two overlap by half a unit. Both are non-triggers.
        GameObject car = Obj("car", null, 0, 400);
        car.AddComponent<keepCarOnRoad>();
        Box(car, 4, 4, false);
        GameObject rail = Obj("guardRail", null, 0, 398.5f);
        rail.tag = "guardRail";
        Box(rail, 100, 1, false);
    }
}
