/*
 * The host's part that a Unity scene would hold: builds in code every object that the scripts look
 * up, wires their fields, and plays the game from commands. Sprites and clips are blank placeholders
 * with a name. The camera maps one screen pixel to 0.001 units around the screen's middle (568, 320),
 * so a thing at screen point (X, Y) stands at ((X - 568) / 1000, (Y - 320) / 1000, 0).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// Build it through Build rather than the constructor, which builds nothing: menu, tracking and the
/// games stay null until BuildObjects runs.
/// </summary>
public class GameScene
{
    // A game's own widgets and its restart button's handler.
    private class Board
    {
        /// <summary>
        /// Wire looks up each field name here on the game script, so each needs a matching public
        /// field there; a missing one makes GetField give null and the wiring throw.
        /// </summary>
        public GameObject[] ProgresBar;
        /// <summary>
        /// Entry 0 is put on every bar at build; State prints whichever sprite name a bar holds.
        /// </summary>
        public Sprite[] ProgressSprite = { new Sprite { name = "empty" }, new Sprite { name = "full" } };
        public GameObject RestartButton, TextGoodJob, confetti;
        /// <summary>
        /// Left out of the wiring, bound to the game's own Restart method and called by the restart
        /// command.
        /// </summary>
        public Action Restart;
    }

    public GameObject sceneManager;
    public MenuHandler menu;
    public Tracking tracking;
    public Game1 game1;
    public Game2 game2;
    public Game3 game3;
    private GameObject[] widgets;
    /// <summary>
    /// One entry per game in the order game1, game2, game3, so an entry's index plus one is the
    /// number State prints.
    /// </summary>
    private readonly List<Board> boards = new List<Board>();
    /// <summary>
    /// The image targets in the same order; show and hide find one by its object's name, such as
    /// img_apple.
    /// </summary>
    private readonly List<ImageTargetBehaviour> cards = new List<ImageTargetBehaviour>();

    // Empties the scene, builds it, plays one frame and has the tracker see no card yet.
    public static GameScene Build()
    {
        // Engine state is static, so without this a second Build would keep the first scene's
        // objects and clock.
        Engine.Clear();
        var scene = new GameScene();
        scene.BuildObjects();
        // Awake ran for each in-scene component as it was added; this frame gives every live
        // script its Start, and the NOT_FOUND calls after it tell any handler registered by then
        // that the status went from NOT_FOUND to NOT_FOUND.
        Engine.Frame();
        foreach (var card in scene.cards)
            card.OnTrackerUpdate(TrackableBehaviour.Status.NOT_FOUND);
        return scene;
    }

    private void BuildObjects()
    {
        // Camera.main here takes the first live camera, which is this one; at z -1 with no
        // rotation its rays run along +z and meet things at z 0 after one unit.
        new GameObject("Camera") { tag = "Camera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -1);

        // Scripts added here get Awake at once, in this order, so each Awake sees only the
        // components added above it.
        sceneManager = new GameObject("SceneManager") { tag = "SceneManager" };
        menu = sceneManager.AddComponent<MenuHandler>();
        tracking = sceneManager.AddComponent<Tracking>();
        var sound = sceneManager.AddComponent<SoundManager>();
        sceneManager.AddComponent<ButtonHandler>();
        // The clips are set after SoundManager's Awake, so only Start or later calls see them.
        sound.yay = new AudioClip { name = "Yay" };
        sound.touch = new AudioClip { name = "Touch" };
        sound.bush = new AudioClip { name = "Bush" };
        // Each widget is top level and shown, and its name must be a public field of MenuHandler,
        // since Wire sets fields by these names.
        widgets = new[] { "background", "frame", "book", "ebook", "tips", "setting", "home1", "home2", "home3",
                          "loadingBar", "arrowLeft", "arrowRight", "exit" }.Select(n => Widget(n, null)).ToArray();
        Wire(menu, widgets.ToDictionary(w => w.name, w => (object)w));
        menu.backgroundSprite = Sprites("background", 7);
        menu.loadingSprite = Sprites("loading", 4);

        var arCamera = new GameObject("ARCamera");
        arCamera.AddComponent<ComponentFactoryStarterBehaviour>();
        arCamera.AddComponent<VuforiaBehaviour>();
        arCamera.AddComponent<KeepAliveBehaviour>();
        arCamera.AddComponent<BackgroundPlaneBehaviour>();
        arCamera.AddComponent<HideExcessAreaBehaviour>();

        game1 = Game<Game1>("img_apple");
        // Apples at screen x 160, 200 to 360, y 480; the first stands at world (-0.408, 0.16, 0).
        // As prefabs they are not updated, found by tag or hit by a ray until Instantiate copies
        // them in, and a copy keeps this world place.
        game1.Apple = Enumerable.Range(0, 6).Select(i => Apple(At(160 + 40 * i, 480))).ToArray();

        game2 = Game<Game2>("img_fish");
        // Screen (718, 320) is world (0.15, 0, 0); the game sits unrotated at the origin, so local
        // and world places agree.
        game2.fishingRod = Thing("FishingRod", game2.transform, At(718, 320));
        game2.fishingRod.AddComponent<FishingRod>().FishLine = Thing("FishLine", game2.fishingRod.transform, At(718, 300));
        var jumpPoint = Engine.Prefab("JumpPoint");
        jumpPoint.transform.position = At(518, 240);
        // Fish at screen x 468, 568 and 668, world x -0.1, 0 and 0.1.
        game2.Fish = Enumerable.Range(0, 3).Select(i => Fish(At(468 + 100 * i, 480), jumpPoint)).ToArray();

        game3 = Game<Game3>("img_berry");
        // Bush parents to game3.transform, so game3 must be set first; world places are (0.24,
        // -0.12), (0.34, -0.12) and (0.44, -0.12).
        var bushes = Enumerable.Range(1, 3).Select(i => Bush(i, At(708 + 100 * i, 200))).ToArray();
        (game3.bush1, game3.bush2, game3.bush3) = (bushes[0], bushes[1], bushes[2]);
        game3.berry1 = Berries(bushes[0], 11);
        game3.berry2 = Berries(bushes[1], 14);
        game3.berry3 = Berries(bushes[2], 9);
        game3.parrow = Engine.Prefab("HintArrow");
        // Once copied into the scene, the hint arrow answers a search for the Berry tag along with
        // the berries.
        game3.parrow.tag = "Berry";
        game3.parrow.AddComponent<Arrow>();
        // Screen (1008, 280), 80 pixels above the third bush's middle.
        game3.parrow.transform.position = At(1008, 280);
    }

    // The world point in front of the camera that shows at screen point (x, y).
    private static Vector3 At(float x, float y) => new Vector3((x - 568) / 1000, (y - 320) / 1000, 0);

    private static Sprite[] Sprites(string name, int count) =>
        Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

    // Sets a script's fields by name, as a scene does.
    private static void Wire(object script, Dictionary<string, object> values)
    {
        // GetField without flags sees only public fields; a missing name gives null and SetValue
        // then throws NullReferenceException, and a value of the wrong type throws
        // ArgumentException.
        foreach (var value in values)
            script.GetType().GetField(value.Key).SetValue(script, value.Value);
    }

    private static GameObject Widget(string name, Transform parent, bool shown = true)
    {
        var widget = new GameObject(name);
        widget.transform.parent = parent;
        widget.AddComponent<Image>();
        widget.SetActive(shown);
        return widget;
    }

    private static GameObject Thing(string name, Transform parent, Vector3 position, string tag = "Untagged")
    {
        var thing = new GameObject(name) { tag = tag };
        // The position is set before the parent, and parenting keeps the world place, so position
        // is a world point either way.
        thing.transform.position = position;
        thing.transform.parent = parent;
        thing.AddComponent<Renderer>();
        return thing;
    }

    // A tappable body: a sphere collider and a rigidbody that hangs until the game drops it.
    private static GameObject Body(GameObject thing, float radius)
    {
        // Radii are world units: at 0.001 units a pixel, 0.015 is a 15-pixel tap target.
        thing.AddComponent<SphereCollider>().radius = radius;
        var body = thing.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.isKinematic = true;
        return thing;
    }

    // An image target holding the game, with the game's progress bars, restart button, banner and confetti.
    private T Game<T>(string card) where T : MonoBehaviour
    {
        var target = new GameObject(card);
        cards.Add(target.AddComponent<ImageTargetBehaviour>());
        target.AddComponent<DefaultTrackableEventHandler>();
        var game = new GameObject(typeof(T).Name);
        game.transform.parent = target.transform;
        var script = game.AddComponent<T>();
        // State and the restart command pick a game by this button being active in the hierarchy,
        // so a game counts as shown only while the button, the game and its card object are all
        // active.
        var board = new Board { RestartButton = Widget("RestartButton", game.transform) };
        board.ProgresBar = Enumerable.Range(1, 3).Select(i => Widget("ProgressBar" + i, game.transform)).ToArray();
        foreach (var bar in board.ProgresBar)
            bar.GetComponent<Image>().sprite = board.ProgressSprite[0];
        board.TextGoodJob = Widget("TextGoodJob", game.transform, false);
        board.TextGoodJob.AddComponent<GoodJob>();
        board.confetti = new GameObject("confetti");
        board.confetti.transform.parent = game.transform;
        board.confetti.AddComponent<Confetti>();
        board.confetti.AddComponent<ParticleSystem>();
        board.confetti.AddComponent<ParticleHandler>();
        board.confetti.AddComponent<Spinning>();
        // The confetti scripts got Awake while it was active; the flag keeps them from the first
        // frame's Start and from Update.
        board.confetti.SetActive(false);
        // Binds to T's public instance method Restart; if none fits Action, this throws
        // ArgumentException.
        board.Restart = (Action)Delegate.CreateDelegate(typeof(Action), script, "Restart");
        // Keys are ProgresBar, ProgressSprite, RestartButton, TextGoodJob and confetti, plus
        // SceneManager below, so each game script needs public fields of all six names.
        var fields = typeof(Board).GetFields().Where(f => f.Name != "Restart").ToDictionary(f => f.Name, f => f.GetValue(board));
        fields["SceneManager"] = sceneManager;
        Wire(script, fields);
        boards.Add(board);
        return script;
    }

    private static GameObject Apple(Vector3 position)
    {
        // Being a prefab, the apple's components get no Awake here; it comes when Instantiate
        // copies it in.
        var apple = Body(Engine.Prefab("Apple"), 0.015f);
        apple.tag = "Apple";
        apple.transform.position = position;
        apple.AddComponent<Renderer>();
        Thing("Leaf", apple.transform, position + new Vector3(0, 0.02f, 0));
        return apple;
    }

    private GameObject Fish(Vector3 position, GameObject jumpPoint)
    {
        var wrapper = Engine.Prefab("FishWrapper");
        wrapper.tag = "Fish";
        wrapper.transform.position = position;
        wrapper.AddComponent<Swimming>();
        // The inner Fish is the tapped body, 30 pixels in radius; under a prefab it is out of the
        // scene too.
        var fish = Body(Thing("Fish", wrapper.transform, position, "Fish"), 0.03f).AddComponent<FishBehaviour>();
        // Reads game2.fishingRod, so the rod must be built before the fish.
        fish.target = game2.fishingRod;
        fish.pjumpPoint = jumpPoint;
        Thing("Arrow", wrapper.transform, position + new Vector3(0, 0.05f, 0)).AddComponent<Arrow>();
        return wrapper;
    }

    private GameObject Bush(int number, Vector3 position)
    {
        // The inner child, tagged Bush1 to Bush3, holds the 40-pixel collider, so a tap's hit
        // names its bush by tag.
        var bush = Thing("bush" + number, game3.transform, position, "BigBush");
        bush.AddComponent<ShakeBush>();
        Thing("Bush", bush.transform, position, "Bush" + number).AddComponent<SphereCollider>().radius = 0.04f;
        return bush;
    }

    // Berries around a bush, behind it as the camera sees them, so that a tap on the bush hits the bush.
    private static GameObject[] Berries(GameObject bush, int count) => Enumerable.Range(0, count).Select(i =>
    {
        var berry = Body(Engine.Prefab("Berry"), 0.01f);
        berry.tag = "Berry";
        // Columns i % 5 - 2 and rows i / 5 - 1 are 20 pixels apart: berry 0 sits at offset (-0.04,
        // -0.02), berry 10 at (-0.04, 0.02). A ray meets the bush collider at 0.96 and a berry at
        // 1.09, and Raycast keeps the nearer.
        berry.transform.position = bush.transform.position + new Vector3((i % 5 - 2) * 0.02f, (i / 5 - 1) * 0.02f, 0.1f);
        berry.AddComponent<Renderer>();
        return berry;
    }).ToArray();

    // Runs each command and answers with the state line after the last.
    public string Execute(params string[] commands)
    {
        foreach (var command in commands)
        {
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Words that are not integers count as 0, and two zeros are appended so number[0] and
            // number[1] always exist: touch 300 gives 300, 0, 0.
            var number = words.Skip(1).Select(w => int.TryParse(w, out var n) ? n : 0).Concat(new[] { 0, 0 }).ToArray();
            // An empty line gives null and falls to the help text.
            switch (words.FirstOrDefault())
            {
                case "frames":
                    for (var i = 0; i < number[0]; i++)
                        Engine.Frame();
                    break;
                case "button":
                    sceneManager.GetComponent<ButtonHandler>().getButton(number[0]);
                    break;
                case "arrow":
                    menu.getArrow(number[0]);
                    break;
                case "show":
                // Hide with no name does not match here and falls to the help text.
                case "hide" when words.Length > 1:
                    var card = cards.FirstOrDefault(c => c.TrackableName == words[1]);
                    // This and the other early returns answer with a message instead of the state
                    // and skip any commands still to come.
                    if (card == null)
                        return "no card " + words[1];
                    card.OnTrackerUpdate(words[0] == "show" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
                    break;
                case "touch":
                    // The touch lasts one frame: that frame's Update calls see it and the frame's
                    // end clears it.
                    Input.BeginTouch(new Vector2(number[0], number[1]));
                    Engine.Frame();
                    break;
                case "click":
                    Input.PressMouse(new Vector3(number[0], number[1], 0));
                    Engine.Frame();
                    break;
                case "restart":
                    // The first game, in build order, whose restart button shows.
                    var board = boards.FirstOrDefault(b => b.RestartButton.activeInHierarchy);
                    if (board == null)
                        return "no restart button shows";
                    board.Restart();
                    board.confetti.GetComponent<ParticleHandler>().Simulate();
                    break;
                default:
                    return "commands: frames N, button N, arrow N, show NAME, hide NAME, touch X Y, click X Y, restart";
            }
        }
        return State();
    }

    public string State()
    {
        var state = $"screen {menu.flag} {menu.background.GetComponent<Image>().sprite.name}; shows"
                    + string.Concat(widgets.Where(w => w.activeSelf).Select(w => " " + w.name))
                    + $"; tracking {tracking.isTracking} target {tracking.TargetID}";
        // Each shown game adds its number, its three bar sprite names, and whether banner and
        // confetti are active, printed as True or False.
        foreach (var board in boards.Where(b => b.RestartButton.activeInHierarchy))
            state += $"; game{boards.IndexOf(board) + 1} bars"
                     + string.Concat(board.ProgresBar.Select(b => " " + b.GetComponent<Image>().sprite.name))
                     + $" banner {board.TextGoodJob.activeSelf} confetti {board.confetti.activeSelf}";
        return state;
    }
}
