using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using StbImageWriteSharp;
using Xunit;

// The ad and sign-in server's stand-in on a free port, serving www (the shipped one by default); stopped at the end.
public sealed class AdServer : IDisposable
{
    public static readonly string shippedWww = Path.Combine(Root(), "stubs/AdServer/www");
    public readonly ConcurrentQueue<string> log = new ConcurrentQueue<string>();
    public readonly string proxy = "http://127.0.0.1:" + ScriptTests.FreePort();
    readonly Process process = new Process();

    public AdServer() : this(shippedWww) { }

    internal AdServer(string www)
    {
        var dll = AppContext.BaseDirectory.Replace("/tests/bin/", "/stubs/AdServer/bin/") + "AdServer.dll";
        process.StartInfo = new ProcessStartInfo("dotnet", new[] { dll, "--urls", proxy, "--www", www }) { RedirectStandardOutput = true };
        // Line.Data is null when the stream ends, which is why the check below uses "?.".
        process.OutputDataReceived += (_, line) => log.Enqueue(line.Data);
        process.Start();
        process.BeginOutputReadLine();
        Assert.True(SpinWait.SpinUntil(() => log.Any(l => l?.StartsWith("listening") == true), 30000), "the stand-in did not start");
    }

    /// <summary>
    /// CallerFilePath gives this source file's path, tests/PlayerTests.cs, so two GetDirectoryName
    /// calls reach the folder that holds tests and stubs.
    /// </summary>
    static string Root([CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

    public void Dispose()
    {
        // Waiting after Kill makes sure the process has ended before the test run goes on.
        process.Kill();
        process.WaitForExit();
    }

    // Runs the player as users do, with piped lines, through this server as its HTTP proxy.
    public string Play(params string[] lines)
    {
        var dll = AppContext.BaseDirectory.Replace("/tests/bin/", "/player/bin/") + "player.dll";
        var start = new ProcessStartInfo("dotnet", new[] { dll }) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["http_proxy"] = proxy;
        using var player = Process.Start(start);
        player.StandardInput.Write(string.Join("\n", lines) + "\n");
        // Closing standard input lets the player end after the last line instead of waiting for
        // more.
        player.StandardInput.Close();
        // All output is read before WaitForExit, so a full pipe cannot stop the player before it
        // exits.
        var output = player.StandardOutput.ReadToEnd();
        Assert.True(player.WaitForExit(60000));
        return output;
    }
}

public class PlayerTests : IClassFixture<AdServer>
{
    const string White = "color=RGBA(1.000, 1.000, 1.000, 1.000)";
    readonly AdServer server;

    public PlayerTests(AdServer server) => this.server = server;

    [Fact]
    public void HomeRegistersTheDeviceAndShowsTheSixServedAds()
    {
        var output = server.Play("look");
        for (int i = 1; i <= 6; i++)
            Assert.Contains($"Canvas/Image{i}: active sprite={100 + 10 * i}x{40 + i} {White}", output);
        // Substring(7) skips the seven-character prefix and keeps the device id.
        var id = output.Split('\n').First(l => l.StartsWith("身份制定成功：")).Substring(7);
        Assert.Contains(server.log, l => l.StartsWith($"GET http://www.vrad.example/InsertUserInfo.php?UserID={id}&UserIP=127.0.0.1&BeginTime=")
            && l.Contains(Uri.EscapeDataString(DateTime.Now.ToString("yyyy'/'MM'/'dd"))));
    }

    [Fact]
    public void UserOpensInfoStartsTheVideoSceneDragsAndGoesHome()
    {
        var output = server.Play("click Onus", "look", "click Selectscene", "drag 30 10", "look", "wait 6", "look", "key space", "look");
        // Each "look" begins with "scene ", so splitting gives one element per look. Skip(1) drops
        // the output that comes before the first one.
        var scenes = output.Split("scene ").Skip(1).ToArray();
        Assert.Equal(4, scenes.Length);
        Assert.Contains("Info: active", scenes[0]);
        Assert.StartsWith("SampleScene", scenes[1]);
        // A rotation other than the identity shows that the "drag 30 10" frame turned the camera.
        Assert.DoesNotContain("rotation=(0.000, 0.000, 0.000, 1.000)", scenes[1]);
        Assert.Contains("FrontText: active text=\"前方广告：全景视频，一拖即转\"", scenes[1]);
        Assert.Contains("RightText: active text=\"右侧广告：支持 JPEG 全景图片\"", scenes[1]);
        Assert.Contains($"Roof: active sprite=64x32 {White}", scenes[1]);
        Assert.Contains($"Ground: active sprite=48x24 {White}", scenes[1]);
        // After the 6-second frame, the text and roof ads are expected to be inactive.
        Assert.Contains("FrontText: inactive", scenes[2]);
        Assert.Contains("Roof: inactive", scenes[2]);
        Assert.StartsWith("Scene1", scenes[3]);
        // Info is inactive again because going home rebuilds Scene1 from scratch.
        Assert.Contains("Info: inactive", scenes[3]);
    }

    [Fact]
    public void MissingAdsLeaveTheOthersShownAndSwitchedOffAdsStayAsTheyWereOrHide()
    {
        var www = Directory.CreateTempSubdirectory().FullName;
        foreach (var file in Directory.GetFiles(AdServer.shippedWww, "*", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(www, Path.GetRelativePath(AdServer.shippedWww, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        // Removing Ad3.png and Roof.jpg should blank only those two slots. Image4's 140x44 shows
        // the other ads still load.
        File.Delete(Path.Combine(www, "www.vrad.example", "Ad3.png"));
        File.Delete(Path.Combine(www, "www.vrad.example", "Roof.jpg"));
        using var servedCopy = new AdServer(www);
        var output = servedCopy.Play("look", "click Selectscene", "look");
        Assert.Contains("Canvas/Image3: active sprite=none", output);
        Assert.Contains($"Canvas/Image4: active sprite=140x44 {White}", output);
        Assert.Contains("Roof: active sprite=none", output);
        Assert.Contains($"Ground: active sprite=48x24 {White}", output);
        for (int i = 1; i <= 3; i++)
            File.WriteAllText(Path.Combine(www, "www.vrad.example", $"advertisecontrol{i}.php"), "0");
        output = servedCopy.Play("look", "click Selectscene", "look");
        Assert.Contains("Canvas/Image1: active sprite=none", output);
        Assert.Contains("FrontText: inactive text=\"\"", output);
        Assert.Contains("Roof: inactive sprite=none", output);
        Directory.Delete(www, true);
    }

    [Fact]
    public void ChosenPictureShowsOnTheSphereAtItsSize()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var picture = Path.Combine(folder, "全景.jpg");
        using (var stream = File.Create(picture))
            new ImageWriter().WriteJpg(new byte[83 * 29 * 3], 83, 29, ColorComponents.RedGreenBlue, stream, 90);
        var output = server.Play("click OnPicOpen", picture, "look", "key space", "look");
        Assert.Contains("宽度为83，高度为29", output);
        // The "\n" before "  Sphere" means Sphere is listed first in PictureScene.
        Assert.Contains("scene PictureScene\n  Sphere: active texture=83x29", output);
        Assert.Contains("scene Scene1", output);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void ChosenVideoReachesThePlayerAndAnEmptyAnswerStaysHome()
    {
        var video = Path.GetTempFileName();
        // The first choice is answered with an empty line, which stays on Scene1. The second uses
        // an existing temp file, which opens SampleScene.
        var output = server.Play("click Onselect", "", "look", "click Onselect", video, "look");
        var scenes = output.Split("scene ").Skip(1).ToArray();
        Assert.StartsWith("Scene1", scenes[0]);
        Assert.StartsWith("SampleScene", scenes[1]);
        // The trailing "\n" checks that the url ends exactly at the path.
        Assert.Contains("Sphere: active url=" + video + "\n", scenes[1]);
        File.Delete(video);
    }
}
