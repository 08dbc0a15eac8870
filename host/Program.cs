// The engine player's part, headless: registers the scenes and the prefabs that must hold a given
// game class, loads the boot scene and runs frames, reading commands from standard input or a file
// (../shared/DESIGN.md, "The host"). It holds no game logic.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds every scene and prefab from code and then drives the engine one fixed step at a time.
/// Commands arrive as text lines. Each command that acts on the scene gets exactly one frame
/// afterwards, so its effects show before the next line is read.
/// </summary>
public static class Program
{
    /// <summary>
    /// The fixed frame delta for every Engine.Frame call. "wait" turns seconds into frames by
    /// dividing by it and rounding up, so 0.05 s is 1.5 steps and becomes 2 frames.
    /// </summary>
    const float Step = 1f / 30f;
    /// <summary>The map lesson that MainGuidance.guidancePoint puts in place of the player's point (a scene setting), or -1.</summary>
    static int lesson = -1;
    /// <summary>
    /// The assembly that holds App. Panel, prefab and component classes are looked up in it by
    /// name, which is why the scene tables below can hold plain strings.
    /// </summary>
    static readonly Assembly game = typeof(App).Assembly;

    /// <summary>
    /// Each option takes its value from the next argument through ++i, so an option given last with
    /// no value throws before any setup happens. Any argument that is not an option becomes the
    /// script path, and the last such argument wins.
    /// </summary>
    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        string data = null, script = null;
        bool offline = false;
        for (int i = 0; i < args.Length; i++)
        {
            // All arguments are read before anything starts, so --data and --update take effect
            // whatever their position on the command line.
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--seed") UnityEngine.Random.generator = new System.Random(int.Parse(args[++i]));
            else if (args[i] == "--update") Servers.UpdateFolder = Path.GetFullPath(args[++i]);
            else if (args[i] == "--offline") offline = true;
            else if (args[i] == "--lesson") lesson = int.Parse(args[++i]);
            else script = args[i];
        }
        // Without --data, Engine's own persistentDataPath is kept. CreateDirectory does nothing
        // when the folder already exists.
        if (data != null) Engine.persistentDataPath = Path.GetFullPath(data);
        Directory.CreateDirectory(Engine.persistentDataPath);
        // Offline, Servers is never started and gets no state file. Servers.Stop below still runs
        // in both cases.
        if (offline) Engine.reachability = NetworkReachability.NotReachable;
        else
        {
            Servers.StateFile = Path.Combine(Engine.persistentDataPath, "servers.json");
            Servers.Start();
        }
        // The scene builders must be registered before LoadLevel can find "boot". The single frame
        // after loading lets the boot scene start up before the first command runs.
        Register();
        Engine.LoadLevel("boot");
        Engine.Frame(Step);

        // The reader is never closed; the process ends through Environment.Exit below.
        TextReader input = script == null ? Console.In : new StreamReader(script);
        string line;
        // Quit is checked before each line is read, so a quit from a command or from the game ends
        // the script even with lines left.
        while (!Engine.quitRequested && (line = input.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are skipped. Every other line is echoed with
            // "> " so the output log shows each command before what it printed.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // A failing command only prints "! " and its message. The loop goes on to the next
            // line, so one bad line does not end the run.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        Servers.Stop();
        // As when the player's process ends: the game's save thread does not keep it alive.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Runs n frames; on the clock, each takes at least its step of real time, as on a phone.</summary>
    static void Frames(int n, bool clock = false)
    {
        // The loop also stops early when quit is requested partway through, so "frames 100" may
        // run fewer frames.
        for (int i = 0; i < n && !Engine.quitRequested; i++)
        {
            long start = System.Diagnostics.Stopwatch.GetTimestamp();
            Engine.Frame(Step);
            // Left is the step minus the time this frame took. The thread sleeps only on the clock
            // and only when that time is positive; a slow frame is not made up later. Without the
            // clock, frames run back to back.
            TimeSpan left = TimeSpan.FromSeconds(Step) - System.Diagnostics.Stopwatch.GetElapsedTime(start);
            if (clock && left > TimeSpan.Zero) System.Threading.Thread.Sleep(left);
        }
    }

    /// <summary>
    /// Everything before the first space is the command, and the trimmed rest is its argument. With
    /// no space the argument is null, so "frames" with no count throws from int.Parse and Main
    /// reports it.
    /// </summary>
    static void Run(string line)
    {
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? null : line.Substring(sp + 1).Trim();
        // The frames, wait, tree and quit commands return directly. Every other command falls
        // through to the single Frames(1) at the end.
        switch (cmd)
        {
            case "frames": Frames(int.Parse(arg)); return;
            case "wait": Frames((int)Math.Ceiling(float.Parse(arg, CultureInfo.InvariantCulture) / Step), true); return;
            case "tree": Tree(arg); return;
            // Press and release both send OnPress and differ only in the bool. Click sends OnClick
            // with a null argument.
            case "click": Send(arg, "OnClick", null); break;
            case "press": Send(arg, "OnPress", true); break;
            case "over": Send(arg, "OnDragOver", null); break;
            case "release": Send(arg, "OnPress", false); break;
            case "touch":
                GameObject go = arg == null ? null : Find(arg);
                // With no argument, the tap hits no object at screen point (0,0). With an object,
                // it hits that object's position projected through the main camera, or (0,0) when
                // there is no main camera.
                Engine.Guard(() => EasyTouch.Tap(go, go != null && Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(go.transform.position) : new Vector2()));
                break;
            case "call": Call(arg); break;
            case "drag":
                string[] d = arg.Split(' ');
                // The first four words are the start x, y and end x, y as invariant-culture
                // numbers. Any further words are joined back with spaces into the path of the
                // picked object. The callback runs one frame each time Drag calls it.
                float[] xy = d.Take(4).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                GameObject picked = d.Length > 4 ? Find(string.Join(" ", d.Skip(4))) : null;
                Engine.Guard(() => EasyTouch.Drag(picked, new Vector2(xy[0], xy[1]), new Vector2(xy[2], xy[3]), 10, () => Frames(1)));
                break;
            case "add":
                // The last word is taken as a component type only if Component resolves it.
                // Otherwise the whole argument, spaces included, is the path. For example, "add UI
                // Root/Extra UILabel" adds a UILabel to "UI Root/Extra".
                int last = arg.LastIndexOf(' ');
                if (last > 0 && Component(arg.Substring(last + 1)) != null) Add(arg.Substring(0, last), Component(arg.Substring(last + 1)));
                else Add(arg, null);
                break;
            // Only "home" maps to the Home key. Any other argument, or none, presses Escape.
            case "key": Engine.PressKey(arg == "home" ? KeyCode.Home : KeyCode.Escape); break;
            case "quit": Engine.Quit(); return;
            default: throw new ArgumentException("unknown command: " + cmd);
        }
        Frames(1);
    }

    static GameObject Find(string path)
    {
        // Throwing here instead of returning null gives every command that names an object the
        // same readable error.
        GameObject go = Engine.FindPath(path);
        if (go == null) throw new ArgumentException("no object " + path);
        return go;
    }

    /// <summary>An NGUI message, as UICamera sends it to the object under the touch.</summary>
    static void Send(string path, string message, object arg)
    {
        GameObject go = Find(path);
        // Inactive objects are refused, as they could not be touched. An object with colliders
        // takes the message only when at least one collider is enabled; an object with no collider
        // at all still gets it.
        if (!go.activeInHierarchy) throw new ArgumentException(path + " is not active");
        Collider[] colliders = go.GetComponents<Collider>();
        if (colliders.Length > 0 && !colliders.Any(c => c.enabled)) throw new ArgumentException(path + " takes no touch (its collider is off)");
        // DontRequireReceiver means an object without a matching handler just ignores the message.
        Engine.Guard(() => go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver));
    }

    /// <summary>A public method that the editor would have wired to a button: Component.method [args].</summary>
    static void Call(string line)
    {
        // The search runs from the last word back to the nearest word that holds a dot and whose
        // preceding words form an existing path. Paths may contain spaces, so this is how the path
        // ends. For "Panel/Box Comp.set a b": k starts on "b", skips "b" and "a", and stops on
        // "Comp.set", giving path "Panel/Box" and args [a, b].
        string[] w = line.Split(' ');
        int k = w.Length - 1;
        while (k > 0 && (!w[k].Contains(".") || Engine.FindPath(string.Join(" ", w, 0, k)) == null)) k--;
        GameObject go = Find(string.Join(" ", w, 0, Math.Max(k, 1)));
        string[] cm = w[k].Split('.');
        string[] args = w.Skip(k + 1).ToArray();
        if (!go.activeInHierarchy) throw new ArgumentException(go.name + " is not active");
        // The component is matched by its exact class name, so naming a base class such as UIBase
        // does not find a subclass.
        Component c = ComponentNamed(go, cm[0]);
        if (c == null) throw new ArgumentException(go.name + " has no " + cm[0]);
        // Text with spaces goes to a method that takes one string, when none takes that many arguments.
        MethodInfo[] named = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(x => x.Name == cm[1]).ToArray();
        // Example: "… Comp.setName Bob Smith", where setName has only a one-string overload. No
        // overload takes 2 arguments, so the args become the single "Bob Smith".
        if (args.Length > 1 && !named.Any(x => x.GetParameters().Length == args.Length) && named.Any(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(string)))
            args = new[] { string.Join(" ", args) };
        if (c is PlatformObserver && cm[1] == "doPayResult") throw new ArgumentException("a pay result comes only from the platform's billing");
        // The first public overload with a matching argument count wins; parameter types play no
        // part in the choice.
        MethodInfo m = named.FirstOrDefault(x => x.GetParameters().Length == args.Length);
        if (m == null) throw new ArgumentException(cm[0] + " has no public " + cm[1] + " with " + args.Length + " arguments");
        // Each word is converted with invariant culture, so "1.5" parses the same in any locale.
        // The conversion runs outside Guard, so a type ChangeType cannot reach throws straight to
        // Main's error line.
        object[] values = m.GetParameters().Select((p, i) => System.Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        Engine.Guard(() => m.Invoke(c, values));
    }

    static Type Component(string name)
    {
        // The name is tried in the game assembly first, then in the engine assembly, then there
        // with a "UnityEngine." prefix. Types that are not components give null, which "add" reads
        // as "this word is part of the path".
        Type t = game.GetType(name) ?? typeof(Engine).Assembly.GetType(name) ?? typeof(Engine).Assembly.GetType("UnityEngine." + name);
        return t != null && typeof(Component).IsAssignableFrom(t) ? t : null;
    }

    /// <summary>Puts a component (or, with none, just the objects of the path) into the scene, with the placeholder rule.</summary>
    static Component ComponentNamed(GameObject go, string type) { return go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == type); }

    /// <summary>
    /// Each path segment is looked up before anything is created. The first segment goes through
    /// Engine.FindPath and later ones through Transform.Find under the previous segment. Missing
    /// objects are created in place, and existing ones are reused, so repeating an add puts a
    /// second component on the same object.
    /// </summary>
    static void Add(string path, Type t)
    {
        Engine.Guard(() => Engine.Build(() =>
        {
            Transform parent = null;
            foreach (string part in path.Split('/'))
            {
                GameObject next = parent == null ? Engine.FindPath(part) : parent.Find(part)?.gameObject;
                if (next == null) { next = new GameObject(part); if (parent != null) next.transform.SetParent(parent, false); }
                parent = next.transform;
            }
            // With a null type, only the missing objects of the path are made.
            if (t != null) parent.gameObject.AddComponent(t);
        }));
    }

    /// <summary>The active hierarchy, with components, labels' text and sprites' names.</summary>
    static void Tree(string path)
    {
        // Without a path, every root is printed. With one, only that object's subtree is printed,
        // and an unknown path throws.
        IEnumerable<GameObject> roots = path == null ? Engine.Roots() : new[] { Find(path) };
        foreach (GameObject r in roots) Tree(r, 0);
    }

    static void Tree(GameObject go, int depth)
    {
        // An inactive object hides its whole subtree from the listing.
        if (!go.activeInHierarchy) return;
        // Each line is indented two spaces per level. A panel from the Map scene prints as, for
        // example, "Main [UIMainPanel <Main>]", where the angle brackets hold its sysName.
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        List<string> comps = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Transform) continue;
            string s = c.GetType().Name;
            // Label text is shown in double quotes, sprite names in single quotes and sysName in
            // angle brackets. Empty sprite names and sysNames are left out.
            if (c is UILabel) s += " \"" + ((UILabel)c).text + "\"";
            if (c is UISprite && !string.IsNullOrEmpty(((UISprite)c).spriteName)) s += " '" + ((UISprite)c).spriteName + "'";
            if (c is UIBase && !string.IsNullOrEmpty(((UIBase)c).sysName)) s += " <" + ((UIBase)c).sysName + ">";
            comps.Add(s);
        }
        if (comps.Count > 0) sb.Append(" [").Append(string.Join(", ", comps)).Append("]");
        Console.WriteLine(sb);
        // Enumerating a Transform yields its direct children in order, so the recursion prints
        // depth-first.
        foreach (Transform t in go.transform) Tree(t.gameObject, depth + 1);
    }

    // ---------------- scenes ----------------

    static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        GameObject go = new GameObject(name);
        // Parenting with worldPositionStays false keeps the new object's local transform as
        // created. The components are added in the order given.
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in comps) go.AddComponent(t);
        return go;
    }

    static T Comp<T>(string name, Transform parent, Action<T> init = null) where T : Component
    {
        // init runs right after the component is added, before the caller sees it. This is how the
        // nested builders below fill in fields in one expression.
        T c = Obj(name, parent, typeof(T)).GetComponent<T>();
        if (init != null) init(c);
        return c;
    }

    static T[] Many<T>(Transform parent, string prefix, int n, Action<T, int> init = null) where T : Component
    {
        T[] a = new T[n];
        for (int i = 0; i < n; i++)
        {
            // k copies i so that each init call gets its own index. The objects are named prefix0
            // to prefix(n-1).
            int k = i;
            a[i] = Comp<T>(prefix + i, parent, c => { if (init != null) init(c, k); });
        }
        return a;
    }

    static void Register()
    {
        Engine.RegisterScene("boot", Boot);
        Engine.RegisterScene(GameService.MAP_SCENE, Map);
        Engine.RegisterScene(GameService.LEVEL_SCENE, Level);
        Engine.RegisterScene("Test", () => { });
        Engine.RegisterScene("Test2", () => { });
        // Prefabs are registered with the scenes so they can be found as soon as the first scene
        // loads.
        Prefabs();
    }

    static void Boot()
    {
        GameObject uiRoot = Obj("UI Root", null);
        LoginPanel login = uiRoot.AddComponent<LoginPanel>();
        // Button returns the GameObject it was given, so these fields hold objects, not UIButtons.
        // All three are then hidden.
        login.aboutPanel = Button(Obj("aboutPanel", uiRoot.transform), login, "onAboutClick");
        login.aboutBtn = Button(Obj("aboutBtn", uiRoot.transform), login, "onAboutBtnClick");
        login.moreBtn = Button(Obj("moreBtn", uiRoot.transform), login, "onMoreBtnClick");
        foreach (GameObject go in new[] { login.aboutPanel, login.aboutBtn, login.moreBtn }) go.SetActive(false);
        // The App object is built inactive and handed to Bootstrap, which holds it along with the
        // login panel and the two hidden update and reboot panels.
        GameObject observer = Obj("AppObserver", null, typeof(App));
        observer.SetActive(false);
        Comp<Bootstrap>("Bootstrap", null, b =>
        {
            b.appObserver = observer;
            b.loginPanel = login;
            b.appUpdatePanel = Obj("UpdatePanel", uiRoot.transform);
            b.appUpdatePanel.SetActive(false);
            b.appRebootPanel = Obj("RebootPanel", uiRoot.transform);
            b.appRebootPanel.SetActive(false);
        });
    }

    /// <summary>
    /// Each entry pairs an object name under UIControler with the panel class it gets. The name
    /// also becomes the panel's sysName, so Tree shows it in angle brackets.
    /// </summary>
    static readonly string[][] Panels =
    {
        new[] { "Main", "UIMainPanel" }, new[] { "Start", "UIStartPanel" }, new[] { "MsgBox", "UIMsgBoxPanel" },
        new[] { "Shop", "UIShopPanel" }, new[] { "BuyEnergy", "UIBuyEnergyPanel" }, new[] { "ExchangeResult", "UIExchangeCodeResultPanel" },
        new[] { "PetLevelUp", "UIPetLevelUpPanel" }, new[] { "PetStarUp", "UIPetStarUpPanel" }, new[] { "BuyPet", "UIEggPanel" },
        new[] { "Pet", "UIPetPanel" }, new[] { "Star", "StarExchangePanel" }, new[] { "Sign", "UISignInPanel" },
        new[] { "Setting", "UISettingPanel" }, new[] { "Bag", "UIBagPanel" }, new[] { "ExchangeCode", "UIExchangeCodePanel" },
    };

    static void Map()
    {
        Obj("AppObserver", null, typeof(App));
        GameObject uiRoot = Obj("UI Root", null);
        Camera uiCamera = Comp<Camera>("Camera", uiRoot.transform);
        uiCamera.gameObject.AddComponent<UICamera>();
        GameObject controler = Obj("UIControler", uiRoot.transform);
        foreach (string[] p in Panels)
        {
            // The class is resolved by its short name in the game assembly, so the table can name
            // panels that are never referenced here by type.
            UIBase panel = (UIBase)Obj(p[0], controler.transform, game.GetType(p[1])).GetComponent(game.GetType(p[1]));
            panel.sysName = p[0];
        }
        UIMainPanel main = controler.transform.Find("Main").GetComponent<UIMainPanel>();
        main.uiCamera = uiCamera;
        // Each button is stored by reflection in the UIMainPanel public field of the same name.
        // Its uiId is its place in this list plus one, so btnStar is 1 and btnShop is 8.
        string[] buttons = { "btnStar", "btnEgg", "btnSign", "btnExchangeCode", "btnSetting", "btnBag", "btnPet", "btnShop" };
        for (int i = 0; i < buttons.Length; i++)
        {
            int id = i + 1;
            typeof(UIMainPanel).GetField(buttons[i]).SetValue(main, Comp<UISysBtn>(buttons[i], main.transform, b => { b.uiId = id; Button(b.gameObject, b, "onClick"); }));
        }
        UIStartPanel start = controler.transform.Find("Start").GetComponent<UIStartPanel>();
        start.stars = Many<UIStartStar>(start.transform, "star", 3);
        start.goalsSprite = Many<UISprite>(start.transform, "goal", 5);
        start.petGrids = Comp<UIGrid>("petGrids", start.transform);
        // The five pet columns sit 100 apart on x, named choose1 to choose5, and each holds three
        // cells stepping 100 down.
        for (int i = 0; i < 5; i++)
        {
            UIStartPetChoose choose = Comp<UIStartPetChoose>("choose" + (i + 1), start.petGrids.transform);
            choose.transform.localPosition = new Vector3(i * 100, 0);
            for (int k = 0; k < 3; k++) Comp<UIStartPetChooseCell>("cell" + k, choose.transform).transform.localPosition = new Vector3(0, -k * 100);
        }
        UIShopPanel shop = controler.transform.Find("Shop").GetComponent<UIShopPanel>();
        // The shop pages have 4, 8 and 4 hidden cells. The tabs made below hide each page until
        // its toggle turns on.
        shop.packPanel = Cells<UIShopPackCell, UIShopPackPanel>("packPanel", shop.transform, 4);
        shop.itemPanel = Cells<UIShopItemCell, UIShopItemPanel>("itemPanel", shop.transform, 8);
        shop.gemPanel = Cells<UIShopGemCell, UIShopGemPanel>("gemPanel", shop.transform, 4);
        shop.buyPanel = Comp<UIShopBuyPanel>("buyPanel", shop.transform, b =>
        {
            b.view = Obj("view", b.transform);
            b.itemSprite = Comp<UISprite>("itemSprite", b.view.transform);
            b.numLabel = Comp<UILabel>("numLabel", b.view.transform);
            b.nameLabel = Comp<UILabel>("nameLabel", b.view.transform);
            b.priceLabel = Comp<UILabel>("priceLabel", b.view.transform);
            b.btnBuy = Button(Obj("btnBuy", b.view.transform), b, "onBuy").GetComponent<UIButton>();
        });
        shop.packToggle = Toggle("packToggle", shop, "onTabChange", shop.packPanel.gameObject);
        shop.itemToggle = Toggle("itemToggle", shop, "onTabChange", shop.itemPanel.gameObject);
        shop.gemToggle = Toggle("gemToggle", shop, "onTabChange", shop.gemPanel.gameObject);
        UIExchangeCodeResultPanel result = controler.transform.Find("ExchangeResult").GetComponent<UIExchangeCodeResultPanel>();
        // The two result grids hold 4 and 6 icons, each icon with its own count label.
        result.m_grid1 = Sprites("m_grid1", result.transform, 4);
        result.m_grid2 = Sprites("m_grid2", result.transform, 6);
        Eggs(controler.transform.Find("BuyPet").GetComponent<UIEggPanel>());
        main.goldText = Comp<UILabelNum>("goldText", main.transform);
        main.rareText = Comp<UILabelNum>("rareText", main.transform);
        main.gemText = Comp<UILabelNum>("gemText", main.transform);
        UITopPanel top = Comp<UITopPanel>("UITopPanel", uiRoot.transform);
        top.m_itemSpecialObjects = new[] { main.gemText.gameObject, main.goldText.gameObject, main.rareText.gameObject };
        UIPetPanel pets = controler.transform.Find("Pet").GetComponent<UIPetPanel>();
        // The pet colours are numbered 1 to 5, so colors[4] used by the lesson below has colour 5.
        pets.colors = Many<UIPetColor>(pets.transform, "color", 5, (c, i) => { c.color = i + 1; c.petPanel = pets; });
        foreach (UIPetColor c in pets.colors) Button(c.gameObject, c, "onClick");
        pets.m_close = Button(Obj("m_close", pets.transform), pets, "onSystemBtnBackClick");
        // This makes five pages of three pets, pet0 to pet2. The path "page5/pet1" below therefore
        // means the second pet on the fifth page.
        for (int i = 1; i <= 5; i++)
            Many<UIPet>(Comp<UIPetPage>("page" + i, pets.transform).transform, "pet", 3, (p, k) =>
            {
                p.buttonLevelUp = Button(Obj("buttonLevelUp", p.transform), p, "onLevelUpClick");
                p.buttonStarUp = Button(Obj("buttonStarUp", p.transform), p, "onStarUpClick");
            });
        UIBase petStarUp = controler.transform.Find("PetStarUp").GetComponent<UIBase>(), petLevelUp = controler.transform.Find("PetLevelUp").GetComponent<UIBase>();
        UIMsgBoxPanel msgBox = controler.transform.Find("MsgBox").GetComponent<UIMsgBoxPanel>();
        msgBox.ok = Button(Obj("ok", msgBox.transform), msgBox, "onOK");
        msgBox.cancel = Button(Obj("cancel", msgBox.transform), msgBox, "onCancel");
        StarExchangePanel star = controler.transform.Find("Star").GetComponent<StarExchangePanel>();
        star.petPanel = Cells<StarExPetCell, StarExPetPanel>("petPanel", star.transform, 3, c => c.exchangeButton = Button(Obj("exchange", c.transform), c, "onExchange").GetComponent<UIButton>());
        star.piecePanel = Cells<StarExPieceCell, StarExPiecePanel>("piecePanel", star.transform, 3);
        UIBagPanel bag = controler.transform.Find("Bag").GetComponent<UIBagPanel>();
        bag.tips = Comp<UIBagTip>("tips", bag.transform);
        bag.cellContainer = Obj("cellContainer", bag.transform);
        for (int i = 0; i < 16; i++)
            Comp<UIBagCell>("cell" + i, bag.cellContainer.transform, c => { c.tip = bag.tips; c.transform.localPosition = new Vector3(i % 4 * 100, -(i / 4) * 100); });
        UISignInPanel sign = controler.transform.Find("Sign").GetComponent<UISignInPanel>();
        Many<UISignInItem>(sign.transform, "item", 2);
        Many<UISignInBox>(sign.transform, "box", 2);
        UISettingPanel setting = controler.transform.Find("Setting").GetComponent<UISettingPanel>();
        setting.nicknameLabel = Comp<UILabel>("nicknameLabel", setting.transform);
        // The input writes into the same label the panel shows as the nickname.
        setting.m_nicknameInput = Comp<UIInput>("m_nicknameInput", setting.transform, i => i.label = setting.nicknameLabel);
        setting.heads = Obj("heads", setting.transform);
        Many<UISettingHead>(setting.heads.transform, "head", 4);
        // Added last, so the panels' own Start has run when it hides them (as in the scene's order).
        controler.AddComponent<UIControler>();

        MapCamera mapCamera = Comp<MapCamera>("MapCamera", null, c =>
        {
            c.mapMusic = Engine.BuildAsset("mapMusic", go => go.GetComponent<MusicManager>().musicName = "map", typeof(MusicManager));
            c.realCamera = Comp<Camera>("Camera", c.transform);
            c.realCamera.gameObject.AddComponent<AudioListener>();
            // The camera's range is its place at the first and the last point (a point's z + 8.6).
            c.top = 2f + 8.6f;
            // Point 1's z is 2 and point MAX_POINT's z is MAX_POINT * 2, matching the placement
            // loop below.
            c.bottom = Data.ConfigData.MAX_POINT * 2f + 8.6f;
        });
        Comp<MapControler>("MapControler", null, m =>
        {
            m.mapCamera = mapCamera;
            m.m_mapPoints = Obj("m_mapPoints", null);
            // Open and closed points alike come in a one-star and a three-star prefab.
            m.point_open1 = PointPrefab("point_open1", 1);
            m.point_open2 = PointPrefab("point_open2", 3);
            m.point_close1 = PointPrefab("point_close1", 1);
            m.point_close2 = PointPrefab("point_close2", 3);
            for (int i = 1; i <= Data.ConfigData.MAX_POINT; i++)
                Obj("point" + i, m.transform).transform.localPosition = new Vector3(0, 0, i * 2f);
        });
        // The lessons' targets: the panels' own buttons.
        UIEggPanel egg = controler.transform.Find("BuyPet").GetComponent<UIEggPanel>();
        Comp<MainGuidance>("MainGuidance", uiRoot.transform, g =>
        {
            // This is the --lesson value, -1 when the option is not given.
            g.guidancePoint = lesson;
            g.guidance_SysEgg = main.btnEgg.gameObject;
            g.guidance_SysPet = main.btnPet.gameObject;
            g.guidance_SysStar = main.btnStar.gameObject;
            g.guidance_buyGold = egg.goldBtn.gameObject;
            g.guidance_buyGem = egg.gemBtn.gameObject;
            // The close buttons of the egg, star-up and level-up panels exist only as lesson
            // targets, so they are created here.
            g.guidance_SysEggClose = Button(Obj("btnClose", egg.transform), egg, "onSystemBtnBackClick");
            g.guidance_petStarUp1 = pets.transform.Find("page5/pet1/buttonStarUp").gameObject;
            g.guidance_petLevelUp1 = pets.transform.Find("page5/pet1/buttonLevelUp").gameObject;
            g.guidance_petStarUp2 = Button(Obj("btnStarUp", petStarUp.transform), petStarUp, "onStarUpClick");
            g.guidance_petLevelUp2 = Button(Obj("btnLevelUp", petLevelUp.transform), petLevelUp, "onLevelUpClick");
            g.guidance_PetStarClose = Button(Obj("btnClose", petStarUp.transform), petStarUp, "onSystemBtnBackClick");
            g.guidance_PetLevelClose = Button(Obj("btnClose", petLevelUp.transform), petLevelUp, "onSystemBtnBackClick");
            g.guidance_PetClose = pets.m_close;
            g.guidance_UIPetColorYellow = pets.colors[4].gameObject;
            // The target is the first pet cell of the star exchange, which Cells created hidden.
            g.guidance_starGetPet = star.petPanel.transform.Find("cell0").gameObject;
            g.guidance_MsgBoxOK = msgBox.ok;
        });
        Obj("GameEffectXing", uiRoot.transform, typeof(GameEffectXing));
    }

    /// <summary>A tween on the owner that the code plays, calling the owner's handler when it ends (wired in the editor).</summary>
    static T Tween<T>(MonoBehaviour owner, string name, string handler) where T : UITweener
    {
        // The tween is added disabled so it does not play until the game enables it. The handler
        // is appended to onFinished, and a caller may replace or clear it afterwards.
        T t = owner.gameObject.AddComponent<T>();
        t.enabled = false;
        t.onFinished.Add(new EventDelegate(owner, handler));
        return t;
    }

    /// <summary>Makes an object a button that calls its owner's handler on a click (wired in the editor).</summary>
    static GameObject Button(GameObject go, MonoBehaviour owner, string handler)
    {
        // One click delegate is added to a new UIButton. The same object is returned so callers
        // can chain GetComponent<UIButton>.
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(owner, handler));
        return go;
    }

    /// <summary>A tab of a panel: one of its radio group, calling the panel's handler when it changes, then showing
    /// its page while it is on (NGUI's UIToggledObjects).</summary>
    static UIToggle Toggle(string name, MonoBehaviour panel, string handler, GameObject page)
    {
        // The page starts hidden. The onChange delegates run in the order added: first the panel's
        // handler, then the page's visibility follows the toggle's value.
        page.SetActive(false);
        return Comp<UIToggle>(name, panel.transform, t =>
        {
            // The group is the panel's instance id, so tabs of one panel exclude each other and
            // tabs of different panels do not.
            t.group = panel.GetInstanceID();
            t.onChange.Add(new EventDelegate(panel, handler));
            t.onChange.Add(new EventDelegate(() => page.SetActive(t.value)));
        });
    }

    /// <summary>A grid of icons, each with its count label.</summary>
    static UIGrid Sprites(string name, Transform parent, int n)
    {
        UIGrid grid = Comp<UIGrid>(name, parent);
        // Each icon gets one child label named "num".
        for (int i = 0; i < n; i++) Comp<UILabel>("num", Comp<UISprite>("icon" + i, grid.transform).transform);
        return grid;
    }

    /// <summary>A list of cells under a panel, top to bottom, hidden until the panel fills them.</summary>
    static P Cells<C, P>(string name, Transform parent, int n, Action<C> init = null) where C : Component where P : Component
    {
        P panel = Comp<P>(name, parent);
        for (int i = 0; i < n; i++)
        {
            C cell = Comp<C>("cell" + i, panel.transform, init);
            // Cell i sits 100 lower than the one before, so cell2 is at y -200. Cells are hidden
            // after init has run on them.
            cell.transform.localPosition = new Vector3(0, -100 * i);
            cell.gameObject.SetActive(false);
        }
        return panel;
    }

    /// <summary>The egg screen: the egg, its halo and the hidden reward cards, their tweens ending in the panel's handlers.</summary>
    static void Eggs(UIEggPanel panel)
    {
        panel.goldBtn = Button(Obj("goldBtn", panel.transform), panel, "goldBuyClick").GetComponent<UIButton>();
        panel.gemBtn = Button(Obj("gemBtn", panel.transform), panel, "gemBuyClick").GetComponent<UIButton>();
        panel.bagPanel = Obj("bagPanel", panel.transform);
        panel.bagPanel.SetActive(false);
        panel.shopPanel = Obj("shopPanel", panel.transform);
        panel.shopPanel.SetActive(false);
        panel.eggScene = Comp<UIEgg>("eggScene", panel.transform, egg =>
        {
            egg.eggPanel = panel;
            egg.tpOpen = Tween<TweenPosition>(egg, "tpOpen", "onOpened");
            // The handler that Tween just added is cleared, so the egg's open tween ends with no
            // handler.
            egg.tpOpen.onFinished.Clear();
            egg.tpOpen.to = new Vector3(0, 50);
            egg.halo = Comp<UIEggHalo>("halo", egg.transform, halo =>
            {
                halo.eggPanel = panel;
                halo.eventPos = -5;
                halo.tp = Tween<TweenPosition>(halo, "tp", "onStopMove");
                halo.tp.to = new Vector3(0, 0, -10);
            });
        });
        panel.eggPetPanelPrefab = Comp<UIEggPetPanel>("eggPetPanel", panel.transform, p =>
        {
            p.tpMove = Tween<TweenPosition>(p, "tpMove", "onPetMoveFinished");
            // Tween first wires the cell's own handler. Slot 0 is then replaced so the tween ends
            // in the egg panel's handler of the same name. The item cell below is built the same
            // way.
            p.tpMove.onFinished[0] = new EventDelegate(panel, "onPetMoveFinished");
            p.tpMove2 = Tween<TweenPosition>(p, "tpMove2", "onPetIntoBag");
            p.tpMove2.onFinished[0] = new EventDelegate(panel, "onPetIntoBag");
        }).gameObject;
        panel.eggPetPanelPrefab.SetActive(false);
        panel.eggItemPanelPrefab = Comp<UIEggItemPanel>("eggItemPanel", panel.transform, p =>
        {
            p.tpMove = Tween<TweenPosition>(p, "tpMove", "onItemMoveFinished");
            p.tpMove.onFinished[0] = new EventDelegate(panel, "onItemMoveFinished");
            p.tpMove2 = Tween<TweenPosition>(p, "tpMove2", "onItemIntoBag");
            p.tpMove2.onFinished[0] = new EventDelegate(panel, "onItemIntoBag");
        }).gameObject;
        panel.eggItemPanelPrefab.SetActive(false);
    }

    /// <summary>A map point prefab: MapLevelPoint with its star renderers.</summary>
    static GameObject PointPrefab(string name, int stars)
    {
        // The sprites and texture carry only a name. Each star renderer is its own asset parented
        // under the point, in order m_stars[0..stars-1].
        GameObject go = Engine.BuildAsset(name, typeof(MapLevelPoint), typeof(BoxCollider));
        MapLevelPoint p = go.GetComponent<MapLevelPoint>();
        p.m_star1 = new Sprite { name = "star1" };
        p.m_star2 = new Sprite { name = "star2" };
        p.m_texture2d = new Texture2D { name = "gate_num" };
        p.m_stars = new SpriteRenderer[stars];
        for (int i = 0; i < stars; i++)
        {
            GameObject s = Engine.BuildAsset("star" + i, typeof(SpriteRenderer));
            s.transform.SetParent(go.transform, false);
            p.m_stars[i] = s.GetComponent<SpriteRenderer>();
        }
        return go;
    }

    static void Level()
    {
        Obj("AppObserver", null, typeof(App));
        GameObject uiRoot = Obj("UI Root", null);
        GameObject camera = Obj("Camera", uiRoot.transform, typeof(Camera), typeof(UICamera));
        // Five stand objects, taizi1 to taizi5, are made under SceneManager and stored in order.
        Comp<SceneManager>("SceneManager", null, s => s.m_taizis = Enumerable.Range(1, 5).Select(i => Obj("taizi" + i, s.transform)).ToArray());
        Obj("AttackManager", uiRoot.transform, typeof(AttackManager));
        Many<ItemView>(Obj("ItemViewManager", uiRoot.transform, typeof(ItemViewManager)).transform, "item", 5);
        Obj("ItemUseView", uiRoot.transform, typeof(ItemUseView));
        Obj("FallManager", uiRoot.transform, typeof(FallManager));
        Comp<GoalPanel>("GoalPanel", uiRoot.transform, g =>
        {
            g.m_tweenPosition = Tween<TweenPosition>(g, "m_tweenPosition", "onFinished");
            Many<GoalItem>(g.transform, "goal", 5);
        });
        GamePanel panel = Comp<GamePanel>("GamePanel", uiRoot.transform, p =>
        {
            p.lineX = -400; p.lineY = 300; p.lineW = 100; p.lineH = -100;
        });
        // There are nine spawns, with m_index 0 to 8; col copies i for the closure.
        for (int i = 0; i < 9; i++)
        {
            int col = i;
            Comp<ElementSpawn>("ElementSpawn" + i, panel.transform, s => s.m_index = col);
        }
        GameUI ui = Comp<GameUI>("GameUI", uiRoot.transform);
        ui.GoalPanels = Many<GoalItem2>(ui.transform, "goal", 5);
        // GameControler lives on the camera object, and its dialogs are children of that camera.
        // The pause and buy dialogs start hidden.
        GameControler gc = camera.AddComponent<GameControler>();
        gc.gamePanel = panel;
        gc.gameUI = ui;
        gc.pausePanel = Comp<PausePanel>("pausePanel", camera.transform, p =>
        {
            p.m_btnRestart = Button(Obj("m_btnRestart", p.transform), p, "onRestart").GetComponent<UIButton>();
            p.gameObject.SetActive(false);
        });
        gc.buyItemView = Comp<BuyItemView>("buyItemView", camera.transform, p => p.gameObject.SetActive(false));
        gc.petSkillPanel = Comp<PetSkillPanel>("petSkillPanel", camera.transform, p => Many<PetInfoView>(p.transform, "petInfo", 5, (v, i) => v.colorInfo = i + 1));
        gc.succPanel = Comp<SuccPanel>("succPanel", camera.transform, p => { p.startItems = Many<UISprite>(p.transform, "star", 3); p.spoilItems = Many<SpoilsView>(p.transform, "spoil", 6); });
        gc.failPanel = Comp<FailPanel>("failPanel", camera.transform, p => { p.startItems = Many<UISprite>(p.transform, "star", 3); p.spoilItems = Many<SpoilsView>(p.transform, "spoil", 6); });
        gc.stepDonePanel = Comp<StepDonePanel>("stepDonePanel", camera.transform, p => { p.startItems = Many<UISprite>(p.transform, "star", 3); p.goalItems = Many<GoalItem2>(p.transform, "goal", 5); });
        MaskBgPanel mask = Comp<MaskBgPanel>("MaskBg", camera.transform);
        mask.gameObject.SetActive(false);
        // Passing true includes inactive panels, so the hidden dialogs also get the mask. This
        // step must follow the creation of every panel.
        foreach (BFUIPanel p in uiRoot.GetComponentsInChildren<BFUIPanel>(true)) p.MaskBg = mask;
        gc.DefaultLevel = 1;
    }

    // ---------------- prefabs ----------------

    static void Prefabs()
    {
        // Each app panel's class is found by the same name as its prefab.
        foreach (string name in new[] { "AppExitPanel", "AppPayChoosePanel", "AppPayWOPanel", "AppTipPanel" })
            Engine.RegisterPrefab("AppPanel/" + name, p => Engine.BuildAsset(name, game.GetType(name)));
        Dictionary<string, Type> controls = new Dictionary<string, Type>
        {
            { "Guidance1", typeof(GuidanceView1) }, { "Guidance2", typeof(GuidanceView2) }, { "Guidance3", typeof(GuidanceView3) },
            { "Guidance4", typeof(GuidanceView4) }, { "Hint", typeof(UIHintView) }, { "Loading", typeof(UILoadingView) },
            { "MainGuidanceView", typeof(MainGuidanceView) }, { "BeginGuidanceView", typeof(BeginGuidanceView) },
            { "Knocking", typeof(KnockingView) }, { "MonsterHP", typeof(MonsterHP) }, { "Shield", typeof(ShieldView) }, { "Tips", typeof(TipsView) },
        };
        // Each control prefab is built with its class and then passed to Wire, which fills in only
        // the components it recognises.
        foreach (KeyValuePair<string, Type> c in controls)
            Engine.RegisterPrefab("UIControl/Control-" + c.Key, p => Engine.BuildAsset("Control-" + c.Key, Wire, c.Value));
        // The callback gets the full requested path and names the asset after its last segment.
        // The Audio and BeginGuidance callbacks below name theirs the same way, so "Audio/a/b"
        // becomes a clip named "b".
        Engine.RegisterPrefab("Spine/pet/", p => Spine(p, typeof(PetView)));
        Engine.RegisterPrefab("Spine/monster/", p => Spine(p, typeof(MonsterView)));
        Engine.RegisterPrefab("Scene/", ScenePrefab);
        Engine.RegisterPrefab("Audio/", p => new AudioClip { name = p.Substring(p.LastIndexOf('/') + 1) });
        Engine.RegisterPrefab("BeginGuidance/", p => new Texture2D { name = p.Substring(p.LastIndexOf('/') + 1) });
        // The BeginGuidance folder lists exactly three entries.
        Engine.RegisterFolder("BeginGuidance/", () => new[] { "0", "1", "2" });
        Engine.RegisterPrefab("EleType/", ElementPrefab);
        Engine.RegisterFolder("EleType/", () =>
        {
            // The names come from element type and display type, so type 3 with display 1 gives
            // "ElePrefab_3_1". Walls add one name per direction, and Distinct drops repeats across
            // entries.
            List<string> names = Data.ElementData.datas.Values.Select(e => "ElePrefab_" + e.type + "_" + e.displayType).ToList();
            names.AddRange(Data.WallData.datas.Values.Select(w => "EleWall_" + w.direction));
            names.Add("ElementRound");
            return names.Distinct();
        });
    }

    /// <summary>What the control prefabs hold: the label scales and pulse speeds per combo tier, the tips' fade.</summary>
    static void Wire(GameObject go)
    {
        MainGuidanceView lessonView = go.GetComponents<MainGuidanceView>().FirstOrDefault();
        if (lessonView != null)
        {
            // The two item sprites each get a child "num" label, and only then are they parented
            // under the control.
            lessonView.m_items = Enumerable.Range(0, 2).Select(i => Engine.BuildAsset("item" + i, typeof(UISprite)).GetComponent<UISprite>()).ToArray();
            lessonView.m_txtNums = lessonView.m_items.Select(i => { UILabel l = Engine.BuildAsset("num", typeof(UILabel)).GetComponent<UILabel>(); l.transform.SetParent(i.transform, false); return l; }).ToArray();
            foreach (UISprite i in lessonView.m_items) i.transform.SetParent(go.transform, false);
        }
        TipsView tips = go.GetComponents<TipsView>().FirstOrDefault();
        if (tips != null) tips.m_tweenAlpha = Tween<TweenAlpha>(tips, "m_tweenAlpha", "TweenAlphaDone");
        // MonsterHP and KnockingView hold the same array instance of six scales. The knocking view
        // also gets five speeds.
        float[] scales = { 1f, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f };
        MonsterHP hp = go.GetComponents<MonsterHP>().FirstOrDefault();
        if (hp != null) hp.m_scaleMultiple = scales;
        KnockingView k = go.GetComponents<KnockingView>().FirstOrDefault();
        if (k != null) { k.m_scaleMultiple = scales; k.m_tweenSpeed = new[] { 1f, 1.5f, 2f, 2.5f, 3f }; }
    }

    /// <summary>
    /// Maps the value of each Element class's own public static TYPE field to that class. Classes
    /// that declare no TYPE are left out. Two classes with the same TYPE value make ToDictionary
    /// throw, and TYPE must hold an int for the cast.
    /// </summary>
    static readonly Dictionary<int, Type> elementTypes = game.GetTypes()
        .Where(t => typeof(Element).IsAssignableFrom(t) && t.GetField("TYPE", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly) != null)
        .ToDictionary(t => (int)t.GetField("TYPE", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly).GetValue(null));

    static UnityEngine.Object ElementPrefab(string path)
    {
        // For "ElePrefab_3_1", the second part "3" selects elementTypes[3]. An unknown number
        // throws KeyNotFoundException. Names starting with "EleWall_" get Wall. Any other name,
        // such as ElementRound, becomes a bare sprite.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (name.StartsWith("ElePrefab_") || name.StartsWith("EleWall_"))
            return Engine.BuildAsset(name, go =>
            {
                GameObj e = go.GetComponent<GameObj>();
                e.m_atlas1 = Engine.BuildAsset("atlas1", typeof(UIAtlas)).GetComponent<UIAtlas>();
                e.m_atlas2 = Engine.BuildAsset("atlas2", typeof(UIAtlas)).GetComponent<UIAtlas>();
                // The sprite starts on the first atlas; the second is only stored.
                go.GetComponent<UISprite>().atlas = e.m_atlas1;
                e.MBoxCollider = go.GetComponent<BoxCollider>();
            }, name.StartsWith("EleWall_") ? typeof(Wall) : elementTypes[int.Parse(name.Split('_')[1])], typeof(UISprite), typeof(BoxCollider));
        return Engine.BuildAsset(name, typeof(UISprite));
    }

    /// <summary>A Spine character: the view, its BFSpineAnimation and the skeleton standing by default.</summary>
    static UnityEngine.Object Spine(string path, Type view)
    {
        return Engine.BuildAsset(path.Substring(path.LastIndexOf('/') + 1), go =>
        {
            SkeletonAnimation skeleton = go.GetComponent<SkeletonAnimation>();
            // Monsters get the same PetView stand animation as pets, both on the skeleton and as
            // the default.
            skeleton.animationName = PetView.SA_STAND;
            BFSpineAnimation spine = go.GetComponent<BFSpineAnimation>();
            spine.sAnimation = skeleton;
            spine.defaultAnimation = PetView.SA_STAND;
            // The view class is passed in as a Type, so its public spineAnimation field is set by
            // reflection.
            view.GetField("spineAnimation").SetValue(go.GetComponent(view), spine);
        }, view, typeof(BFSpineAnimation), typeof(SkeletonAnimation));
    }

    /// <summary>A fight scene: a stand per monster position, the skybox camera and a camera path stopping at each.</summary>
    static UnityEngine.Object ScenePrefab(string path)
    {
        // A scene is matched by its resource equal to the full requested path. With no match,
        // three fight positions are built.
        Data.Scene scene = Data.SceneData.datas.Values.FirstOrDefault(s => s.resource == path);
        int positions = scene == null ? 3 : scene.totalFightPos;
        GameObject go = Engine.BuildAsset(path.Substring(path.LastIndexOf('/') + 1));
        Engine.BuildAsset("SkyboxCamera", typeof(Camera)).transform.SetParent(go.transform, false);
        GameObject pathObj = Engine.BuildAsset("CameraPath", typeof(CameraPath), typeof(CameraPathAnimator), typeof(CameraPathEventList));
        pathObj.transform.SetParent(go.transform, false);
        CameraPathEventList events = pathObj.GetComponent<CameraPathEventList>();
        pathObj.GetComponent<CameraPath>().eventList = events;
        for (int i = 1; i <= positions; i++)
        {
            GameObject stand = Engine.BuildAsset("monster_" + i);
            stand.transform.SetParent(go.transform, false);
            // Stand i is placed at z 10i and its camera stop at 10i - 5, so stand 2 is at 20 and
            // its stop at 15. Each stand gets one empty child named "GameObject".
            stand.transform.localPosition = new Vector3(0, 0, i * 10f);
            Engine.BuildAsset("GameObject").transform.SetParent(stand.transform, false);
            GameObject stop = Engine.BuildAsset("event" + i, typeof(CameraPathEvent));
            stop.transform.SetParent(pathObj.transform, false);
            stop.transform.localPosition = new Vector3(0, 0, i * 10f - 5f);
            CameraPathEvent e = stop.GetComponent<CameraPathEvent>();
            // Stops are spread evenly over the path with the ends left out: with 3 positions, they
            // fall at 0.25, 0.5 and 0.75.
            e.percent = (float)i / (positions + 1);
            events.points.Add(e);
        }
        return go;
    }
}
