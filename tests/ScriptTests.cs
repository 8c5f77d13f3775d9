/*
 * Tests the scripts in-process: GameObjects are built through the stub and methods are called with
 * SendMessage, as the player calls them. The stub keeps static state (scene objects, sceneToLoad,
 * quitRequested, Input), so tests run one at a time and the constructor resets part of that state.
 * A module initializer points http_proxy at a port nothing listens on before any test runs, so
 * every web request here fails as a connection error.
 */
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scripts on GameObjects as a scene holds them, called as the player calls them.
public class ScriptTests
{
    /// <summary>
    /// Tests that change info.txt put the shipped text back in a finally block, so later tests see
    /// the original file.
    /// </summary>
    static readonly string infoPath = Path.Combine(Application.streamingAssetsPath, "info.txt");

    // The ad and sign-in server is down for these tests: the proxy is a port that nothing listens on.
    [ModuleInitializer]
    internal static void ServerDown() => Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + FreePort());

    /// <summary>
    /// Port 0 lets the system pick a free port. Stopping the listener releases it for the caller to
    /// use.
    /// </summary>
    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public ScriptTests()
    {
        // xUnit builds a new instance for each test, so this reset runs before each one. Input is
        // not reset here, so tests clear what they set.
        SceneManager.objects.Clear();
        SceneManager.sceneToLoad = null;
        Application.quitRequested = false;
    }

    [Fact]
    public void MouseLookTurnsItsObjectOnlyWhileTheLeftButtonIsHeld()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<MouseLook>();
        Input.axes["Mouse X"] = 30;
        camera.SendMessage("Update");
        // Without the left button held, the axis leaves the rotation at the identity.
        Assert.Equal(Quaternion.Identity, camera.transform.rotation);
        Input.mouseButtons[0] = true;
        camera.SendMessage("Update");
        Input.mouseButtons[0] = false;
        Input.axes.Clear();
        var turned = camera.transform.rotation;
        // The angle of a unit quaternion is 2·acos(W). Mouse X of 30 should turn the camera 30
        // degrees, so W is cos 15°.
        Assert.Equal(30, 2 * MathF.Acos(turned.W) * 180 / MathF.PI, 2);
        // Y divided by sin(angle/2) is the rotation axis's Y part. A value of -1 means the turn is
        // about -up.
        Assert.Equal(-1, turned.Y / MathF.Sin(MathF.Acos(turned.W)), 3);   // about -up
    }

    [Fact]
    public void InfoButtonShowsAndThenHidesItsInfoBox()
    {
        var info = new GameObject("Info");
        info.SetActive(false);
        var button = new GameObject("InfoButton");
        button.AddComponent<InfoCTRL>().info = info;
        button.SendMessage("Onus");
        Assert.True(info.activeSelf);
        button.SendMessage("Onus");
        Assert.False(info.activeSelf);
    }

    [Fact]
    public void StartButtonAsksForSampleScene()
    {
        var button = new GameObject("StartButton");
        button.AddComponent<SceneLoader>();
        button.SendMessage("Selectscene");
        Assert.Equal("SampleScene", SceneManager.sceneToLoad);
    }

    [Fact]
    public void VideoSphereTakesTheChosenUrlAndSpaceGoesHome()
    {
        FileChoose.videourl = "/videos/hall.mp4";
        var sphere = new GameObject("Sphere");
        var video = sphere.AddComponent<VideoPlayer>();
        sphere.AddComponent<GetVideourl>();
        sphere.SendMessage("Start");
        Assert.Equal("/videos/hall.mp4", video.url);
        sphere.SendMessage("Update");
        // An Update without Space asks for no scene.
        Assert.Null(SceneManager.sceneToLoad);
        Input.keysDown.Add(KeyCode.Space);
        sphere.SendMessage("Update");
        Input.keysDown.Clear();
        Assert.Equal("Scene1", SceneManager.sceneToLoad);
    }

    [Fact]
    public void EncryptIsRepeatableAndDecryptGivesTheTextBack()
    {
        const string key = "0123456789abcdef0123456789abcdef";
        var secret = DataEncryption.DESEncrypt.Encrypt("全景 viewer", key);
        // The same text and key give the same output twice, and one changed character changes it.
        Assert.Equal(secret, DataEncryption.DESEncrypt.Encrypt("全景 viewer", key));
        Assert.NotEqual(secret, DataEncryption.DESEncrypt.Encrypt("全景 viewer!", key));
        Assert.Equal("全景 viewer", DataEncryption.DESEncrypt.Decrypt(secret, key));
        // Input that is not base64 returns this fixed text rather than throwing.
        Assert.Equal("解密错误", DataEncryption.DESEncrypt.Decrypt("not base64!", key));
    }

    // With the shipped info.txt the check passes; with the server down nothing shows and nothing is thrown.
    [Fact]
    public void StartupCheckPassesWithShippedInfoAndQuitsWithAChangedOrMissingOne()
    {
        var image = new GameObject("Canvas/Image1").AddComponent<Image>();
        var home = new GameObject("Home");
        home.AddComponent<LockHardware>();
        // With the server down, the check passes on the shipped file, sets no sprite and throws
        // nothing.
        home.SendMessage("Start");
        Assert.False(Application.quitRequested);
        Assert.Null(image.sprite);
        var shipped = File.ReadAllText(infoPath);
        try
        {
            // Appending one newline changes the file, so Start should request Quit.
            File.WriteAllText(infoPath, shipped + "\n");
            home.SendMessage("Start");
            Assert.True(Application.quitRequested);
            // The flag is reset so the missing-file case is checked on its own.
            Application.quitRequested = false;
            File.Delete(infoPath);
            home.SendMessage("Start");
            Assert.True(Application.quitRequested);
        }
        finally
        {
            File.WriteAllText(infoPath, shipped);
        }
    }

    [Fact]
    public void WriteTxtRewritesInfoTxt()
    {
        var home = new GameObject("Home");
        var lockHardware = home.AddComponent<LockHardware>();
        home.SendMessage("Start");
        var shipped = File.ReadAllText(infoPath);
        try
        {
            lockHardware.WriteTxt(new[] { "first", "second" });
            // Each string is written followed by "\n".
            Assert.Equal("first\nsecond\n", File.ReadAllText(infoPath));
        }
        finally
        {
            File.WriteAllText(infoPath, shipped);
        }
    }
}
