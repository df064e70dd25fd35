// The host's part of Unity: builds each scene the game names as its scene file would hold it, runs the frame
// loop, and carries out one command a line (tap, call, wait, show, set, press, release, load).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Length of one simulated frame in seconds; Wait advances time in these steps, so Wait(1) runs
    /// 20 frames.
    /// </summary>
    public const float FrameTime = 0.05f;
    /// <summary>
    /// Holder of the objects that outlive scene loads; it stays null until the first Load builds
    /// it, so BuildPersistent runs once.
    /// </summary>
    static GameObject persistent;
    /// <summary>
    /// State of every object just after the last Load, as (shown, activeSelf, text); both flags
    /// hold activeSelf, matching the test Run uses after a load, and the text stays null.
    /// </summary>
    static Dictionary<GameObject, (bool, bool, string)> built;

    // Array and list fields with their length in the scene; any other array is left empty.
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int>
    {
        { "mainObject", 12 }, { "mainSpaceShip", 12 }, { "spSpaceShip1", 12 }, { "spSpaceShip2", 12 },
        { "listRank", 5 }, { "listSpriteCard", 12 }, { "listMythical", 12 },
        { "complete", 13 }, { "txtContent", 13 }, { "txtProgress", 13 }, { "txtReward", 13 }, { "claim", 13 },
        { "txtName", 2 }, { "txtCost", 2 }, { "txtDescription", 2 }, { "txtTime", 2 },
        { "listObjDisplay", 4 }, { "itemOnContent", 5 }, { "allPointLst", 5 }, { "planeMain", 12 },
        { "stepTutorialLevel1", 2 }, { "stepTutorialFirst", 2 }, { "stepTutorialLevel3", 4 }, { "stepTutorialLevel4", 3 },
        { "stepTutorialBox", 4 }, { "btnGold", 3 }, { "btnCrystal", 3 },
    };

    // GameObject fields that the scene shows from the start; every other GameObject field starts hidden.
    static readonly HashSet<string> shown = new HashSet<string>
    {
        "showCanvas", "LastCanvas", "canvasTop", "NamePlane", "cardRequire", "btnBox", "listGold", "listCrystal",
        "posMainSelected", "mainSpaceShip", "spSpaceShip1", "spSpaceShip2", "unlockgems", "buyBtn", "lockPlane", "rewardItem",
    };

    public static string Current { get; private set; }
    /// <summary>
    /// Counts scene loads, including those a frame requests through PendingScene; Run compares it
    /// before and after a command to tell whether the scene changed.
    /// </summary>
    static int loads;

    public static void Load(string scene)
    {
        // Cleared first so that the Wait loop does not load the same pending scene again.
        EngineHost.PendingScene = null;
        EngineHost.UnloadScene();
        Current = scene;
        loads++;
        if (persistent == null) BuildPersistent();
        var root = new GameObject(scene);
        // The root stays inactive while it is filled and is switched on only after the snapshot,
        // so the whole scene becomes active in one step.
        root.SetActive(false);
        switch (scene)
        {
            case "Menu": BuildMenu(root); break;
            case "GamePlay": Wire(Make<MapControll>(root, true)); break;
            case "Loading": Make<LoadingScreen>(root, true); break;
            // Unknown names still load as an empty root, so a load command never fails on the
            // name.
            default: Debug.Log("scene " + scene + " loaded (it holds no script of this project)"); break;
        }
        // Taken while the root is still off: objects under it are compared by activeSelf, because
        // activeInHierarchy is false for all of them at this point.
        built = EngineHost.Objects.ToDictionary(o => o, o => (o.activeSelf, o.activeSelf, (string)null));
        root.SetActive(true);
    }

    /// <summary>
    /// Builds the data loaders and dialogs as separate roots marked DontDestroyOnLoad. The social
    /// controller and the level offer go under one inactive holder, which is switched on once both
    /// are wired.
    /// </summary>
    static void BuildPersistent()
    {
        Root<LoadJson>();
        Root<LoadJsonUpgrade>();
        Root<LoadJsonAchievement>();
        Root<LoadJsonQuest>();
        Root<SceneFading>();
        Wire(Root<DialogSocial>());
        var notice = Wire(Root<DialogNoticeControl>());
        // Wire creates both buttons beside the popup; moving them under it makes them count as on
        // screen, and tappable, only while the popup is shown.
        foreach (var button in new[] { notice.btnGameAccount, notice.btnOnlineAccount }) button.transform.SetParent(notice.popup.transform);
        persistent = new GameObject("Persistent");
        persistent.SetActive(false);
        Object.DontDestroyOnLoad(persistent);
        var social = Wire(Make<SocialController>(persistent, true));
        social.uiLevelOffer = Wire(Make<UILevelOffer>(persistent, true));
        persistent.SetActive(true);
    }

    /// <summary>
    /// Each panel component gets its own child of root, active or not as the scene starts, and Wire
    /// fills its public fields.
    /// </summary>
    static void BuildMenu(GameObject root)
    {
        var menu = Make<MenuEventListener>(root, true);
        menu.gameObject.AddComponent<AudioSource>();
        Make<TutorialController>(root, true);
        var uiTutorial = Wire(Make<UITutorialController>(root, true));
        Wire(Make<DailyMissionController>(root, true));
        var offerPopup = Make<PopupOfferController>(root, true);
        var reward = Make<DailyRewardController>(root, true);
        Wire(Make<UIListItem>(root, true));
        Wire(Make<PopupManager>(root, true));
        Wire(Make<RateAppControl>(root, true));
        Wire(Make<UIItemControl>(root, true));
        menu.planeScroller = Make<ScrollSnapRect>(root, true);

        menu.showCanvas = Child(root, "showCanvas", true);
        menu.showCanvas.AddComponent<ShowCanvas>();
        Wire(Make<IndexPlane>(menu.showCanvas, true));
        menu.LastUpgradeCanvas = Child(root, "LastUpgradeCanvas", false);
        Wire(Make<UIUpgradeControl>(menu.LastUpgradeCanvas, true));
        Wire(Make<IndexPlaneUpdate>(menu.LastUpgradeCanvas, true));
        menu.itemCanvas = Child(root, "itemCanvas", false);
        var row = Wire(Make<AutoPickRow>(menu.itemCanvas, true));
        // The five rows (size 5 in the sizes table) get 400 by 100 each and the viewport 400 by
        // 250, so two and a half rows fit in view.
        foreach (var item in row.itemOnContent) item.sizeDelta = new Vector2(400, 100);
        row.viewPort.sizeDelta = new Vector2(400, 250);

        menu.boxPanel = Wire(Make<BoxController>(root, false)).gameObject;
        var achievement = Wire(Make<ArchiementControl>(root, false));
        menu.archiementPanel = achievement.gameObject;
        foreach (var fx in new[] { achievement.fxGold, achievement.fxCrystal }) fx.AddComponent<DestroyObject>().timeDes = 1;
        reward.dailyBonusPanel = Wire(Make<DailyBonus>(root, false));
        menu.dailyRewardPanel = reward.dailyBonusPanel.gameObject;
        menu.dailyOfferPanel = Wire(Make<DailyBonusOffer>(root, false)).gameObject;
        // The offer popup and the menu share one panel object.
        offerPopup.popup = menu.dailyOfferPanel;
        menu.spinWheelObject = Wire(Make<SpinWheel>(root, false)).gameObject;
        menu.panelUpgradeRank = Wire(Make<UpgradeRankController>(root, false)).gameObject;
        menu.panelUpgradeItem = Wire(Make<UIUpgradeItem>(root, false)).gameObject;
        menu.dailyMissionPanel = Wire(Make<DailyMission>(root, false));
        menu.panelQuestDaily = menu.dailyMissionPanel.gameObject;
        menu.popupRecommend = Child(root, "popupRecommend", false);
        // Wire fills only fields that are still null or empty, so everything assigned above keeps
        // the objects built here; calling it earlier would give the menu separate, unconnected
        // copies.
        Wire(menu);
        // From here on the code uses objects that Wire just created for the menu's fields, so it
        // must stay after that call.
        var banner = menu.popupRecommend.AddComponent<BannerShow>();
        banner.btnBuyEnegry = menu.btnEnegry;
        banner.enableBtn = menu.enableBtnEnegry;
        banner.disBtn = menu.disableBtnEnegry;
        menu.unlockgems_f.gameObject.AddComponent<Image>();
        Child(menu.unlockgems_f.gameObject, "price", true).AddComponent<Text>();
        menu.listGold.AddComponent<Animator>();
        menu.listCrystal.AddComponent<Animator>();
        menu.NamePlane.AddComponent<Text>();
        foreach (var ship in menu.mainSpaceShip.Concat(menu.spSpaceShip1).Concat(menu.spSpaceShip2)) ship.AddComponent<Spine.Unity.SkeletonAnimator>();
        var points = Wire(Make<FindAllPoint>(root, true));
        // Names for allPointLst, which the sizes table makes 5 long; the loop indexes by this
        // array, so the list must be at least as long as the names.
        string[] stepNames = { "Level1_1", "First_1", "Level3_1", "Level4_1", "Box_1" };
        for (int i = 0; i < stepNames.Length; i++) points.allPointLst[i].gameObject.name = stepNames[i];
        uiTutorial.panelDark.SetActive(false);
    }

    /// <summary>
    /// Creates a root named after T, marks it DontDestroyOnLoad and returns the added component.
    /// </summary>
    static T Root<T>() where T : Component, new()
    {
        var root = new GameObject(typeof(T).Name);
        Object.DontDestroyOnLoad(root);
        return root.AddComponent<T>();
    }

    static GameObject Child(GameObject parent, string name, bool active)
    {
        var child = new GameObject(name);
        // The active flag is set before the child is parented.
        child.SetActive(active);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// e.g. T = BoxController adds the component on a new child named "BoxController".
    /// </summary>
    static T Make<T>(GameObject parent, bool active) where T : Component, new()
    {
        return Child(parent, typeof(T).Name, active).AddComponent<T>();
    }

    // Fills each public field still empty with a new object of its type, as the scene file would hold it.
    static T Wire<T>(T component) where T : Component
    {
        // Walks from the concrete type up to, but not including, MonoBehaviour; DeclaredOnly makes
        // each level list only its own fields, so none is visited twice.
        for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                var fieldType = field.FieldType;
                // element is the item type for arrays and List<T>, and null for any other field.
                var element = fieldType.IsArray ? fieldType.GetElementType() : fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>) ? fieldType.GetGenericArguments()[0] : null;
                var value = field.GetValue(component);
                if (element != null)
                {
                    // Collections of non-placeable items, or ones already holding items, are left
                    // alone; an empty list set up by the class counts as unset and is replaced.
                    if (!Placeable(element) || (value is ICollection filled && filled.Count > 0)) continue;
                    // A name missing from sizes leaves n at 0 and gives an empty array or list;
                    // mainSpaceShip gets 12 children, mainSpaceShip[0] to mainSpaceShip[11].
                    sizes.TryGetValue(field.Name, out int n);
                    var list = (IList)(fieldType.IsArray ? Array.CreateInstance(element, n) : Activator.CreateInstance(fieldType));
                    for (int i = 0; i < n; i++)
                    {
                        var item = New(component.gameObject, field.Name + "[" + i + "]", element);
                        if (fieldType.IsArray) list[i] = item; else list.Add(item);
                    }
                    field.SetValue(component, list);
                }
                else if (value == null && Placeable(fieldType))
                {
                    // Single fields are filled only when null and of a placeable type; numbers,
                    // strings and other values keep what the class gave them.
                    field.SetValue(component, New(component.gameObject, field.Name, fieldType));
                }
            }
        return component;
    }

    /// <summary>
    /// The types Wire can make for a field: GameObject, Sprite and any Component.
    /// </summary>
    static bool Placeable(Type type)
    {
        return type == typeof(GameObject) || type == typeof(Sprite) || typeof(Component).IsAssignableFrom(type);
    }

    static object New(GameObject owner, string name, Type type)
    {
        if (type == typeof(Sprite)) return new Sprite { name = name };
        // game is true for GameObject fields and for MonoBehaviours from the game's own assembly.
        // Only these start hidden unless their field name is in shown; engine components such as
        // Text or Image always start active.
        bool game = type == typeof(GameObject) || (typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly == typeof(MenuEventListener).Assembly);
        // The index suffix is dropped before the lookup, so mainSpaceShip[3] starts shown because
        // mainSpaceShip is listed.
        var child = Child(owner, name, !game || shown.Contains(name.Split('[')[0]));
        if (type == typeof(GameObject)) return child;
        if (type == typeof(Button)) child.AddComponent<Image>();
        // Transform fields take the child's own transform instead of adding a second one.
        if (type == typeof(Transform) || type == typeof(RectTransform)) return child.transform;
        var component = child.AddComponent(type);
        // Game scripts are wired in turn, so nested panels get their fields filled all the way
        // down the tree.
        return component is MonoBehaviour ? Wire(component) : component;
    }

    // ---- the frame loop and the commands ----

    public static T Find<T>() where T : Component
    {
        // Returns the first component of type T in EngineHost.Objects order, or null when no
        // object has one.
        return EngineHost.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>
    /// Loads any scene a frame requested before the next frame runs, and stops early once the game
    /// has asked to quit.
    /// </summary>
    public static void Wait(float seconds)
    {
        // The 0.0001 margin absorbs float error in t: wait 0.1 runs two frames, not a third
        // because t summed to just under 0.1; wait 0 runs none.
        for (float t = 0; t < seconds - 0.0001f; t += FrameTime)
        {
            EngineHost.Frame(FrameTime);
            if (EngineHost.PendingScene != null) Load(EngineHost.PendingScene);
            if (EngineHost.QuitRequested) return;
        }
    }

    static Dictionary<GameObject, (bool, bool, string)> Snapshot()
    {
        // Per object: (activeInHierarchy, activeSelf, text of its Text component or null).
        return EngineHost.Objects.ToDictionary(o => o, o => (o.activeInHierarchy, o.activeSelf, o.GetComponent<Text>()?.text));
    }

    static string PathOf(GameObject o)
    {
        var parent = o.transform.parent;
        // Gives only the parent's name and the object's own name, e.g. "popup/btnGameAccount";
        // deeper ancestors are left out.
        return parent == null ? o.name : parent.gameObject.name + "/" + o.name;
    }

    // Runs one command line and returns what it printed.
    public static string Run(string line)
    {
        var output = new StringBuilder();
        var before = Snapshot();
        int loadsBefore = loads;
        // e.g. "call Constants.GetGold" splits into "call" and "Constants.GetGold".
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # print nothing.
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        string arg = words.Length > 1 ? words[1] : "";

        // Each command runs inside EngineHost.Invoke and is followed by one frame, so its effects
        // show up in the report.
        EngineHost.Invoke(() =>
        {
            switch (words[0])
            {
                case "load": Load(arg); break;
                // wait returns before the extra frame, so wait 1 advances exactly 20 frames.
                case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return null;
                case "tap": Tap(arg, output); break;
                case "call": Call(arg, output); break;
                case "show": output.AppendLine(arg + " = " + Show(arg)); break;
                case "set": Set(arg); break;
                case "press": Input.mousePressed = true; break;
                case "release": Input.mousePressed = false; break;
                default: output.AppendLine("unknown command: " + words[0]); break;
            }
            Wait(FrameTime);
            return null;
        });
        // After a load the baseline becomes the built snapshot, so objects from the old scene are
        // not compared, and changes are measured from the new scene's built state.
        bool loaded = loads != loadsBefore;
        if (loaded)
        {
            output.AppendLine("scene: " + Current);
            before = built;
        }
        Func<GameObject, bool> shownNow = o => loaded ? o.activeSelf : o.activeInHierarchy;
        foreach (var pair in Snapshot())
        {
            // Objects missing from the baseline, that is, created by the command, are never
            // reported on or off; old is then the default tuple with null text.
            bool known = before.TryGetValue(pair.Key, out var old), now = shownNow(pair.Key);
            var parent = pair.Key.transform.parent?.gameObject;
            // A child whose parent flipped visibility is reported only if its own activeSelf
            // changed too, so hiding a panel prints one off line rather than one per child.
            bool parentChanged = parent != null && before.TryGetValue(parent, out var p) && p.Item1 != shownNow(parent);
            if (known && old.Item1 != now && (!parentChanged || old.Item2 != pair.Key.activeSelf))
                output.AppendLine((now ? "on:  " : "off: ") + PathOf(pair.Key));
            // Text is printed for shown objects when it changed, and for every shown text after a
            // load; new objects count as changed because their old text is null.
            if (!string.IsNullOrEmpty(pair.Value.Item3) && pair.Value.Item1 && (old.Item3 != pair.Value.Item3 || loaded))
                output.AppendLine("text " + PathOf(pair.Key) + ": " + pair.Value.Item3);
        }
        // Logs are printed and then cleared, so each one appears in one report only.
        foreach (var log in EngineHost.Logs) output.AppendLine("log: " + log);
        EngineHost.Logs.Clear();
        return output.ToString();
    }

    static void Tap(string path, StringBuilder output)
    {
        // The tap goes through only when the path resolves to a Button that is active in the
        // hierarchy and interactable.
        var button = Resolve(path) as Button;
        if (button == null) output.AppendLine("no button " + path);
        else if (!button.gameObject.activeInHierarchy || !button.interactable) output.AppendLine(path + " is not on screen");
        else button.onClick.Invoke();
    }

    /// <summary>
    /// e.g. "call Constants.GetGold" finds no component for Constants, calls the static method and,
    /// with empty prefs, prints "Constants.GetGold returned 0".
    /// </summary>
    static void Call(string arg, StringBuilder output)
    {
        var parts = arg.Split(' ');
        int dot = parts[0].LastIndexOf('.');
        var path = parts[0].Substring(0, dot);
        Type type = null;
        // A path with a dot resolves to an object whose runtime type supplies the method; a bare
        // type name goes through Target, which gives a null target for non-component types, so
        // only static methods fit.
        var target = path.Contains('.') ? Resolve(path) : Target(path, out type);
        type = type ?? target.GetType();
        // Takes the first method of any visibility with that name and argument count; overloads
        // with the same count cannot be told apart.
        var method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
            .First(m => m.Name == parts[0].Substring(dot + 1) && m.GetParameters().Length == parts.Length - 1);
        // Each argument is parsed as int and converted to the parameter type, so only numeric
        // parameters can be passed.
        var result = method.Invoke(target, method.GetParameters().Select((p, i) => Convert.ChangeType(int.Parse(parts[i + 1]), p.ParameterType)).ToArray());
        // A method returning IEnumerator is started as a coroutine on target, which must then be a
        // MonoBehaviour; void methods print nothing.
        if (result is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        else if (method.ReturnType != typeof(void)) output.AppendLine(parts[0] + " returned " + result);
    }

    static object Target(string typeName, out Type type)
    {
        // Looks in the game's assembly first, then for UnityEngine.<name>.
        type = typeof(MenuEventListener).Assembly.GetType(typeName) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + typeName);
        if (type == null) throw new ArgumentException("no type " + typeName);
        // Non-component types return null with the type set, for static access.
        if (!typeof(Component).IsAssignableFrom(type)) return null;
        var t = type;
        return EngineHost.Objects.Select(o => o.GetComponent(t)).FirstOrDefault(c => c != null) ?? throw new ArgumentException("no " + typeName + " in the scene");
    }

    /// <summary>
    /// PlayerPrefs.key reads the saved string, or else the int as text, and gives "(none)" when the
    /// key is absent.
    /// </summary>
    static object Resolve(string path)
    {
        var parts = path.Split('.');
        if (parts[0] == "PlayerPrefs")
            return PlayerPrefs.HasKey(parts[1]) ? (object)(PlayerPrefs.GetString(parts[1], null) ?? PlayerPrefs.GetInt(parts[1]).ToString()) : "(none)";
        object value = Target(parts[0], out var type);
        foreach (var name in parts.Skip(1))
        {
            // A segment such as mainSpaceShip[2] reads the field mainSpaceShip and then element 2
            // through IList.
            var index = name.Contains('[') ? int.Parse(name.Split('[', ']')[1]) : -1;
            var member = index >= 0 ? name.Split('[')[0] : name;
            // Fields are looked up before properties, with any visibility, instance or static.
            var field = type.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            var property = field == null ? type.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static) : null;
            value = field != null ? field.GetValue(value) : property.GetValue(value);
            if (index >= 0) value = ((IList)value)[index];
            // The next segment is looked up on this value's runtime type; a null value leaves type
            // null, and any further segment then cannot be looked up.
            type = value?.GetType();
        }
        return value;
    }

    static string Show(string path)
    {
        var value = Resolve(path);
        switch (value)
        {
            case Text text: return "\"" + text.text + "\"" + (text.gameObject.activeInHierarchy ? "" : " (hidden)");
            case GameObject o: return o.activeInHierarchy ? "shown" : "hidden";
            case Component c: return c.gameObject.activeInHierarchy ? "shown" : "hidden";
            // string must come before IEnumerable, because a string is itself enumerable and would
            // print as its characters.
            case string s: return s;
            case IEnumerable list: return "[" + string.Join(", ", list.Cast<object>()) + "]";
            default: return value == null ? "null" : value.ToString();
        }
    }

    /// <summary>
    /// e.g. "set Constants.loseCount 3" stores the int 3 in the static field.
    /// </summary>
    static void Set(string arg)
    {
        var parts = arg.Split(' ', 2);
        int dot = parts[0].LastIndexOf('.');
        var owner = Resolve(parts[0].Substring(0, dot));
        var type = owner as Type;
        string name = parts[0].Substring(dot + 1);
        // With a single dot the owner is a type name; Target gives the component, or null with the
        // type for static fields.
        if (parts[0].IndexOf('.') == dot) owner = Target(parts[0].Substring(0, dot), out type);
        type = type ?? owner.GetType();
        var field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
        // The text is parsed by the field's type: Vector2 takes "x,y", and any other type goes
        // through its implicit conversion from int, which that type must declare.
        object value = field.FieldType == typeof(string) ? parts[1]
            : field.FieldType == typeof(float) ? float.Parse(parts[1], CultureInfo.InvariantCulture)
            : field.FieldType == typeof(bool) ? bool.Parse(parts[1])
            : field.FieldType == typeof(int) ? int.Parse(parts[1])
            : field.FieldType == typeof(Vector2) ? new Vector2(float.Parse(parts[1].Split(',')[0], CultureInfo.InvariantCulture), float.Parse(parts[1].Split(',')[1], CultureInfo.InvariantCulture))
            : field.FieldType.GetMethod("op_Implicit", new[] { typeof(int) }).Invoke(null, new object[] { int.Parse(parts[1]) });
        field.SetValue(owner, value);
    }
}
