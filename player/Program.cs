// Example that does the Unity player's part: it builds each scene's objects in code, calls Start on them,
// and runs one frame (Update on every active object) for each line read from standard input.
using System.Globalization;
using Microsoft.Win32.SafeHandles;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

static class Program
{
    // Unbuffered, a byte at a time: the file dialog stand-in reads the same stream.
    static readonly Stream input = new FileStream(new SafeFileHandle(0, false), FileAccess.Read, 0);
    /// <summary>
    /// Name given to the last Load call, printed by Look as the "scene" heading.
    /// </summary>
    static string scene;

    /// <summary>
    /// Each input line is one frame. The loop checks quitRequested before reading, so the frame in
    /// which Quit is called finishes and no further line is read. Unload then sends OnDestroy to
    /// the last scene's active objects.
    /// </summary>
    static void Main()
    {
        Load("Scene1");
        string line;
        while (!Application.quitRequested && (line = ReadLine()) != null)
            Frame(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        Unload();
    }

    /// <summary>
    /// Bytes are collected up to '\n' and decoded only then, so a multibyte UTF-8 character is
    /// never split. Null comes only when the stream is at its end with nothing read, so a last line
    /// without '\n' still counts. The trailing '\r' is dropped, so "wait 6\r\n" gives "wait 6".
    /// </summary>
    static string ReadLine()
    {
        var bytes = new List<byte>();
        int b;
        while ((b = input.ReadByte()) >= 0 && b != '\n')
            bytes.Add((byte)b);
        return b < 0 && bytes.Count == 0 ? null : System.Text.Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
    }

    /// <summary>
    /// Every frame starts at 1/60 s, so "wait 6" makes only that one frame 6 seconds long. The
    /// command sets this frame's input, Update runs once, and then the input is cleared, so a key
    /// or drag lasts exactly one frame.
    /// </summary>
    static void Frame(string[] words)
    {
        Time.deltaTime = 1 / 60f;
        // An empty line splits into no words. FirstOrDefault then gives null, which matches no
        // case and falls to default, and Update still runs.
        switch (words.FirstOrDefault())
        {
            // For example, "click Onus" calls Onus on every active object whose scripts have it,
            // not only on one button.
            case "click" when words.Length == 2:
                SendAll(words[1]);
                break;
            case "key" when words.Length == 2 && words[1] == "space":
                Input.keysDown.Add(KeyCode.Space);
                break;
            // The left button is held and both mouse axes are set for this frame only. A value
            // that is not a number makes float.Parse throw.
            case "drag" when words.Length == 3:
                Input.mouseButtons[0] = true;
                Input.axes["Mouse X"] = float.Parse(words[1], CultureInfo.InvariantCulture);
                Input.axes["Mouse Y"] = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            case "wait" when words.Length == 2:
                Time.deltaTime = float.Parse(words[1], CultureInfo.InvariantCulture);
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("unknown command: " + string.Join(' ', words));
                break;
        }
        // Update runs after every line, even an unknown command or "look", so each line advances
        // time.
        SendAll("Update");
        Input.keysDown.Clear();
        Input.mouseButtons[0] = false;
        Input.axes.Clear();
        // LoadScene only records a name. The switch happens here, after every object's Update, so
        // the old scene finishes its frame first.
        if (SceneManager.sceneToLoad != null)
        {
            // Unload comes first, so OnDestroy reaches the old objects and the list is empty
            // before the new GameObjects add themselves to it in their constructor.
            Unload();
            Load(SceneManager.sceneToLoad);
        }
    }

    // As Unity does, a script's exception is logged and the frame goes on.
    static void SendAll(string methodName)
    {
        // The list is copied because a called method may create GameObjects, and each one adds
        // itself to SceneManager.objects. An object switched on during this loop is not called
        // until the next SendAll.
        foreach (var o in SceneManager.objects.Where(o => o.activeSelf).ToArray())
        {
            try { o.SendMessage(methodName); }
            catch (Exception e) { Debug.Log(e.GetType().Name + ": " + e.Message); }
        }
    }

    static void Unload()
    {
        SendAll("OnDestroy");
        SceneManager.objects.Clear();
    }

    static void Load(string name)
    {
        scene = name;
        // Cleared so that Frame does not load this scene again on the next frame.
        SceneManager.sceneToLoad = null;
        if (name == "Scene1")
        {
            for (int i = 1; i <= 6; i++)
                new GameObject("Canvas/Image" + i).AddComponent<Image>().color = new Color(0, 0, 0, 0);
            var home = new GameObject("Home");
            home.AddComponent<LockHardware>();
            home.AddComponent<FileChoose>();
            var info = new GameObject("Info");
            // Info starts inactive, and GameObject.Find skips inactive objects, so InfoButton is
            // given the object directly.
            info.SetActive(false);
            new GameObject("InfoButton").AddComponent<InfoCTRL>().info = info;
            new GameObject("StartButton").AddComponent<SceneLoader>();
        }
        else if (name == "SampleScene" || name == "PictureScene")
        {
            var sphere = new GameObject("Sphere");
            if (name == "SampleScene")
            {
                sphere.AddComponent<VideoPlayer>();
                sphere.AddComponent<GetVideourl>();
            }
            else
            {
                // Gives the sphere one material, because Describe reads materials[0].
                sphere.AddComponent<MeshRenderer>().materials = new[] { new Material() };
                sphere.AddComponent<GetPictureurl>();
            }
            new GameObject("Main Camera").AddComponent<MouseLook>();
            var texts = new GameObject("TextAds").AddComponent<UrlTextControl>();
            texts.fronttextobj = Part<TextMesh>("FrontText");
            texts.backtextobj = Part<TextMesh>("BackText");
            texts.lefttextobj = Part<TextMesh>("LeftText");
            texts.righttextobj = Part<TextMesh>("RightText");
            var pictures = new GameObject("PictureAds").AddComponent<UrlPictureControl>();
            pictures.roofpicobj = Part<Image>("Roof");
            pictures.groundpicobj = Part<Image>("Ground");
        }
        else
            Console.WriteLine("no scene " + name);
        // Start is sent only after all of the scene's objects exist. An unknown scene name gets an
        // empty scene.
        SendAll("Start");
    }

    static GameObject Part<T>(string name) where T : Component, new()
    {
        var part = new GameObject(name);
        part.AddComponent<T>();
        return part;
    }

    static void Look()
    {
        Console.WriteLine("scene " + scene);
        foreach (var o in SceneManager.objects)
            Console.WriteLine($"  {o.name}: {(o.activeSelf ? "active" : "inactive")}{string.Concat(o.components.Select(Describe))}");
    }

    /// <summary>
    /// Rotation is printed as quaternion X, Y, Z, W with invariant culture, so the identity reads
    /// "(0.000, 0.000, 0.000, 1.000)" whatever the locale.
    /// </summary>
    static string Describe(Component c) => c switch
    {
        Image i => " sprite=" + (i.sprite == null ? "none" : $"{i.sprite.rect.width}x{i.sprite.rect.height}") + " color=" + i.color,
        TextMesh t => $" text=\"{t.text}\"",
        VideoPlayer v => " url=" + v.url,
        MeshRenderer r => " texture=" + (r.materials[0].GetTexture("_MainTex") is Texture2D t ? $"{t.width}x{t.height}" : "none"),
        MouseLook => string.Create(CultureInfo.InvariantCulture, $" rotation=({c.transform.rotation.X:F3}, {c.transform.rotation.Y:F3}, {c.transform.rotation.Z:F3}, {c.transform.rotation.W:F3})"),
        _ => ""
    };
}
