/*
 * Boots the game with a device's settings and plays it from text commands. Exec splits a line,
 * sends it to the wait, finger, key, lifecycle, network or inspection command, and returns any
 * report or error as text ending in a newline. Finger commands go through Press, which resolves a
 * slash path with Find and refuses objects that are off screen, can't take a press or lie under
 * the popup opened last. Click and Drag then deliver pointer events straight to the object's
 * components and step frames between them. Each step that runs the engine checks
 * Engine.QuitRequested and calls Quit, after which Ended is true and every further command returns
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: starts it as the device would, steps its frames, and turns
/// typed commands into what a player's finger, the back key and the operating system do.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Set once by Quit. From then on Exec ignores every line, and Program's read loop stops.
    /// </summary>
    public bool Ended { get; private set; }

    /// <summary>
    /// The engine is reset and the Application and Screen values are set before scene 0 is loaded,
    /// so the boot scene's scripts already see the chosen data folder, editor flag, language and
    /// screen size.
    /// </summary>
    public GameHost(string dataDir, string language = null, bool editor = false, int width = 1080, int height = 1920)
    {
        Engine.Reset();
        Directory.CreateDirectory(dataDir);
        // Made absolute here, so a relative folder is resolved against the current working
        // directory once, at start.
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        Application.isEditor = editor;
        // A null language means English. Any other name is matched to a SystemLanguage member
        // ignoring case; a name that matches none throws out of the constructor.
        Application.systemLanguage = language == null ? SystemLanguage.English
            : (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language, true);
        Screen.width = width;
        Screen.height = height;
        // The builder must be installed and the art registered before the first LoadSceneNow, or
        // scene 0 would have nothing to build from.
        Engine.SceneBuilder = Scenes.Build;
        Scenes.RegisterArt();
        Engine.LoadSceneNow(0);
        // The same call that 'wait 1' makes. It runs before the first command is read, but unlike
        // wait it doesn't check for a quit request.
        Engine.Run(1f);
    }

    public string Exec(string line)
    {
        // Everything from '#' on is dropped, so a line like 'wait 0.5 # settle' yields the words
        // 'wait' and '0.5'. A line that is empty after this, or any line once Ended is set,
        // returns nothing.
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        // A null separator array splits on any whitespace, and runs of spaces give no empty words.
        var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || Ended) return string.Empty;
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Read with the invariant culture, so '0.5' means a half on any machine's
                    // locale. A word like 'abc' throws FormatException, which is reported below as
                    // a bad number.
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    if (Engine.QuitRequested) Quit();
                    break;
                case "click": return Click(words[1]);
                case "drag": return Drag(words[1], words[2]);
                case "key":
                    // Only escape is known. The press is set on Input and one frame is stepped so
                    // scripts can see it.
                    if (words[1] != "escape") return "unknown key: " + words[1] + "\n";
                    Input.PressKey(KeyCode.Escape);
                    Frame();
                    break;
                case "pause": Pause(); break;
                case "resume": Resume(); break;
                case "away":
                    // The game loses focus and pauses, UnbiasedTime.MoveOn gets a TimeSpan of the
                    // given minutes, and then the game resumes. For example, 'away 90' passes 90
                    // minutes between the pause and the resume.
                    Pause();
                    UnbiasedTime.MoveOn(TimeSpan.FromMinutes(double.Parse(words[1], CultureInfo.InvariantCulture)));
                    Resume();
                    break;
                case "net":
                    // 'off' makes the network unreachable. Any other word makes it reachable over
                    // a local network.
                    Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    Frame();
                    break;
                case "show": return Show();
                // The remaining words are joined back with single spaces, so a path whose names
                // contain spaces can still be given.
                case "look": return Look(string.Join(" ", words.Skip(1)));
                case "quit": Quit(); break;
                default: return "unknown command: " + words[0] + "\n";
            }
        }
        catch (IndexOutOfRangeException)
        {
            // The '#' part was already cut from line, so the message echoes only the command
            // itself.
            return "missing argument: " + line.Trim() + "\n";
        }
        catch (FormatException)
        {
            return "bad number: " + line.Trim() + "\n";
        }
        return string.Empty;
    }

    /// <summary>
    /// Every single-frame step in this class goes through here, so a quit raised by game code
    /// during that frame ends the host right after it.
    /// </summary>
    void Frame()
    {
        Engine.Frame();
        if (Engine.QuitRequested) Quit();
    }

    /// <summary>
    /// Focus is lost before the pause begins. Resume undoes the two in the opposite order and then
    /// steps a frame, so the handlers' effects are visible to the next command.
    /// </summary>
    void Pause()
    {
        Engine.Broadcast("OnApplicationFocus", false);
        Engine.Broadcast("OnApplicationPause", true);
    }

    void Resume()
    {
        Engine.Broadcast("OnApplicationPause", false);
        Engine.Broadcast("OnApplicationFocus", true);
        Frame();
    }

    /// <summary>The app is closed: the quit message goes out and nothing runs after it.</summary>
    public void Quit()
    {
        // Quit is reached from Exec, from Frame and from the end of Program. This guard keeps
        // OnApplicationQuit from going out more than once.
        if (Ended) return;
        Ended = true;
        Engine.Broadcast("OnApplicationQuit");
        UnbiasedTime.Keep();
    }

    #region Finding objects

    static IEnumerable<GameObject> Roots()
    {
        // Roots of the active scene first, then the engine's DontDestroy roots. Entries may be
        // destroyed objects, which callers skip with null checks.
        return SceneManager.GetActiveScene().GetRootGameObjects().Concat(Engine.DontDestroyRoots());
    }

    /// <summary>
    /// Object names from a scene root joined by '/'; a number picks a child by its index. A slot's
    /// path stands for the dog in it.
    /// </summary>
    public static GameObject Find(string path)
    {
        // The first part must name a root. A part that parses as an int is taken as a child index,
        // so 'PlaceSystem/3' is the fourth child; such a part is never matched by name. A name
        // matches the first child in order that carries it. An index past the end, or a name that
        // no child has, makes the result null.
        var parts = path.Split('/');
        var current = Roots().FirstOrDefault(r => r != null && r.name == parts[0]);
        for (int i = 1; current != null && i < parts.Length; i++)
        {
            int index;
            Transform next = null;
            if (int.TryParse(parts[i], out index))
            {
                if (index < current.transform.childCount) next = current.transform.GetChild(index);
            }
            else
            {
                for (int c = 0; c < current.transform.childCount; c++)
                {
                    var child = current.transform.GetChild(c);
                    if (child.name == parts[i] && child.gameObject != null) { next = child; break; }
                }
            }
            current = next == null ? null : next.gameObject;
        }
        // A slot with a Doge somewhere below it resolves to the Doge's object. So
        // 'PlaceSystem/Slot4' addresses the dog standing in slot 4, and an empty slot returns the
        // slot itself.
        if (current != null && current.GetComponent<DogePlace>() != null)
        {
            var doge = current.GetComponentInChildren<Doge>();
            if (doge != null) return doge.gameObject;
        }
        return current;
    }

    /// <summary>Hidden popups and buttons are moved far off screen; inactive ones are not drawn.</summary>
    public static bool OnScreen(GameObject go)
    {
        // The object counts as hidden if it, or any ancestor with a RectTransform, has an anchored
        // x or y of 5000 or more in size. Popups in Scenes wait at x = 10000, so they fail this
        // check until they are moved in.
        if (!go.activeInHierarchy) return false;
        for (var t = go.transform; t != null; t = t.parent)
        {
            var rect = t as RectTransform;
            if (rect != null && (Mathf.Abs(rect.anchoredPosition.x) >= 5000f || Mathf.Abs(rect.anchoredPosition.y) >= 5000f)) return false;
        }
        return true;
    }

    /// <summary>Where a finger touches the object: its collider's centre, or its position.</summary>
    static Vector2 ScreenPoint(GameObject go)
    {
        var collider = go.GetComponent<BoxCollider2D>();
        // The collider's offset is in local units, so it is scaled by lossyScale; rotation is
        // ignored. For example, an object at (1, 2) with offset (0, -1) and scale 1 is touched at
        // world (1, 1).
        var world = collider != null
            ? go.transform.position + (Vector3)Vector2.Scale(collider.offset, (Vector2)go.transform.lossyScale)
            : go.transform.position;
        return Camera.main.WorldToScreenPoint(world);
    }

    #endregion

    #region Finger

    static void Send<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class
    {
        // The handlers are copied to a list first, so a handler that adds or removes components
        // doesn't disturb the loop. Every handler gets the same data object.
        foreach (var handler in go.GetComponents<Component>().OfType<T>().ToList())
        {
            call(handler, data);
        }
    }

    static bool Handles(GameObject go)
    {
        // Any event-system handler interface or a Button counts. An object with neither can't be
        // pressed.
        return go.GetComponents<Component>().Any(c => c is IEventSystemHandler || c is Button);
    }

    /// <summary>
    /// The checks run in this order: the object exists, is on screen, can take a press with its
    /// collider enabled if it has one, and isn't covered. The first check that fails gives the
    /// message; null means go may be pressed.
    /// </summary>
    string Press(string path, out GameObject go)
    {
        go = Find(path);
        if (go == null) return "no such object: " + path + "\n";
        if (!OnScreen(go)) return "not on screen: " + path + "\n";
        var collider = go.GetComponent<Collider2D>();
        if (!Handles(go) || (collider != null && !collider.enabled)) return "nothing to press at: " + path + "\n";
        if (Covered(go)) return "covered by the open popup: " + path + "\n";
        return null;
    }

    /// <summary>
    /// Panel names in the order they were first seen open, oldest last-removed. Only Covered
    /// updates this list.
    /// </summary>
    readonly List<string> opened = new List<string>();

    /// <summary>While popups or tips are open, the dimmer of the one opened last covers everything else.</summary>
    bool Covered(GameObject go)
    {
        // Closed panels drop out of opened, and newly open ones go to its end in OpenPanels'
        // order. While UISystem reports a popup or tip showing, only objects whose topmost
        // ancestor is named like the panel opened last pass. Popup roots are named after their
        // type, the same name OpenPanels yields.
        var open = OpenPanels().ToList();
        opened.RemoveAll(p => !open.Contains(p));
        opened.AddRange(open.Except(opened));
        var ui = UnityEngine.Object.FindObjectOfType<UISystem>();
        if (ui == null || !ui.HavePopupOrTipsShow()) return false;
        var root = go.transform;
        while (root.parent != null) root = root.parent;
        return root.name != opened.Last();
    }

    string Click(string path)
    {
        GameObject go;
        var error = Press(path, out go);
        if (error != null) return error;
        // The sequence is: pointer down at the touch point, one frame, then up, click and the
        // Button's own Click, then another frame.
        var data = new PointerEventData(null) { position = ScreenPoint(go), pointerId = 0 };
        data.pressPosition = data.position;
        // Input's mouse position and button are set too, for scripts that poll Input instead of
        // handling events.
        Input.mousePosition = data.position;
        Input.PressMouseButton(0);
        Send<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
        Frame();
        // If the first frame destroyed the object, Unity's null comparison makes go equal null,
        // and the release is skipped.
        if (go == null) return string.Empty;
        Send<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
        Send<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d));
        var button = go.GetComponent<Button>();
        if (button != null) button.Click();
        Frame();
        return string.Empty;
    }

    /// <summary>
    /// A drag moves in this many equal steps, with one frame after each.
    /// </summary>
    const int DragSteps = 10;

    string Drag(string path, string targetPath)
    {
        GameObject go;
        var error = Press(path, out go);
        if (error != null) return error;
        Vector2 to;
        // The target is either a world point written 'x,y', such as '4.4,-2.2', read with the
        // invariant culture, or an object path. Anything that isn't two numbers is looked up as a
        // path.
        var xy = targetPath.Split(',');
        float x, y;
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            to = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
        }
        else
        {
            var target = Find(targetPath);
            if (target == null) return "no such object: " + targetPath + "\n";
            to = ScreenPoint(target);
        }
        var from = ScreenPoint(go);
        var data = new PointerEventData(null) { position = from, pressPosition = from, pointerId = 0 };
        Input.mousePosition = from;
        Input.PressMouseButton(0);
        Send<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
        Frame();
        // Begin-drag comes after the press frame. dragging is set only after OnBeginDrag, so the
        // OnDrag calls see it true.
        Send<IBeginDragHandler>(go, data, (h, d) => h.OnBeginDrag(d));
        data.dragging = true;
        for (int i = 1; i <= DragSteps && go != null; i++)
        {
            // Step i puts the pointer i/10 of the way along. For example, from (500, 900) to
            // (1000, 400), step 3 is at (650, 750), and step 10 lands exactly on the target.
            data.position = Vector2.Lerp(from, to, (float)i / DragSteps);
            Input.mousePosition = data.position;
            Send<IDragHandler>(go, data, (h, d) => h.OnDrag(d));
            Frame();
        }
        // If the object was destroyed during the drag, no release is sent. Otherwise pointer-up
        // comes before end-drag.
        if (go == null) return string.Empty;
        Send<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
        Send<IEndDragHandler>(go, data, (h, d) => h.OnEndDrag(d));
        Frame();
        return string.Empty;
    }

    #endregion

    #region What the player sees

    /// <summary>
    /// The report lists the stage's build index and every non-empty Text that is visible, meaning
    /// its alpha is above zero and OnScreen passes. It then adds the open panels, the board, where
    /// the tutorial finger points and the music state.
    /// </summary>
    public string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("stage " + SceneManager.GetActiveScene().buildIndex);
        foreach (var root in Roots())
        {
            if (root == null) continue;
            foreach (var text in root.GetComponentsInChildren<Text>())
            {
                if (!string.IsNullOrEmpty(text.text) && text.color.a > 0f && OnScreen(text.gameObject))
                {
                    sb.AppendLine("  " + PathOf(text.transform) + ": " + text.text.Replace("\n", " "));
                }
            }
        }
        sb.AppendLine("open: " + string.Join(", ", OpenPanels()));
        var place = UnityEngine.Object.FindObjectOfType<PlaceSystem>();
        if (place != null)
        {
            var board = new List<string>();
            for (int i = 0; i < place.TransformsDogePlaces.Count; i++)
            {
                var slot = place.TransformsDogePlaces[i];
                if (!slot.gameObject.activeInHierarchy) continue;
                // Scenes gives each slot one child of its own, so a second child means the slot is
                // taken. In that case the Doge on child 0 is reported. Inactive slots are left out
                // but keep their index, as in '0:3 boxed | 2:-'.
                var doge = slot.childCount > 1 ? slot.GetChild(0).GetComponent<Doge>() : null;
                var what = doge == null ? "-" : doge.ID + (doge.IsBoxing ? " boxed" : "") + (doge.IsOnRace ? " racing" : "");
                board.Add(i + ":" + what);
            }
            sb.AppendLine("board: " + string.Join(" | ", board));
        }
        var tutorial = UnityEngine.Object.FindObjectOfType<TutorialSystem>();
        if (tutorial != null)
        {
            // Read by member name through Wiring.Get. The line is printed only while the finger is
            // active.
            var finger = (Transform)Wiring.Get(tutorial, "TransformFinger");
            if (finger.gameObject.activeInHierarchy) sb.AppendLine("finger: near " + Nearest(finger.position));
        }
        var music = UnityEngine.Object.FindObjectOfType<MusicSystem>();
        if (music != null)
        {
            var bgm = (AudioSource)Wiring.Get(music, "BGM");
            var sound = (AudioSource)Wiring.Get(music, "Sound");
            sb.AppendLine("music: " + (bgm.clip == null ? "none" : bgm.clip.name) + (bgm.mute ? " (muted)" : "") + " | sounds" + (sound.mute ? " muted" : " on"));
        }
        return sb.ToString();
    }

    /// <summary>The object and its active descendants, one a line: where they are and what they show.</summary>
    string Look(string path)
    {
        var go = Find(path);
        if (go == null) return "no such object: " + path + "\n";
        var sb = new StringBuilder();
        Describe(go.transform, sb);
        return sb.ToString();
    }

    /// <summary>
    /// Inactive objects are skipped along with everything under them. Each line gives the path, the
    /// place from ScreenOf or 'off screen', and one entry for each Image, SpriteRenderer, Text,
    /// Camera or armature component. Children follow depth first, in child order.
    /// </summary>
    static void Describe(Transform t, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var at = ScreenOf(t);
        var parts = new List<string> { PathOf(t) + ": " + (OnScreen(t.gameObject) ? "on screen at (" + Mathf.RoundToInt(at.x) + ", " + Mathf.RoundToInt(at.y) + ")" : "off screen") };
        foreach (var c in t.gameObject.GetComponents<Component>())
        {
            if (c is Image image) parts.Add("image " + NameOf(image.sprite) + " material " + NameOf(image.material) + " " + image.color);
            if (c is SpriteRenderer sprite) parts.Add("sprite " + NameOf(sprite.sprite) + " " + sprite.color);
            if (c is Text text) parts.Add("text \"" + text.text.Replace("\n", " ") + "\"");
            if (c is Camera camera) parts.Add("camera size " + camera.orthographicSize.ToString(CultureInfo.InvariantCulture));
            if (c is DragonBones.UnityArmatureComponent armature)
            {
                parts.Add("armature " + t.name + " animation " + (armature.animation.lastAnimationName ?? "none") + (armature.animation.isPlaying ? " playing" : " stopped"));
            }
        }
        sb.AppendLine(string.Join(" | ", parts));
        for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), sb);
    }

    /// <summary>A world object's place through the camera; a canvas's, from the screen's centre in canvas units.</summary>
    static Vector2 ScreenOf(Transform t)
    {
        // Under a CanvasScaler, the anchored positions up to the canvas are summed, scaled by
        // screen height over the scaler's reference height, and added to the screen centre. For
        // example, (0, 860) with a reference height of 1920 on a 1080x1920 screen is at (540,
        // 1820). With no canvas and no camera, the centre is returned.
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var canvas = t;
        while (canvas != null && canvas.gameObject.GetComponent<CanvasScaler>() == null) canvas = canvas.parent;
        if (canvas == null) return Camera.main == null ? centre : (Vector2)Camera.main.WorldToScreenPoint(t.position);
        var at = Vector2.zero;
        // Each transform between t and the canvas is cast to RectTransform. Every object that
        // Scenes creates has one.
        for (var p = t; p != canvas; p = p.parent) at += ((RectTransform)p).anchoredPosition;
        return centre + at * (Screen.height / canvas.gameObject.GetComponent<CanvasScaler>().referenceResolution.y);
    }

    static string NameOf(UnityEngine.Object o) => o == null ? "none" : o.name;

    static IEnumerable<string> OpenPanels()
    {
        foreach (var root in Roots())
        {
            if (root == null) continue;
            foreach (var c in root.GetComponents<MonoBehaviour>())
            {
                // Only components on root objects are checked. A component with a public bool
                // IsOpen property that is true yields its type name. A PopupError whose IsShow
                // member is true yields 'PopupError'. Names come out in root order, which is the
                // order Covered appends them in.
                var open = c.GetType().GetProperty("IsOpen");
                if (open != null && open.PropertyType == typeof(bool) && (bool)open.GetValue(c)) yield return c.GetType().Name;
                if (c is PopupError && (bool)Wiring.Get(c, "IsShow")) yield return "PopupError";
            }
        }
    }

    static string PathOf(Transform t)
    {
        var parts = new List<string>();
        // Names from the topmost ancestor down. Find accepts this form back, unless a name repeats
        // among siblings or parses as a number.
        for (; t != null; t = t.parent) parts.Insert(0, t.name);
        return string.Join("/", parts);
    }

    /// <summary>The object that the tutorial finger points at: the drop zone under it, else the closest button or dog.</summary>
    static string Nearest(Vector3 point)
    {
        // Candidates are on-screen EventTriggerListeners, Doges and FootPrintGroups; only those
        // closer than 2.5 world units count. A drop zone whose collider contains the point scores
        // 0, so it beats anything that is merely near. On a tie, the first one found stays.
        string best = "nothing";
        float bestDistance = 2.5f;
        foreach (var root in Roots())
        {
            if (root == null) continue;
            foreach (var c in root.GetComponentsInChildren<Component>())
            {
                if (!(c is EventTriggerListener || c is Doge || c is FootPrintGroup) || !OnScreen(c.gameObject)) continue;
                // A dog is measured from its racing or its standing finger point, not from its
                // origin.
                var at = c is Doge doge ? (doge.IsOnRace ? doge.FINGER_RECALL_POS : doge.FINGER_NORMAL_POS) : c.transform.position;
                float d = c is FootPrintGroup zone && zone.Collider2DThis.OverlapPoint(point) ? 0f : Vector2.Distance(at, point);
                if (d < bestDistance)
                {
                    bestDistance = d;
                    // A dog is reported by its parent slot's path and its ID, which is how Find
                    // addresses it.
                    best = c is Doge ? PathOf(c.transform.parent) + " (" + ((Doge)c).ID + ")" : PathOf(c.transform);
                }
            }
        }
        return best;
    }

    #endregion
}
