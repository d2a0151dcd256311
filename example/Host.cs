// The host's part: stands in for the Android app that embeds the player and for the scenes and
// prefabs of the Unity project. It registers them, starts with Scenes/New Scene loaded and turns
// command lines into messages to "GameLogic", pointer, touch and gyroscope input, and frames.
using System;
using System.Globalization;
using OldMoatGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Each name must match a public field of SoundPlayer, because Common looks the field up by
    /// this string and stores in it the AudioSource of a child node with the same name.
    /// </summary>
    static readonly string[] clips = { "click", "right", "wrong", "youareright", "shortright", "shortwrong", "chunxiaofa", "chunxiaomid", "chunxiaonear", "miluo", "newclick", "newwrong", "tips" };
    /// <summary>
    /// Fingers of the previous touch command; its length decides the phase of the next ones, and it
    /// starts empty so the first touch command makes every finger Began.
    /// </summary>
    Touch[] lastTouches = new Touch[0];

    /// <summary>
    /// Runs one command per line of standard input until the stream ends; the constructor has
    /// already loaded the first scene and run a frame, so the first command meets a built scene.
    /// </summary>
    public static void Main()
    {
        Host host = new Host();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            host.Execute(line);
        }
    }

    public Host()
    {
        PlayerLoop.Reset();
        // 1920 by 1080 matches the size Node gives the Canvas and the full-screen panels, and
        // Common centres the Canvas at 960, 540.
        Screen.SetResolution(1920, 1080, true);
        SystemInfo.supportsGyroscope = true;
        WebCamTexture.devices = new[] { new WebCamDevice { name = "front camera", isFrontFacing = true }, new WebCamDevice { name = "rear camera" } };
        Shader.Register("Sprites/Default");
        Shader.Register("Custom/BrightnessSaturationAndContrast");

        // Each build runs when its path is loaded; BackgroundImg3 must come after Common, since
        // Background parents it under the Canvas that Common creates, and GameLogic finds it by
        // this name.
        Scene("Scenes/New Scene", () => { Common<GameLogic>(); Background("BackgroundImg3"); });
        // DrawlinePanel builds its panel without a parent, so it is moved under the Canvas here;
        // Canvas() finds that object by name and only works once Common has run.
        Scene("Scenes/DrawlineScene", () => { Common<DrawlineLogic>(); DrawlinePanel().transform.SetParent(Canvas()); });
        Scene("Scenes/FruitScene", () =>
        {
            SplitLogic logic = Common<SplitLogic>();
            GameObject panel = Node("SwipePanel", Canvas(), 1920, 1080);
            panel.AddComponent<Image>();
            On(panel, EventTriggerType.BeginDrag, logic.BeginDrag);
            On(panel, EventTriggerType.Drag, logic.Drag);
            On(panel, EventTriggerType.EndDrag, logic.EndDrag);
        });
        Scene("Scenes/PuzzleScene", () => Common<PuzzleLogic>());
        Scene("Scenes/RotatePuzzleScene", () => Common<RotatePuzzleLogic>());
        Scene("Scenes/ar", () =>
        {
            Common<BaseLogic>();
            GameObject.Find("Main Camera").AddComponent<GyroController>();
            GameObject background = new GameObject("ARBackground");
            background.AddComponent<Renderer>();
            background.AddComponent<ARDev>();
            GameObject model = new GameObject("Model");
            model.AddComponent<Renderer>();
            model.AddComponent<ScaleByTwoFinger>();
            model.AddComponent<MeshRendererExample>();
        });

        // Each factory builds the object hierarchy that game code gets from Resources.Load by this
        // name and then instantiates, as GameLogic does with ChooseObject2 and DrawBoard.
        Resources.Register("ChooseObject2", () =>
        {
            GameObject root = Node("ChooseObject2", null, 0, 0);
            ChooseObject choose = root.AddComponent<ChooseObject>();
            choose.png = Node("png", root.transform, 0, 0);
            choose.png.AddComponent<Image>();
            choose.back_png = Node("back_png", root.transform, 0, 0);
            choose.back_png.AddComponent<Image>();
            choose.gif = Node("gif", root.transform, 0, 0);
            choose.gif.AddComponent<RawImage>();
            choose.gif.AddComponent<AnimatedGifPlayer>();
            // Both PointerDown entries go onto the one trigger, so a single press reaches
            // PointerDown and TouchDown.
            On(root, EventTriggerType.PointerDown, choose.PointerDown);
            On(root, EventTriggerType.PointerDown, choose.TouchDown);
            On(root, EventTriggerType.PointerUp, choose.PointerUp);
            return root;
        });
        Resources.Register("DrawBoard", () =>
        {
            GameObject board = Node("DrawBoard", null, 1920, 1080);
            board.AddComponent<DrawBoard>();
            return board;
        });
        Resources.Register("MoveDrawElement2", () =>
        {
            GameObject root = WebPic("MoveDrawElement2");
            MoveDrawElement element = root.AddComponent<MoveDrawElement>();
            On(root, EventTriggerType.PointerDown, element.PointDown);
            On(root, EventTriggerType.PointerUp, element.PointUp);
            On(root, EventTriggerType.BeginDrag, element.BeginDrag);
            On(root, EventTriggerType.Drag, element.Drag);
            On(root, EventTriggerType.EndDrag, element.EndDrag);
            return root;
        });
        Resources.Register("MoveResult", () =>
        {
            GameObject result = Node("MoveResult", null, 1920, 1080);
            result.AddComponent<MoveResultElement>();
            result.AddComponent<Image>().raycastTarget = false;
            return result;
        });
        Resources.Register("DrawlinePanel", DrawlinePanel);
        Resources.Register("Fruit", () =>
        {
            GameObject fruit = WebPic("Fruit");
            fruit.AddComponent<Fruit>();
            return fruit;
        });
        Resources.Register("PuzzleElement", () =>
        {
            GameObject root = WebPic("PuzzleElement");
            PuzzleElement piece = root.AddComponent<PuzzleElement>();
            On(root, EventTriggerType.BeginDrag, piece.BeginDrag);
            On(root, EventTriggerType.Drag, piece.Drag);
            On(root, EventTriggerType.EndDrag, piece.EndDrag);
            return root;
        });
        Resources.Register("RotatePuzzleElement", () =>
        {
            GameObject root = WebPic("RotatePuzzleElement");
            RotatePuzzleElement piece = root.AddComponent<RotatePuzzleElement>();
            On(root, EventTriggerType.PointerUp, piece.PointUp);
            return root;
        });

        // Loads the starting scene and runs one frame, so the scene and its GameLogic object exist
        // before the first command.
        SceneManager.LoadScene("Scenes/New Scene");
        PlayerLoop.Frame();
    }

    /// <summary>
    /// send METHOD ARG, down X Y, move X Y, up X Y (screen pixels, origin bottom left), wait SECONDS,
    /// touch X Y [X Y] (no point lifts the fingers), gyro X Y Z W.
    /// </summary>
    public void Execute(string line)
    {
        // At most three words, so a send keeps its whole argument, spaces included: send
        // InitElementByStr followed by a JSON array gives words[2] the entire array.
        string[] words = line.Trim().Split(new[] { ' ' }, 3);
        // Every word is parsed as a number and a word that is not one becomes 0, so n shares the
        // indexes of the words: for down 100 200, n is 0, 100, 200. Arguments are separated by
        // single spaces, as an extra space adds an empty word.
        float[] n = Array.ConvertAll(line.Trim().Split(' '), w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f);
        switch (words[0])
        {
            case "send":
                // GameLogic is the name Common gives the logic object in every scene; a send with
                // no argument passes "" as its argument.
                PlayerLoop.Frame(() => GameObject.Find("GameLogic").SendMessage(words[1], words.Length > 2 ? words[2] : ""));
                break;
            case "down":
                PlayerLoop.Frame(() => InputModule.Down(new Vector2(n[1], n[2])));
                break;
            case "move":
                PlayerLoop.Frame(() => InputModule.Move(new Vector2(n[1], n[2])));
                break;
            case "up":
                PlayerLoop.Frame(() => InputModule.Up(new Vector2(n[1], n[2])));
                break;
            case "wait":
                // Runs the loop for n[1] seconds, long enough for waits such as the one-second
                // card turn-back in GameLogic to finish.
                PlayerLoop.Run(n[1]);
                break;
            case "touch":
                // Two numbers per finger, and a trailing odd number is dropped: touch 10 20 30
                // gives (4 - 1) / 2 = 1 finger, and touch alone gives none, lifting every finger.
                Touch[] touches = new Touch[(n.Length - 1) / 2];
                for (int i = 0; i < touches.Length; i++)
                {
                    touches[i].position = new Vector2(n[1 + 2 * i], n[2 + 2 * i]);
                    // A finger whose index existed last time moves and a new one begins: after
                    // touch 10 20, the command touch 15 25 300 400 gives Moved then Began.
                    touches[i].phase = i < lastTouches.Length ? TouchPhase.Moved : TouchPhase.Began;
                }
                Input.touches = lastTouches = touches;
                PlayerLoop.Frame();
                break;
            case "gyro":
                Input.gyro.attitude = new Quaternion(n[1], n[2], n[3], n[4]);
                PlayerLoop.Frame();
                break;
            default:
                Debug.LogError("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Wraps the build so every load of the path first prints scene and the path on standard
    /// output.
    /// </summary>
    static void Scene(string path, Action build)
    {
        SceneManager.Register(path, () =>
        {
            Console.WriteLine("scene " + path);
            build();
        });
    }

    static Transform Canvas() { return GameObject.Find("Canvas").transform; }

    /// <summary>
    /// Width and height are in canvas pixels; containers pass 0, and a null parent leaves the node
    /// at the root.
    /// </summary>
    static GameObject Node(string name, Transform parent, float width, float height)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return go;
    }

    static void On(GameObject go, EventTriggerType type, Action callback)
    {
        // Reuses the node's trigger if it has one, so repeated On calls add entries to a single
        // EventTrigger.
        EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        trigger.triggers.Add(new EventTrigger.Entry { eventID = type, callback = callback });
    }

    /// <summary>Canvas, Main Camera, SoundManager, BackgroundImg, and "GameLogic" with the scene's logic.</summary>
    static T Common<T>() where T : BaseLogic
    {
        GameObject canvas = Node("Canvas", null, 1920, 1080);
        // The centre of the 1920 by 1080 screen, matching the logic's canvas coordinates, where a
        // fraction of 0.5 maps to 0.
        canvas.transform.localPosition = new Vector3(960, 540, 0);
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject sound = new GameObject("SoundManager");
        SoundPlayer player = sound.AddComponent<SoundPlayer>();
        foreach (string clip in clips)
        {
            typeof(SoundPlayer).GetField(clip).SetValue(player, Node(clip, sound.transform, 0, 0).AddComponent<AudioSource>());
        }
        Background("BackgroundImg");
        // The logic object is created last and returned with its type, so a scene build can hook
        // its handlers, as FruitScene does.
        return new GameObject("GameLogic").AddComponent<T>();
    }

    static void Background(string name)
    {
        // The image starts disabled and takes no raycasts, so an empty background neither shows
        // nor blocks input.
        GameObject background = Node(name, Canvas(), 1920, 1080);
        background.AddComponent<BackgroundImage>();
        Image image = background.AddComponent<Image>();
        image.raycastTarget = false;
        image.enabled = false;
    }

    static GameObject DrawlinePanel()
    {
        GameObject panel = Node("DrawlinePanel", null, 1920, 1080);
        DrawlinePanel draw = panel.AddComponent<DrawlinePanel>();
        panel.AddComponent<Image>();
        On(panel, EventTriggerType.PointerDown, draw.OnPointerDown);
        On(panel, EventTriggerType.Drag, draw.OnDrag);
        On(panel, EventTriggerType.PointerUp, draw.OnPointerUp);
        return panel;
    }

    /// <summary>A WebPic with its children png, gif, block, front and back, which start inactive.</summary>
    static GameObject WebPic(string name)
    {
        GameObject root = Node(name, null, 0, 0);
        WebPic pic = root.AddComponent<WebPic>();
        pic.png = Node("png", root.transform, 0, 0);
        pic.png.AddComponent<Image>();
        pic.gif = Node("gif", root.transform, 0, 0);
        pic.gif.AddComponent<RawImage>();
        pic.gif.AddComponent<AnimatedGifPlayer>();
        pic.block = Node("block", root.transform, 0, 0);
        pic.block.AddComponent<Image>();
        pic.front = Node("front", root.transform, 0, 0);
        pic.back = Node("back", root.transform, 0, 0);
        foreach (GameObject child in new[] { pic.png, pic.gif, pic.block, pic.front, pic.back })
        {
            child.SetActive(false);
        }
        return root;
    }
}
