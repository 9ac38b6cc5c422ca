/*
 * Runs the game with no editor and no engine loop, driven by text commands. The static constructor
 * registers the two scene builders. Boot loads the first scene and returns its screen, and Main
 * then passes each typed line to Play until input ends or the game asks to quit. Play turns a
 * command into a button's click listeners or a key press, carries it out, runs one frame (two when
 * that frame loaded a scene) and prints the screen. BuildMenu and BuildLevel assemble each scene
 * by hand from GameObjects and fill the managers' fields with prefabs. Screen reads the managers'
 * static instances back out as lines: HUD texts, store items, placed machines, wires, indicator
 * count and open panels.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part. It builds the menu and level scenes and their prefabs as the
/// editor would, then plays them from typed commands, one frame a command.
/// </summary>
public static class Program
{
    /// <summary>
    /// Registration order fixes the build indices: Menu becomes index 0, the scene Boot loads, and
    /// Level becomes index 1.
    /// </summary>
    static Program()
    {
        SceneManager.AddScene("Menu", BuildMenu);
        SceneManager.AddScene("Level", BuildLevel);
    }

    public static void Main()
    {
        Console.Write(Boot());
        string line;
        // The quit check comes first, so no further line is read after a Quit command; a null from
        // ReadLine means the input has ended.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            Console.Write(Play(line));
        }
    }

    /// <summary>
    /// Loads scene 0 and returns the screen.
    /// </summary>
    public static string Boot()
    {
        // LoadScene only marks the scene as pending; it is torn down and rebuilt at the end of the
        // frame that Frame runs.
        SceneManager.LoadScene(0);
        return Frame();
    }

    /// <summary>
    /// Carries out one command, runs a frame and returns the screen, or the line saying why the
    /// command can't be carried out. What a script throws is logged and play goes on.
    /// </summary>
    public static string Play(string command)
    {
        Action act;
        try
        {
            // Empty entries are dropped, so extra spaces between words don't shift the arguments;
            // an empty command leaves no words, and words[0] then throws IndexOutOfRangeException,
            // which is caught below.
            act = Command(command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // A word that is not a number, a missing word or grid index out of range, a store
            // index past the end (ElementAt's ArgumentOutOfRangeException) and an unknown key name
            // (Enum.Parse's ArgumentException) all end up like an unknown command.
            act = null;
        }
        if (act == null)
        {
            return "cannot carry out: " + command + "\n";
        }
        try
        {
            // Even when the action throws, a frame is still run, so the screen shows whatever
            // state the listeners left behind.
            act();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        return Frame();
    }

    /// <summary>
    /// Resolves the words to an action without running it: click, store and press find a Button
    /// whose onClick becomes the action, and key returns a key press. An unknown verb, a manager
    /// that isn't loaded, a store panel other than power or signal, or no matching button all give
    /// null.
    /// </summary>
    static Action Command(string[] words)
    {
        Button button = null;
        switch (words[0])
        {
            case "click":
                if (GridManager.instance != null)
                {
                    // Example: "click 3 4" takes gridSlots[3, 4]; the first number indexes the
                    // array's first dimension and the second its second.
                    button = GridManager.instance.gridSlots[int.Parse(words[1]), int.Parse(words[2])].GetComponent<Button>();
                }
                break;
            case "store":
                if (StoreManager.instance != null && (words[1] == "power" || words[1] == "signal"))
                {
                    var panel = words[1] == "power" ? StoreManager.instance.powerGeneratorParent : StoreManager.instance.waveGeneratorParent;
                    // Children are counted in the panel's order, which is the same numbering
                    // Screen prints, so "store signal 4" is the fifth item under the signal panel.
                    button = panel.transform.Cast<Transform>().ElementAt(int.Parse(words[2])).GetComponent<Button>();
                }
                break;
            case "press":
                // Only buttons on active objects are found, and the first whose object name
                // matches wins, so "press Connect" reaches the SlotMenu button only while that
                // menu is open.
                button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == words[1]);
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                // The key is only recorded here; scripts see it through Input.GetKeyDown during
                // the frame Frame runs next.
                return () => Input.PressKey(key);
        }
        // Invoking onClick fires every listener the button holds at the moment of the call.
        return button == null ? null : (Action)button.onClick.Invoke;
    }

    /// <summary>
    /// Runs one frame, and one more when it loaded a scene, so the new scene shows.
    /// </summary>
    static string Frame()
    {
        // The frame that loads a scene builds it at its very end, so the new scene's Start and
        // Update only run in the second frame.
        if (Engine.RunFrame())
        {
            Engine.RunFrame();
        }
        return Screen();
    }

    static string Screen()
    {
        var screen = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        // With no grid the level isn't loaded (the menu is showing), so only the scene line is
        // printed.
        if (GridManager.instance == null)
        {
            return screen.ToString();
        }
        // Each text joined here belongs to one of the LinkIntToUIText objects that BuildLevel
        // makes, one per Mode value.
        screen.AppendLine("hud " + string.Join(" | ", Object.FindObjectsOfType<LinkIntToUIText>().Select(link => link.uiText.text)));
        var store = StoreManager.instance;
        foreach (var panel in new[] { store.powerGeneratorParent, store.waveGeneratorParent })
        {
            int index = 0;
            foreach (Transform item in panel.transform)
            {
                var shopButton = item.GetComponent<Button>();
                // index++ numbers the items from 0 within each panel, matching the number that the
                // store command takes.
                screen.AppendLine("store " + (panel == store.powerGeneratorParent ? "power " : "signal ") + index++ + ": " +
                    shopButton.GetComponentInChildren<Text>().text + " " + shopButton.image.sprite.name);
            }
        }
        if (store.selectedStoreMachine != null)
        {
            screen.AppendLine("selected " + store.selectedStoreMachine.gameObject.name);
        }
        // Distinct keeps a slot that fills several cells of the array from being listed more than
        // once.
        foreach (var slot in GridManager.instance.gridSlots.Cast<Slot>().Distinct().Where(slot => slot.placedMachine != null))
        {
            var machine = slot.placedMachine as BaseSignalMachine;
            // A signal machine that holds a signal also prints the signal's shapes joined by "+",
            // such as "Composer RED+YELLOW".
            screen.AppendLine("machine " + Place(slot) + " " + slot.placedMachine.GetType().Name +
                (machine != null && machine.signal != null ? " " + string.Join("+", machine.signal.Shape) : ""));
        }
        foreach (var line in ConnectionManager.instance.connectionLines)
        {
            // A wire's shape is recovered by searching shapeToColor for a colour equal to the
            // line's start colour; First throws if no shape has that colour.
            var shape = Signal.shapeToColor.First(pair => pair.Value.Equals(line.lineRend.startColor)).Key;
            screen.AppendLine("wire " + Place(line.startSlot) + " -> " + Place(line.endSlot) + " " + shape);
        }
        // The number of children under the gameplay manager's object is what is printed as the
        // indicator count.
        screen.AppendLine("indicators " + GameplayManager.instance.transform.childCount);
        var screens = new[] { store.slotMenu, MenuManager.instance.pauseMenu, MenuManager.instance.winScreen, MenuManager.instance.loseScreen };
        // Each panel is listed by name when it is active itself, whatever the state of its
        // parents.
        screen.AppendLine("open " + string.Join(" ", screens.Where(s => s.activeSelf).Select(s => s.name)));
        return screen.ToString();
    }

    static string Place(Slot slot)
    {
        // The doomsday slot is printed by name rather than by a position.
        return slot.placedMachine is DoomsdayWave ? "doomsday" : slot.position.x + "," + slot.position.y;
    }

    static void BuildMenu()
    {
        var scene = new GameObject("Menu");
        // The root stays inactive while it is filled, so MenuManager's Awake waits until the scene
        // is complete and then wakes with the final SetActive.
        scene.SetActive(false);
        var menu = scene.AddComponent<MenuManager>();
        // Panel returns its buttons closed, and the menu's buttons must show at once, so the panel
        // is opened here.
        Panel("Buttons", scene, Tuple.Create("NewGame", (Action)menu.NewGame), Tuple.Create("Quit", (Action)menu.Quit)).SetActive(true);
        scene.SetActive(true);
    }

    /// <summary>
    /// Prefabs wait under an inactive holder, so only their copies wake. The scene wakes once every
    /// field is filled.
    /// </summary>
    static void BuildLevel()
    {
        var scene = new GameObject("Level");
        scene.SetActive(false);
        var prefabs = Make("Prefabs", scene);
        prefabs.SetActive(false);

        var grid = Add<GridManager>("GridManager", scene);
        grid.columnParent = Make("Columns", scene);
        grid.columnPrefab = Make("Column", prefabs);
        grid.slotPrefab = Add<Slot>("Slot", prefabs);
        grid.slotPrefab.gameObject.AddComponent<Button>();
        grid.finalMachine = Add<Slot>("DoomsdaySlot", prefabs);
        grid.finalMachine.gameObject.AddComponent<Button>();
        // The doomsday slot prefab carries its DoomsdayWave as a child object: cost 0, power cost
        // 0, one input and no output.
        grid.finalMachine.placedMachine = Machine<DoomsdayWave>("DoomsdayWave", grid.finalMachine.gameObject, 0, 0, 1, 0);

        var store = Add<StoreManager>("StoreManager", scene);
        var station = Machine<PowerStation>("PowerStation", prefabs, 100, 0, 0, 0);
        // Machine sets every type to Signal, so the station's type and its power output are
        // overwritten afterwards.
        station.machineType = MachineType.Power;
        station.powerGen = 10;
        store.machinePrefabs = new MachineBase[]
        {
            station,
            Generator(prefabs, SignalShape.RED), Generator(prefabs, SignalShape.YELLOW), Generator(prefabs, SignalShape.BLUE),
            Machine<Composer>("Composer", prefabs, 80, 3, 3, 1), Machine<Summer>("Summer", prefabs, 80, 3, 3, 1),
            Machine<FreqBooster>("FreqBooster", prefabs, 60, 2, 1, 1), Machine<FreqDamper>("FreqDamper", prefabs, 60, 2, 1, 1),
        };
        store.shopButtonPrefab = Add<Button>("ShopButton", prefabs);
        store.shopButtonPrefab.gameObject.AddComponent<Image>();
        // The shop button prefab has an Image and a child Label text; Screen reads both back from
        // each store item.
        Add<Text>("Label", store.shopButtonPrefab.gameObject);
        store.powerGeneratorParent = Make("PowerStore", scene);
        store.waveGeneratorParent = Make("SignalStore", scene);
        // The slot menu's buttons call the store's Move, Refund and ConnectWires, and the press
        // command reaches them by the names Move, Refund and Connect.
        store.slotMenu = Panel("SlotMenu", scene, Tuple.Create("Move", (Action)store.Move), Tuple.Create("Refund", (Action)store.Refund),
            Tuple.Create("Connect", (Action)store.ConnectWires));

        var wiring = Add<ConnectionManager>("ConnectionManager", scene);
        wiring.slotOverlay = Make("SlotOverlay", scene);
        wiring.slotOverlay.SetActive(false);
        wiring.connectionLineRendPrefab = Add<LineRenderer>("Wire", prefabs);
        wiring.inputOpenPrefab = Make("InputOpen", prefabs);
        wiring.outputOpenPrefab = Make("OutputOpen", prefabs);

        Add<PowerManager>("PowerManager", scene);
        Add<GameplayManager>("GameplayManager", scene);
        var menu = Add<MenuManager>("MenuManager", scene);
        // Restart and Menu are shared by the pause, win and lose panels; each Panel call adds its
        // own Button under its own panel, wired to the same call.
        Tuple<string, Action> restart = Tuple.Create("Restart", (Action)menu.ReloadScene), toMenu = Tuple.Create("Menu", (Action)menu.QuitToMenu);
        menu.pauseMenu = Panel("PauseMenu", scene, Tuple.Create("Resume", (Action)menu.PauseScreen), restart, toMenu, Tuple.Create("Quit", (Action)menu.Quit));
        menu.winScreen = Panel("WinScreen", scene, restart, toMenu);
        menu.loseScreen = Panel("LoseScreen", scene, restart, toMenu);

        var hud = Make("Hud", scene);
        // One HUD text per Mode value, named after it; the link is handed its Text and mode
        // directly.
        foreach (LinkIntToUIText.Mode mode in Enum.GetValues(typeof(LinkIntToUIText.Mode)))
        {
            var text = Add<Text>(mode.ToString(), hud);
            var link = text.gameObject.AddComponent<LinkIntToUIText>();
            link.uiText = text;
            link.mode = mode;
        }
        scene.SetActive(true);
    }

    static Generator Generator(GameObject prefabs, SignalShape shape)
    {
        var generator = Machine<Generator>("Generator" + shape, prefabs, 50, 2, 0, 1);
        // Each generator prefab is named after its shape, for example "GeneratorRED", and carries
        // its own Signal of that shape.
        generator.signal = new Signal(shape, 500);
        return generator;
    }

    /// <summary>
    /// A machine prefab with its connections, inputs first, and a blank picture named after it.
    /// </summary>
    static T Machine<T>(string name, GameObject parent, int cost, int powerCost, int inputs, int outputs) where T : MachineBase, new()
    {
        var machine = Add<T>(name, parent);
        machine.machineType = MachineType.Signal;
        machine.cost = cost;
        // Example: with inputs 3 and outputs 1, indices 0 to 2 are primary WEST inputs and index 3
        // is a primary EAST output, all with a default IntVector2 and owned by the machine.
        machine.connections = Enumerable.Range(0, inputs + outputs).Select(i => new Connection(i < inputs ? ConnectionType.INPUT : ConnectionType.OUTPUT,
            ConnectionPriority.PRIMARY, i < inputs ? Direction.WEST : Direction.EAST, new IntVector2(), machine)).ToArray();
        // Screen prints this sprite's name to identify each store item.
        machine.gameObject.AddComponent<Image>().sprite = new Sprite { name = name };
        var signalMachine = machine as BaseSignalMachine;
        if (signalMachine != null)
        {
            // Types that aren't a BaseSignalMachine ignore the powerCost argument.
            signalMachine.powerCost = powerCost;
        }
        return machine;
    }

    /// <summary>
    /// A closed panel of buttons, each wired to its call as the editor would.
    /// </summary>
    static GameObject Panel(string name, GameObject parent, params Tuple<string, Action>[] buttons)
    {
        var panel = Make(name, parent);
        foreach (var item in buttons)
        {
            var button = Add<Button>(item.Item1, panel);
            button.gameObject.AddComponent<Image>();
            // Listeners are kept as given, so several buttons can share one call, as Restart and
            // Menu do.
            button.onClick.AddListener(item.Item2);
        }
        panel.SetActive(false);
        return panel;
    }

    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static GameObject Make(string name, GameObject parent)
    {
        var made = new GameObject(name);
        // Passing false keeps the default local position; SetParent also wakes the object if its
        // new parent is active.
        made.transform.SetParent(parent.transform, false);
        return made;
    }
}
