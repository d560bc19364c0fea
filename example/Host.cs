// The host's part: registers the scenes and the store's catalog, and runs the typed commands (see the
// README) through the engine stand-in. The tests drive the game through this same runner.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Host
{
    /// <summary>Registers the scenes and the catalog and loads the Title scene.</summary>
    public static void Start(string storageFolder = null)
    {
        if (storageFolder != null) Application.persistentDataPath = storageFolder;
        Scenes.Register();
        StoreStandIn.SetPrice(IAPManager.productIdPremiumBundle, 2.99m, "USD", "$2.99");
        Engine.Load(GameManager.SceneTitle);
        Engine.Run(2 * Engine.FrameTime);
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject Find(string name) =>
        GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);

    static GameObject Ball => Find("Player");

    /// <summary>An object under a canvas whose raycaster is off (a dialog is open) or under a canvas group
    /// that blocks raycasts takes no pointer input.</summary>
    static GameObject Pointed(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<GraphicRaycaster>() is GraphicRaycaster r && !r.enabled || t.GetComponent<CanvasGroup>() is CanvasGroup g && !g.blocksRaycasts)
                throw new ArgumentException(go.name + " takes no input now");
        return go;
    }

    /// <summary>The active button at or under the object that holds a listener of that name, if a
    /// player could press it.</summary>
    static Button Pressed(string name, string method)
    {
        Transform root = Find(name).transform;
        Button button = Engine.Objects.Where(o => o.activeInHierarchy && Under(o.transform, root)).Select(o => o.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.onClick.Listeners.Any(l => l.Method.Name == method))
            ?? throw new ArgumentException("no active button at or under " + name + " runs " + method);
        if (!button.interactable) throw new ArgumentException(button.name + " is disabled");
        Pointed(button.gameObject);
        return button;
    }

    static bool Under(Transform t, Transform root) => t != null && (t == root || Under(t.parent, root));

    /// <summary>Runs one command line; a line that cannot be run prints why, and the host goes on.</summary>
    public static void Execute(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        try
        {
            switch (a[0])
            {
                case "wait": Engine.Run(Number(a[1])); break;
                case "key": Engine.PressKey(Enum.Parse<KeyCode>(a[1])); Engine.Frame(); break;
                case "button": Engine.PressButton(a[1]); Engine.Frame(); break;
                case "axis": Engine.SetAxis(a[1], Number(a[2])); break;
                case "finger": Engine.SetTouch(new Vector2(Number(a[1]), Number(a[2]))); Engine.Frame(); break;
                case "lift": Engine.LiftTouch(); Engine.Frame(); break;
                case "click" when a.Length > 2: Pressed(a[1], a[2]).onClick.Invoke(); Engine.Frame(); break;
                case "click":
                    IPointerClickHandler handler = Pointed(Find(a[1])).GetComponent<IPointerClickHandler>() ?? throw new ArgumentException(a[1] + " takes no pointer click");
                    handler.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
                    Engine.Frame();
                    break;
                case "enter": Ball.SendMessage("OnTriggerEnter", Collider(a[1])); Engine.Frame(); break;
                case "hit":
                    Collider other = Collider(a[1]);
                    Ball.SendMessage("OnCollisionEnter", new Collision
                    {
                        gameObject = other.gameObject,
                        contacts = new[] { new ContactPoint { point = Ball.transform.position + Vector3.down * 0.5f, normal = Vector3.up } },
                        impulse = Vector3.zero
                    });
                    Engine.Frame();
                    break;
                case "move": Ball.GetComponent<Rigidbody>().position = new Vector3(Number(a[1]), Number(a[2]), Number(a[3])); break;
                case "load": Engine.Load(a[1]); break;
                case "show": Show(); break;
                default: Engine.Print("Unknown command: " + a[0]); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            Engine.Print("Cannot run '" + line + "': " + e.Message);
        }
    }

    static Collider Collider(string name) =>
        Find(name).GetComponentInChildren<Collider>() is Collider c && c.enabled ? c : throw new ArgumentException(name + " has no enabled collider");

    /// <summary>Prints the scene, the current window and dialog, the main camera's enabled image effects,
    /// every active text and each button's state.</summary>
    public static void Show()
    {
        Engine.Print("Scene: " + SceneManager.GetActiveScene().name);
        foreach (NavigationManager nm in UnityEngine.Object.FindObjectsOfType<NavigationManager>())
            Engine.Print("Window: " + nm.GetCurrentWindow()?.name + (nm.IsDialogOpen() ? ", dialog: " + nm.GetCurrentDialog().name : ""));
        if (Camera.main is Camera camera)
            foreach (Behaviour effect in new Behaviour[] { camera.GetComponent<ColorCorrectionCurves>(), camera.GetComponent<Kirnu.MarvelousBloom>(),
                camera.GetComponent<Smaa.SMAA>(), camera.GetComponent<BlurBehind>(), camera.GetComponent<ScreenTextureBlend>() }.Where(e => e != null && e.enabled))
                Engine.Print("Effect " + effect.GetType().Name);
        foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
            if (!string.IsNullOrEmpty(text)) Engine.Print("Text " + go.name + ": " + text.Replace("\n", " "));
            if (go.GetComponent<Selectable>() is Selectable s) Engine.Print("Button " + go.name + (s.interactable ? "" : " (disabled)"));
            else if (go.GetComponent<Image>() is Image i && i.color.a > 0.01f)
                Engine.Print("Image " + go.name + ": " + (i.color == Color.white ? "white" : i.color == Color.black ? "black" : i.color.ToString()));
        }
    }
}
