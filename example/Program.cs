// The start: does the engine's part (scene builders, player loop, host input) and runs the game
// from GameApplication, reading one command a line from standard input (see README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public const float Frame = 1f / 60f;

    /// <summary>
    /// RegisterScenes runs before Start because the frame stepped by Start already runs the game,
    /// and any scene the game loads needs its builder registered. Blank lines are skipped. The loop
    /// ends at end of input or when Run returns false on quit, and the exit code is 0 either way.
    /// </summary>
    public static int Main()
    {
        RegisterScenes();
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            // Each command is echoed before it runs, so the transcript shows every command ahead
            // of the lines it prints.
            Console.WriteLine("> " + line);
            if (!Run(line)) break;
        }
        return 0;
    }

    /// <summary>Starts the game as the engine does: the startup object, then frames.</summary>
    public static void Start()
    {
        new GameObject("GameApplication").AddComponent<GameApplication>();
        // One frame runs straight after the GameApplication object is created, so its start-up
        // code has run before the first command is read.
        EngineHost.Step(Frame);
    }

    public static void Wait(float seconds)
    {
        // Rounds to whole frames: "wait 0.5" gives 0.5 / (1/60) = 30 steps, and anything under
        // half a frame (about 0.0083 s) gives none. Run still adds its own frame afterwards.
        for (int i = 0, n = Mathf.RoundToInt(seconds / Frame); i < n; i++) EngineHost.Step(Frame);
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The words after the first are rejoined with single spaces, so a name containing spaces
        // survives: "tap Play  Button" gives arg "Play Button".
        string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
        switch (words[0])
        {
            // The invariant culture makes "0.5" parse the same on every machine locale.
            case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "tap": With(arg, EngineHost.Click); break;
            // Only the object comes from the name; the pointer position passed is always the
            // screen centre.
            case "down": With(arg, go => EngineHost.PointerDown(go, new Vector2(Screen.width / 2f, Screen.height / 2f))); break;
            case "drag":
                // Unlike the other commands, drag reads its x and y from the second and third
                // words directly rather than from arg.
                EngineHost.Drag(new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
                break;
            case "up": EngineHost.PointerUp(); break;
            case "key": EngineHost.PressKey(arg); break;
            // Pause is set before focus is dropped, and resume restores focus before unpausing, so
            // resume undoes pause in reverse order.
            case "pause": EngineHost.Pause(true); EngineHost.Focus(false); break;
            case "resume": EngineHost.Focus(true); EngineHost.Pause(false); break;
            case "screen": PrintScreen(); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
        // Every command except quit, unknown ones included, is followed by one frame, so its
        // effect is visible to the next command.
        EngineHost.Step(Frame);
        return true;
    }

    static void With(string name, Action<GameObject> act)
    {
        GameObject go = FindActive(name);
        if (go == null) Console.WriteLine("not found: " + name);
        else act(go);
    }

    /// <summary>The first active object named NAME or NAME(Clone), or whose path ends with NAME.</summary>
    public static GameObject FindActive(string name)
    {
        // Returns the first match in the order FindObjectsOfType yields, so when several objects
        // match, that order decides. Objects under an inactive parent fail activeInHierarchy and
        // never match.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy) continue;
            // Three ways to match: the exact name, the "(Clone)" name an instantiated copy gets,
            // or a path suffix, so "Canvas/CutScreen" finds "UICanva/Canvas/CutScreen". The
            // leading "/" keeps "Screen" from matching "CutScreen".
            if (go.name == name || go.name == name + "(Clone)" || PathOf(t).EndsWith("/" + name)) return go;
        }
        return null;
    }

    static string PathOf(Transform t)
    {
        // Recurses to the root first, giving names from the root down, such as
        // "UICanva/Canvas_Top/TipsParent".
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>Prints each active object under UICanva with its text, sprite and alpha.</summary>
    public static void PrintScreen()
    {
        // GameObject.Find returns only active objects, so nothing is printed while UICanva is
        // missing or inactive.
        GameObject canva = GameObject.Find("UICanva");
        if (canva != null) Print(canva.transform, 0);
    }

    static void Print(Transform t, int depth)
    {
        // Checking activeSelf is enough here because returning at an inactive object also leaves
        // out its whole subtree.
        if (!t.gameObject.activeSelf) return;
        string s = new string(' ', depth * 2) + t.name;
        Text text = t.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text)) s += " \"" + text.text + "\"";
        Image image = t.GetComponent<Image>();
        if (image != null && image.sprite != null) s += " sprite=" + image.sprite.name;
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        // Two spaces of indent per level. Alpha has at most two decimals, so 0.5 prints "0.5" and
        // 1 prints "1".
        if (group != null) s += " alpha=" + group.alpha.ToString("0.##", CultureInfo.InvariantCulture);
        Console.WriteLine(s);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
    }

    /// <summary>One builder per scene name the game loads; each makes that scene's root objects.</summary>
    public static void RegisterScenes()
    {
        EngineHost.RegisterScene("LoadingScene", () =>
        {
            GameObject root = new GameObject("LoadingScene");
            // Built inactive so that LoadingSceneFade is only awakened at SetActive(true), when
            // the Image child already exists.
            root.SetActive(false);
            Child(root, "Image").AddComponent<Image>();
            root.AddComponent<LoadingSceneFade>();
            root.SetActive(true);
        });
        EngineHost.RegisterScene("LoadingBlankScene", () => new GameObject("LoadingBlankScene").AddComponent<LoadingBlankScene>());
        // Every style name in GameSetting's list shares the one builder below, so all styles get
        // the same layout.
        foreach (GameSetting.SceneStyle style in GameSetting.Instance.lis_SceneStyle)
        {
            EngineHost.RegisterScene(style.SceneStyleName, BuildStyleScene);
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject UI(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        // Adding a RectTransform replaces the plain Transform, so these children can be sized and
        // anchored as UI.
        go.AddComponent<RectTransform>();
        return go;
    }

    static void BuildStyleScene()
    {
        // UI: the canvases the panels are created under.
        GameObject canva = new GameObject("UICanva");
        GameObject canvas = UI(canva, "Canvas");
        canvas.AddComponent<Canvas>();
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        // CutScreen starts fully transparent.
        UI(canvas, "CutScreen").AddComponent<CanvasGroup>().alpha = 0;
        GameObject top = UI(canva, "Canvas_Top");
        UI(top, "TipsParent");
        UI(top, "TopParent");
        GameObject gold = UI(top, "CurrencyGold");
        // Kept inactive until sp_Icon and tx_Currency are assigned, so CurrencyGold only wakes
        // with both set.
        gold.SetActive(false);
        CurrencyGold currency = gold.AddComponent<CurrencyGold>();
        currency.sp_Icon = UI(gold, "sp_Icon").AddComponent<Image>();
        currency.tx_Currency = UI(gold, "tx_Currency").AddComponent<Text>();
        UI(canva, "Canvas_Touch");
        UI(canva, "HUDCanvas");
        UI(canva, "ScreenMask").SetActive(false);
        new GameObject("EventSystem").AddComponent<EventSystem>();

        // Cameras: the main view, the scope (turned by aiming, holding the bullet start) and the
        // bullet-follow camera.
        GameObject shooting = new GameObject("ShootingController");
        shooting.SetActive(false);
        ShootingController sc = shooting.AddComponent<ShootingController>();
        GameObject main = Child(shooting, "MainCamera");
        main.transform.position = new Vector3(0, 1, -2);
        sc.MainCamera = main.AddComponent<Camera>();
        // The scope sits on a pivot that undoes GameSetting's yaw offset, so a centred aim looks along +z.
        GameObject pivot = Child(shooting, "ShotPivot");
        pivot.transform.position = new Vector3(0, 1, 0);
        // The pivot's yaw cancels the camera's: with an offset of 30, the pivot turns -30 and
        // ShotCamera +30 locally, so a centred scope faces world yaw 0.
        pivot.transform.localEulerAngles = new Vector3(0, -GameSetting.Instance.Camare_X_Offect, 0);
        GameObject shot = Child(pivot, "ShotCamera");
        shot.transform.localEulerAngles = new Vector3(0, GameSetting.Instance.Camare_X_Offect, 0);
        sc.ShotCamera = shot.AddComponent<Camera>();
        shot.SetActive(false);
        // BulletStartPos is a child of ShotCamera, so it turns with the scope.
        sc.tran_BulletStartPos = Child(shot, "BulletStartPos").transform;
        sc.tran_WeaponParent = Child(shooting, "WeaponParent").transform;
        sc.tran_WeaponParent.localPosition = new Vector3(0, -0.2f, 0.5f);
        sc.tran_idle = Child(shooting, "idle").transform;
        sc.tran_NowCameraGold = Child(main, "NowCameraGold").transform;
        GameObject follow = Child(shooting, "CameraMove");
        follow.SetActive(false);
        sc.sCameraMove = follow.AddComponent<CameraMove>();
        sc.sCameraMove.GameCamera = follow.AddComponent<Camera>();

        // The scene controller with its map slots, environment, effects and towers.
        GameObject sceneGo = new GameObject("GameScene");
        sceneGo.SetActive(false);
        GameScene scene = sceneGo.AddComponent<GameScene>();
        scene.sShootingController = sc;
        scene.tran_Start = Child(sceneGo, "Start").transform;
        // Start, Center and Out lie at x = 60, 0 and -60 on the line z = 30; Start_2 is Start
        // lowered by 150.
        scene.tran_Start.position = new Vector3(60, 0, 30);
        scene.tran_Center = Child(sceneGo, "Center").transform;
        scene.tran_Center.position = new Vector3(0, 0, 30);
        scene.tran_Out = Child(sceneGo, "Out").transform;
        scene.tran_Out.position = new Vector3(-60, 0, 30);
        scene.Tween_Start_2 = Child(sceneGo, "Start_2").transform;
        scene.Tween_Start_2.position = new Vector3(60, -150, 30);
        scene.tran_Scene_Env = Child(sceneGo, "Env").transform;
        scene.ps_ChapterWin = Child(sceneGo, "ps_ChapterWin").AddComponent<ParticleSystem>();
        scene.ps_LevelUp = Child(sceneGo, "ps_LevelUp").AddComponent<ParticleSystem>();
        GameObject tower = Child(scene.tran_Scene_Env.gameObject, "Tower");
        // The single inactive Tower under Env is the only entry of lis_Tower.
        tower.SetActive(false);
        scene.lis_Tower = new[] { tower.transform };

        // Roots built inactive are activated only now that every reference is wired. The order
        // canvas, gold, shooting, scene means GameScene wakes after ShootingController.
        canva.SetActive(true);
        gold.SetActive(true);
        shooting.SetActive(true);
        sceneGo.SetActive(true);
    }
}
