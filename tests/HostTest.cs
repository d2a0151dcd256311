using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's host afresh for each test, as a new start of the app, with a folder that
/// mirrors the lesson server; reads what the host sees.
/// </summary>
public abstract class HostTest : IDisposable
{
    /// <summary>A server that cannot be reached: only the folder serves its files.</summary>
    protected const string Server = "https://lesson.invalid/";
    protected readonly string folder = Directory.CreateTempSubdirectory().FullName;
    protected readonly Host host;
    readonly StringWriter output = new StringWriter();
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly TextWriter errorConsole = Console.Error;
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    protected HostTest()
    {
        BaseLogic.gameScene = "";
        BaseLogic.LocalResource = null;
        BaseLogic.choosescripts = null;
        DrawlineLogic.choosesselect = null;
        Console.SetOut(output);
        Console.SetError(log);
        host = new Host();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(errorConsole);
        CultureInfo.CurrentCulture = culture;
        Directory.Delete(folder, true);
    }

    protected void Run(string line) { host.Execute(line); }

    protected void Send(string method, string arg) { Run("send " + method + " " + arg); }

    /// <summary>Enters the page's scene, points the resources at the folder and builds the page; JSON may use ' for ".</summary>
    protected void Page(string json)
    {
        json = json.Replace('\'', '"');
        Send("EnterSceneByStr", json);
        Send("InitResources", folder);
        Send("InitElementByStr", json);
        Run("wait 0.1");
    }

    /// <summary>Writes a PNG of that size in the folder at the path of Server + name; returns the web address.</summary>
    protected string Png(string name, int width = 100, int height = 100)
    {
        return File(name, new Texture2D(width, height).EncodeToPNG());
    }

    protected string File(string name, byte[] data)
    {
        string path = Path.Combine(folder, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        System.IO.File.WriteAllBytes(path, data);
        return Server + name;
    }

    /// <summary>Screen pixels, origin bottom left, of a point given as left/top fractions of the canvas.</summary>
    protected static string At(double left, double top)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}", left * 1920, (1 - top) * 1080);
    }

    protected void Tap(double left, double top)
    {
        Run("down " + At(left, top));
        Run("up " + At(left, top));
    }

    protected void Drag(double left, double top, double toLeft, double toTop)
    {
        Run("down " + At(left, top));
        Run("move " + At(left, top));
        Run("move " + At(toLeft, toTop));
        Run("up " + At(toLeft, toTop));
    }

    protected List<string> Lines
    {
        get { return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l != "").ToList(); }
    }

    /// <summary>The errors that the engine and the player log.</summary>
    protected List<string> Errors
    {
        get { return log.ToString().Split('\n').Where(l => l.StartsWith("error: ")).ToList(); }
    }

    /// <summary>The data of each doOperate of that kind, in order.</summary>
    protected List<JsonData> Sent(string operate)
    {
        return AndroidJavaObject.sent.Select(JsonMapper.ToObject).Where(o => (string)o["operate"] == operate).Select(o => o["data"]).ToList();
    }

    protected int Sounds(string name)
    {
        return Lines.Count(l => l == "sound " + name);
    }

    /// <summary>Width and height of the PNG that a snapshot carries.</summary>
    protected static int[] SnapshotSize(JsonData data)
    {
        byte[] png = Convert.FromBase64String((string)data["base64"]);
        return new[] { png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23] };
    }

    protected static T Logic<T>() where T : BaseLogic
    {
        return GameObject.Find("GameLogic").GetComponent<T>();
    }
}
