// The start: does the engine's part for the scripts in src/. It builds the scene from plain
// placeholders (the engine's scene file is not part of these sources), starts the network as the
// networking library's own start buttons would, and turns typed commands into input, one a frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Every object made by Root is kept here, so that the build step can activate them all at once
    /// after their fields are set; Build clears it first.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Set only by BuildNetwork; the join command uses it.
    /// </summary>
    static NetworkStart manager;

    /// <summary>
    /// Ends the command loop in Main; it is set through Application.quitting and cleared again by
    /// Build.
    /// </summary>
    public static bool quit;

    /// <summary>
    /// Runs once per process, so the quitting handler is added only once however often Build is
    /// called.
    /// </summary>
    static Example()
    {
        Application.quitting += () => quit = true;
    }

    /// <summary>
    /// The first argument picks the mode (host when none is given), then each input line is one
    /// command until input ends or quit is set.
    /// </summary>
    public static void Main(string[] args)
    {
        Build(args.Length > 0 ? args[0] : "host");
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    // mode: host, client or solo. Ends with the first frame drawn.
    public static void Build(string mode)
    {
        // Clears static state a previous Build left behind (engine objects, input, server, client,
        // prefab table, grid), so Build can be called again in one process.
        Engine.Reset();
        NetworkServer.Shutdown();
        NetworkClient.Shutdown();
        SpawnManager.prefabTable.Clear();
        buttonMapUI.GridSystem = null;
        roots.Clear();
        quit = false;
        if (mode == "solo")
        {
            BuildSolo();
        }
        else
        {
            BuildNetwork(mode == "host");
        }
        // Start runs only inside a frame, so this frame readies every behaviour before the first
        // command.
        Engine.Frame(null);
    }

    static void BuildSolo()
    {
        GameObject camera = Root("Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 20, 0);
        // 90 degrees about x turns the camera's forward (0, 0, 1) to (0, -1, 0), so from 20 units
        // up it looks straight down at the ground.
        camera.transform.eulerAngles = new Vector3(90, 0, 0);
        camera.AddComponent<Camera>();
        GameObject indicator = Root("indicator");
        indicator.transform.localScale = new Vector3(1, .05f, 1);
        objectSelection2 editor = Root("Editor").AddComponent<objectSelection2>();
        editor.arrow = Root("arrow");
        editor.indicator = indicator;
        editor.gridSize = 1;
        Palette("floor", "wall");
        // Awake runs here, after every field above has been set.
        roots.ForEach(root => root.SetActive(true));
    }

    static void BuildNetwork(bool host)
    {
        // The templates sit under this inactive object, so they never get Awake, Start or Update
        // and Find does not see them; their own active flag stays true, so their copies come out
        // active.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject newArea = Child("newArea", prefabs);
        newArea.AddComponent<ObjectPrefab>().prefabName = "newArea";
        newArea.AddComponent<NetworkIdentity>();
        newArea.AddComponent<ChildManager>();
        List<GameObject> pieces = new List<GameObject> { newArea };
        // Each entry is "name tag": "knight token" makes an object named knight tagged token. The
        // cube entry comes last, which is what pieces.Last() picks below.
        foreach (string kind in new[] { "floor floor", "wall wall", "knight token", "onGround onGround", "lore lore", "cube Untagged" })
        {
            pieces.Add(Piece(kind.Split(' ')[0], kind.Split(' ')[1], prefabs));
        }
        GameObject selector = Child("selector", prefabs);
        Child("indicator", selector).transform.localScale = new Vector3(1, .05f, 1);
        Child("arrow", Child("arrowHolder", selector));
        GameObject player = Child("player", prefabs);
        player.AddComponent<NetworkIdentity>();
        player.AddComponent<PlayerManager>();
        objectSelection editor = player.AddComponent<objectSelection>();
        editor.selector = selector;
        editor.gridSize = 1;
        player.AddComponent<PlayerManager_Test>().cubePrefab = pieces.Last();

        manager = Root("NetworkManager").AddComponent<NetworkStart>();
        manager.playerPrefab = player;
        // The list given to SpawnManager holds newArea first, then the six tagged pieces.
        Root("SpawnManager").AddComponent<SpawnManager>().prefabs = pieces;
        GameObject lighting = Root("Lighting");
        foreach (string light in new[] { "Day", "Night", "Dawn", "Bloodmoon" })
        {
            // Of the four lighting children only Day starts active.
            Child(light, lighting).SetActive(light == "Day");
        }
        // Not made through Root, so it is not activated with the roots and stays inactive until
        // something else activates it.
        GameObject grid = new GameObject("GridLines");
        grid.SetActive(false);

        GameObject rig = Root("CameraRig");
        rig.AddComponent<cameraController>();
        foreach (string name in new[] { "Camera", "Camera2" })
        {
            GameObject camera = Child(name, rig);
            camera.tag = "MainCamera";
            camera.transform.localEulerAngles = new Vector3(90, 0, 0);
            camera.AddComponent<Camera>();
            // Both cameras carry the MainCamera tag, but only the active one is found, so
            // Camera.main is Camera until Camera2 is activated.
            camera.SetActive(name == "Camera");
        }
        rig.transform.position = new Vector3(0, 20, 0);

        GameObject canvas = Root("Canvas");
        canvas.AddComponent<SetUI>();
        // Each entry is "button mode": "Fill fill" makes a button named Fill with newMode "fill".
        // "Unset" has no second word, so ElementAtOrDefault gives it a null newMode.
        string[] modes = { "Random random", "Rerandom rerandom", "Fill fill", "InGroup ingroup", "Left left", "Right right", "Delete delete", "Lowest lowest", "Low low", "More more", "Most most", "Day day", "Night night", "Dawn/Evening dawn/evening", "Bloodmoon bloodmoon", "Grid grid", "Unset" };
        foreach (string mode in modes)
        {
            GameObject button = Child(mode.Split(' ')[0], canvas);
            buttonMapUI map = button.AddComponent<buttonMapUI>();
            map.UserButton = button.AddComponent<Button>();
            map.Lighting = lighting;
            map.grid = grid;
            map.newMode = mode.Split(' ').ElementAtOrDefault(1);
        }
        GameObject knight = Child("Knight", canvas);
        knight.AddComponent<Button>().onClick.AddListener(knight.AddComponent<knightButton>().addKnight);
        GameObject quitButton = Child("Quit", canvas);
        quitButton.AddComponent<Button>().onClick.AddListener(quitButton.AddComponent<QuitScript>().Quit);
        Root("AssetCanvas");

        GameObject assign = Root("PlayerAssignUI");
        // RectTransform is passed as a type so the object gets a RectTransform, which the cast to
        // set sizeDelta needs.
        GameObject menu = new GameObject("Menu", typeof(RectTransform));
        menu.transform.SetParent(assign.transform);
        ((RectTransform)menu.transform).sizeDelta = new Vector2(160, 30);
        menu.AddComponent<Dropdown>();
        PlayerAssignUI assignUI = assign.AddComponent<PlayerAssignUI>();
        // Sets the private menu field by reflection, so a rename of that field makes this lookup
        // return null.
        typeof(PlayerAssignUI).GetField("menu", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(assignUI, menu);
        assignUI.Xbuffer = 1;
        assignUI.Ybuffer = 1;

        List<GameObject> palette = Palette("floor", "wall", "onGround", "lore");
        roots.ForEach(root => root.SetActive(true));
        if (host)
        {
            manager.StartHost();
            // Authority is given to NetworkClient.connection, so this has to follow StartHost,
            // which sets up the host's own client.
            palette.ForEach(piece => piece.GetComponent<NetworkIdentity>().AssignClientAuthority(NetworkClient.connection));
        }
        else
        {
            manager.StartClient();
        }
    }

    // Scene roots are built inactive and activated together, so Awake sees their fields set.
    static GameObject Root(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        roots.Add(root);
        return root;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static GameObject Piece(string name, string tag, GameObject parent)
    {
        // A null parent makes the piece a scene root, as the palette does; otherwise it becomes a
        // template under Prefabs.
        GameObject piece = parent == null ? Root(name) : Child(name, parent);
        piece.tag = tag;
        // The centre is half a unit up, so the unit box spans y 0 to 1 and sits on the ground
        // plane.
        piece.AddComponent<BoxCollider>().center = new Vector3(0, .5f, 0);
        piece.AddComponent<ObjectPrefab>().prefabName = name;
        piece.AddComponent<NetworkIdentity>();
        return piece;
    }

    // Pieces to pick from, in a row at z = -8 from x = -6.
    static List<GameObject> Palette(params string[] kinds)
    {
        List<GameObject> palette = new List<GameObject>();
        for (int i = 0; i < kinds.Length; i++)
        {
            palette.Add(Piece(kinds[i], kinds[i], null));
            // x = -6 + 2 * i puts four pieces at -6, -4, -2 and 0.
            palette[i].transform.position = new Vector3(-6 + 2 * i, 0, -8);
        }
        return palette;
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without running a frame.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        // Stays null except for click and choose, whose actions run inside the frame after Start
        // and before Update.
        Action events = null;
        switch (words[0])
        {
            case "show":
                // Only active roots are listed; show, join, key and frames return early and run no
                // frame of their own here.
                foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                {
                    Show(root, "");
                }
                return;
            case "join":
                manager.OnServerAddPlayer(new NetworkConnection());
                return;
            case "point":
                // Moves the mouse over the ground point (x, 0, z): with the camera at (0, 20, 0)
                // looking down, point 0 0 maps to screen (960, 540).
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), 0, Number(words[2])));
                break;
            case "press":
            case "release":
                // The button counts as down or up only in the frame that follows, and only if its
                // state changed.
                Input.SetMouseButton(int.Parse(words[1]), words[0] == "press");
                break;
            case "key":
                Input.SetKey(words[1], true);
                // A key is held for the given number of frames (one by default). GetKeyDown is
                // true only in the first of them, and the key is released with no frame after it.
                Frames(words.Length > 2 ? int.Parse(words[2]) : 1);
                Input.SetKey(words[1], false);
                return;
            case "click":
                events = () => GameObject.Find(words[1]).GetComponent<Button>().onClick.Invoke();
                break;
            case "choose":
                events = () => GameObject.Find(words[1]).GetComponent<Dropdown>().value = int.Parse(words[2]);
                break;
            case "frames":
                Frames(int.Parse(words[1]));
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // Point, press, release, click and choose each run exactly one frame.
        Engine.Frame(events);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(null);
        }
    }

    static void Show(Transform t, string indent)
    {
        NetworkIdentity identity = t.GetComponent<NetworkIdentity>();
        // An identity with netId 0 adds nothing to the line; the owner is the player netId of the
        // identity's client connection, or none.
        string network = identity == null || identity.netId == 0 ? ""
            : " netId " + identity.netId + " owner " + (identity.connectionToClient?.identity?.netId.ToString() ?? "none");
        Console.WriteLine($"{indent}{t.gameObject.name} [{t.tag}] pos {Text(t.position)} rot {Text(t.eulerAngles)} scale {Text(t.lossyScale)}{network}");
        for (int i = 0; i < t.childCount; i++)
        {
            // Inactive children and all objects below them are left out of the listing.
            if (t.GetChild(i).gameObject.activeSelf)
            {
                Show(t.GetChild(i), indent + "  ");
            }
        }
    }

    static string Text(Vector3 v) => $"({Text(v.x)}, {Text(v.y)}, {Text(v.z)})";

    /// <summary>
    /// Adding 0 turns a rounded -0 into 0, so a value such as -0.001 prints as 0 and not as -0.
    /// </summary>
    static string Text(float f) => (Math.Round(f, 2) + 0).ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// Parsed with the invariant culture, so 1.5 reads the same whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
