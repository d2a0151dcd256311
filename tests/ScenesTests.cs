/*
 * Checks which scene each page type loads, that pictures come from the local resource folder, and
 * how sounds named by a short name or by an address play, reading the host's scene and sound
 * lines.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Scene loading, the local resource folder and sounds.</summary>
public class ScenesTests : HostTest
{
    [Fact]
    public void EachElementTypeLoadsItsScene()
    {
        // Choose entered twice still logs two loads, and findsame shares the Drawline scene.
        foreach (string type in new[] { "choose", "choose", "Drawline", "findsame", "cutfruit", "huarongpuzzle", "rotatepuzzle", "ar" })
        {
            Send("EnterSceneByStr", "[{\"type\":\"" + type + "\"}]");
        }
        string[] loads = { "Scenes/New Scene", "Scenes/New Scene", "Scenes/DrawlineScene", "Scenes/DrawlineScene", "Scenes/FruitScene", "Scenes/PuzzleScene", "Scenes/RotatePuzzleScene", "Scenes/ar" };
        Assert.Equal(loads.Select(s => "scene " + s), Lines.Where(l => l.StartsWith("scene ")));
        // After the last scene, the logic object is a plain BaseLogic.
        Assert.Equal(typeof(BaseLogic), Logic<BaseLogic>().GetType());
    }

    [Fact]
    public void PicturesComeFromTheResourceFolder()
    {
        string board = Png("lesson1/board.png", 640, 360);
        string apple = Png("lesson1/apple.png", 50, 40);
        // The drawingboard picture (640 wide) becomes the background, and the question picture
        // goes into the first child of the DrawBoard copy.
        Page("[{'type':'movedraw','drawtype':1,'drawingboard':'" + board + "','questions':[{'elementid':1,'image':'" + apple + "','left':0.5,'top':0.5,'width':0.1,'height':0.1}]}]");

        Image background = GameObject.Find("BackgroundImg").GetComponent<Image>();
        Assert.True(background.enabled);
        Assert.Equal(640, background.sprite.texture.width);
        Image picture = GameObject.Find("DrawBoard(Clone)").transform.GetChild(0).GetComponent<WebPic>().png.GetComponent<Image>();
        Assert.True(picture.enabled);
        Assert.Equal(40, picture.sprite.texture.height);
    }

    [Fact]
    public void NamedClipsPlayAndLongNamesLoadFromTheirAddress()
    {
        string wav = File("snd/ding.wav", new byte[] { 82, 73, 70, 70 });
        Page("[{'type':'choose','questions':[{'elementid':1,'sound':'right','left':0.2,'top':0.5,'width':0.1,'height':0.1},"
            + "{'elementid':2,'sound':'bell','left':0.5,'top':0.5,'width':0.1,'height':0.1},"
            + "{'elementid':3,'sound':'" + wav + "','left':0.8,'top':0.5,'width':0.1,'height':0.1}]}]");
        Tap(0.2, 0.5);
        Tap(0.5, 0.5);
        Tap(0.8, 0.5);

        // Right plays its named clip and the clip loaded from an address is logged as New Game
        // Object, while the unknown name bell logs nothing.
        Assert.Equal(new[] { "sound right", "sound New Game Object" }, Lines.Where(l => l.StartsWith("sound ")));
        Transform manager = GameObject.Find("SoundManager").transform;
        Assert.Equal("file://" + Path.Combine(folder, "snd/ding.wav"), manager.GetChild(manager.childCount - 1).GetComponent<AudioSource>().clip.name);
    }
}
