/*
 * Drives the drawing, find-same, cut-fruit and AR pages and the picture components through the
 * host. Each test builds a page from JSON, feeds it pointer, touch, gyroscope and wait lines, then
 * reads scene objects, logged sounds and sent messages. The PNGs are tagged by width, so a
 * sprite's width tells which file it came from. The helpers at the end read shared scene state:
 * Background reads BackgroundImg, and Backgrounds steps frames to record each change. StrokePoints
 * counts each drawn line's points, and Shown reads whether the find-same results are sized.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OldMoatGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The Drawline, cut-fruit and ar scenes, and the picture, animation and drag components.</summary>
public class MediaTests : HostTest
{
    [Theory]
    [InlineData("Drawline", "drawline")]
    [InlineData("Drawlineprintscreen", "")]
    public void StrokesThroughEachStepFinishTheLine(string type, string lastAction)
    {
        // Widths tag the files: 150 is the first step's action picture, and 101 and 102 are the
        // two steps' result pictures, so a background width tells which one is on screen.
        string turn = Png("dl/turn.png", 150);
        // Point y counts up from the bottom of the canvas, so step 2's y 0.25 is traced at top
        // 0.75; InlineData pairs each scene type with the action of its last step.
        Page("[{'type':'" + type + "','answer':{'righturl':'r.gif','points':["
            + "{'elementid':1,'action':'" + turn + "','drawresulturl':'" + Png("dl/1.png", 101) + "','point':[{'x':'0.2','y':'0.5'},{'x':'0.4','y':'0.5'}]},"
            + "{'elementid':2,'action':'" + lastAction + "','drawresulturl':'" + Png("dl/2.png", 102) + "','point':[{'x':'0.6','y':'0.25'},{'x':'0.8','y':'0.25'}]}]}}]");

        // Tracing step 2 before step 1 counts for nothing: no sound, no kept stroke, and the first
        // step's result picture (101) stays.
        Drag(0.6, 0.75, 0.8, 0.75);
        Assert.Equal(0, Sounds("shortright"));
        Assert.Empty(StrokePoints());
        Assert.Equal(101, Background());

        // Once step 1 is traced, the background shows its action picture (150) and then step 2's
        // result (102), and nothing is sent yet.
        Drag(0.2, 0.5, 0.4, 0.5);
        Assert.Equal(1, Sounds("shortright"));
        Assert.Equal(new[] { 150, 102 }, Backgrounds(2.5));
        Assert.Empty(AndroidJavaObject.sent);

        Drag(0.6, 0.75, 0.8, 0.75);
        Run("wait 0.2");
        Assert.Equal(2, Sounds("shortright"));
        // Drawline reports doRight with the answer's righturl, while Drawlineprintscreen sends one
        // full-screen snapshot instead.
        if (type == "Drawline")
        {
            Assert.Equal("r.gif", (string)Assert.Single(Sent("doRight"))["transitions"]);
            Assert.Empty(Sent("doSnapshot"));
        }
        else
        {
            Assert.Equal(new[] { 1920, 1080 }, SnapshotSize(Assert.Single(Sent("doSnapshot"))));
            Assert.Empty(Sent("doRight"));
        }
        Assert.Empty(Errors);
    }

    [Fact]
    public void StepPicturesShowWhenTheFirstStepHasNone()
    {
        // The first step has no drawresulturl, so BackgroundImg only gets a picture when the
        // stroke brings up that step's action picture (150).
        Page("[{'type':'Drawline','answer':{'points':[{'elementid':1,'action':'" + Png("dl/turn.png", 150) + "','point':[{'x':'0.2','y':'0.5'},{'x':'0.4','y':'0.5'}]},"
            + "{'elementid':2,'drawresulturl':'" + Png("dl/2.png", 102) + "','point':[{'x':'0.6','y':'0.25'},{'x':'0.8','y':'0.25'}]}]}}]");
        Drag(0.2, 0.5, 0.4, 0.5);
        Run("wait 0.2");
        Assert.True(GameObject.Find("BackgroundImg").GetComponent<Image>().enabled);
        Assert.Equal(150, Background());
    }

    [Fact]
    public void FindSamePairsShowTheirResultAndProgress()
    {
        // Every card shares one picture and size; only card 1 carries a sound, which is loaded
        // from the folder.
        string q = "'image':'" + Png("fs/card.png") + "','width':0.1,'height':0.1";
        // Cards 1 and 101 form one pair, and 2 and 102 the other. The result questions reuse ids 1
        // and 2, the process questions use processid, and Shown reports them in that order.
        Page("[{'type':'findsame','answer':{'righturl':'r.gif'},'questions':["
            + "{'elementid':1,'left':0.2,'top':0.3,'sound':'" + File("fs/card.wav", new byte[] { 82, 73, 70, 70 }) + "'," + q + "},{'elementid':101,'left':0.2,'top':0.7," + q + "},"
            + "{'elementid':2,'left':0.4,'top':0.3," + q + "},{'elementid':102,'left':0.4,'top':0.7," + q + "},"
            + "{'elementid':1,'action':'result','left':0.8,'top':0.2," + q + "},{'elementid':2,'action':'result','left':0.8,'top':0.4," + q + "},"
            + "{'action':'process','processid':'1','left':0.6,'top':0.6," + q + "},{'action':'process','processid':'2','left':0.8,'top':0.8," + q + "}]}]");
        Assert.Equal(new[] { false, false, false, false }, Shown());
        // A free stroke made of a down and two moves leaves one line of 3 points.
        Run("down " + At(0.6, 0.2));
        Run("move " + At(0.6, 0.2));
        Run("move " + At(0.7, 0.2));
        Assert.Equal(new[] { 3 }, StrokePoints());
        Run("up " + At(0.7, 0.2));

        // Cards 1 and 102 do not pair, so one shortwrong plays and nothing is shown.
        Tap(0.2, 0.3);
        Tap(0.4, 0.7);
        Assert.Equal(1, Sounds("shortwrong"));
        Assert.Equal(new[] { false, false, false, false }, Shown());

        // The pair 1 and 101 shows result 1 and process "1" only.
        Tap(0.2, 0.3);
        Tap(0.2, 0.7);
        Assert.Equal(new[] { true, false, true, false }, Shown());
        Assert.Empty(Sent("doRight"));

        // The last pair shows everything and sends one doRight. Card 1's sound, loaded from an
        // address, is logged as New Game Object once for each of its two taps.
        Tap(0.4, 0.3);
        Tap(0.4, 0.7);
        Assert.Equal(new[] { true, true, true, true }, Shown());
        Assert.Single(Sent("doRight"));
        Assert.Equal(1, Sounds("shortwrong"));
        Assert.Equal(2, Sounds("New Game Object"));
    }

    [Fact]
    public void DrawBackgroundKeepsEveryStrokeAndNextStepFinishes()
    {
        Page("[{'type':'drawbackground','answer':{'righturl':'r.gif'},'questions':[{'elementid':1,'action':'nextstep','image':'"
            + Png("db/next.png") + "','left':0.9,'top':0.9,'width':0.1,'height':0.1}]}]");

        // Strokes are kept, not replaced: each Drag with two moves leaves 3 points, the stroke
        // with three moves leaves 4, and nothing is sent until the nextstep question at (0.9, 0.9)
        // is tapped.
        Drag(0.1, 0.1, 0.5, 0.5);
        Drag(0.2, 0.6, 0.6, 0.2);
        Run("down " + At(0.3, 0.3));
        Run("move " + At(0.4, 0.3));
        Run("move " + At(0.5, 0.3));
        Run("move " + At(0.6, 0.3));
        Run("up " + At(0.6, 0.3));
        Assert.Equal(new[] { 3, 3, 4 }, StrokePoints());
        Assert.Empty(AndroidJavaObject.sent);

        Tap(0.9, 0.9);
        Assert.Equal("r.gif", (string)Assert.Single(Sent("doRight"))["transitions"]);
    }

    [Fact]
    public void CuttingEachRoundShowsItsFollowUpsThenFinishes()
    {
        // A German culture writes decimals with a comma, so the page must still read the '0.3'
        // point strings.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The cut-fruit page needs this picture in the folder.
        Png("ai_courseware/lesson1/clearback.png");
        string cut1 = "{'x':'0.3','y':'0.4'},{'x':'0.3','y':'0.6'}", cut2 = "{'x':'0.7','y':'0.4'},{'x':'0.7','y':'0.6'}";
        // Round 1 is the cut at x 0.3 with follow-ups 10, 100 and 1000; round 2 is the cut at x
        // 0.7 with follow-up 20.
        Page("[{'type':'cutfruit','answer':{'righturl':'r.gif','points':[" + Cut(1, 101, cut1) + "," + Cut(10, 110, "") + ","
            + Cut(100, 200, "") + "," + Cut(1000, 300, "") + "," + Cut(2, 102, cut2) + "," + Cut(20, 120, "") + "]}}]");
        Assert.Equal(101, Background());

        // Neither stroke crosses the cut: the first stops short of x 0.3, and the second crosses
        // it at top 0.8, which is y 0.2, outside 0.4 to 0.6.
        Drag(0.1, 0.5, 0.2, 0.5);
        Drag(0.2, 0.8, 0.4, 0.8);
        Run("wait 2");
        Assert.Equal(0, Sounds("shortright"));
        Assert.Equal(101, Background());

        // The second identical cut adds no sound. The follow-ups show in listed order within 4.5
        // s, then round 2's picture (102).
        Drag(0.2, 0.5, 0.4, 0.5);
        Drag(0.2, 0.5, 0.4, 0.5);
        Assert.Equal(1, Sounds("shortright"));
        Assert.Equal(new[] { 101, 110, 200, 300, 102 }, Backgrounds(4.5));
        Assert.Empty(AndroidJavaObject.sent);

        // Cutting round 2 shows its follow-up (120) and sends doRight.
        Drag(0.65, 0.5, 0.75, 0.5);
        Assert.Equal(2, Sounds("shortright"));
        Assert.Equal(new[] { 102, 120 }, Backgrounds(2.5));
        Assert.Equal("r.gif", (string)Assert.Single(Sent("doRight"))["transitions"]);
    }

    [Fact]
    public void ArShowsTheRearCameraTurnsWithTheGyroscopeAndMovesTheModel()
    {
        // The AR page shows the rear camera as the background's texture.
        Page("[{'type':'ar'}]");
        WebCamTexture video = (WebCamTexture)GameObject.Find("ARBackground").GetComponent<Renderer>().material.mainTexture;
        Assert.Equal("rear camera", video.deviceName);
        Assert.True(video.isPlaying);

        Transform view = GameObject.Find("Main Camera").transform;
        // An identity rotation points the camera straight down, and a quarter turn about x makes
        // it look forward.
        Run("gyro 0 0 0 1");
        Near(new Vector3(0, -1, 0), view.rotation * Vector3.forward);
        Run("gyro 0.7071068 0 0 0.7071068");
        Near(Vector3.forward, view.rotation * Vector3.forward);

        Transform model = GameObject.Find("Model").transform;
        List<float> yaw = new List<float>();
        // Over 90 frames, about 3 s, the model's yaw swings up to about 107° and then falls back
        // by more than 40°.
        for (int i = 0; i < 90; i++)
        {
            Run("wait 0.034");
            yaw.Add(model.localEulerAngles.y);
        }
        Assert.InRange(yaw.Max(), 106f, 108.5f);
        Assert.True(yaw.Last() < yaw.Max() - 40);

        // A one-finger swipe 400 px to the left turns the model to about 90°.
        Run("touch 1200 540");
        Run("touch 800 540");
        Assert.InRange(model.localEulerAngles.y, 88f, 93f);
        Transform other = new GameObject("Other").transform;
        model.GetComponent<ScaleByTwoFinger>().AddTarget(other);
        // Spreading two fingers from 800 px apart to 1600 px doubles the scale, and closing them
        // to one point brings it back to 1.
        Run("touch 560 540 1360 540");
        Run("touch 160 540 1760 540");
        Assert.Equal(2f, model.localScale.x, 3);
        Run("touch 960 540 960 540");
        Assert.Equal(1f, model.localScale.x, 3);
        // Repeated lifts, zero pinches and full-width spreads take the scale to 5 and no further,
        // and the target added with AddTarget gets the same scale.
        for (int i = 0; i < 2; i++)
        {
            Run("touch");
            Run("touch 960 540 960 540");
            Run("touch 0 540 1920 540");
        }
        Assert.Equal(new Vector3(5, 5, 5), model.localScale);
        Assert.Equal(new Vector3(5, 5, 5), other.localScale);

        // Entering another scene stops the camera.
        Send("EnterSceneByStr", "[{\"type\":\"choose\"}]");
        Assert.False(video.isPlaying);
    }

    [Fact]
    public void WebPicPlaysAndHidesItsPictureAnimationOrBlock()
    {
        // With the resource folder set, the picture, the GIF and the colour block load without a
        // page.
        Send("InitResources", folder);
        WebPic picture = Pic(Png("wp/pic.png", 64, 32)), animation = Pic(File("wp/anim.gif", Gif(50, 20))), block = Pic("#ff0000");
        Run("wait 1");
        Image image = picture.png.GetComponent<Image>(), colour = block.block.GetComponent<Image>();
        RawImage frames = animation.gif.GetComponent<RawImage>();
        AnimatedGifPlayer player = animation.gif.GetComponent<AnimatedGifPlayer>();
        // Pic's left and top 0.25 place the centre at (0.25 - 0.5) × 1920 = -480 and (0.5 - 0.25)
        // × 1080 = 270, and its size 0.5 gives 960 × 540.
        Assert.Equal(new Vector3(-480, 270, 0), picture.transform.localPosition);
        Assert.Equal(new Vector2(960, 540), picture.png.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(64, image.sprite.texture.width);
        Assert.Equal(3, frames.texture.width);
        Assert.Equal(new Color(1, 0, 0), colour.color);
        // Loaded parts stay hidden until Play.
        Assert.False(image.enabled || frames.enabled || colour.enabled);
        Assert.Equal(0, player.CurrentFrame);

        foreach (WebPic pic in new[] { picture, animation, block })
        {
            pic.Play();
        }
        Assert.True(image.enabled && frames.enabled && colour.enabled);
        Run("wait 0.3");
        foreach (WebPic pic in new[] { picture, animation, block })
        {
            pic.Hide();
        }
        Assert.False(image.enabled || frames.enabled || colour.enabled);
        // The first frame lasts 0.5 s. After 0.3 s shown and 0.5 s hidden, the GIF is still on
        // frame 0; 0.3 s more of play takes it to frame 1, so hidden time does not count.
        Run("wait 0.5");
        Assert.Equal(0, player.CurrentFrame);
        animation.Play();
        Run("wait 0.3");
        Assert.Equal(1, player.CurrentFrame);
    }

    [Fact]
    public void WebImageAndADebugLoadTheirPicturesAndMoveObjectDrags()
    {
        Send("InitResources", folder);
        // ADebug loads this picture, 80 wide, into the WebPic it is given.
        Png("ai_courseware/lesson9/part5/select2-6.png", 80, 60);
        GameObject holder = new GameObject("Web");
        Image image = holder.AddComponent<Image>();
        WebImage web = holder.AddComponent<WebImage>();
        web.url = Png("wi/pic.png", 70, 50);
        ADebug debug = new GameObject("Debug").AddComponent<ADebug>();
        debug.pic = Pic("#000");
        // WebImage loads its url but keeps the Image hidden, and Show and Hide take effect by the
        // next frame.
        Run("wait 0.2");
        Assert.Equal(70, image.sprite.texture.width);
        Assert.False(image.enabled);
        web.Show();
        Run("wait 0.034");
        Assert.True(image.enabled);
        web.Hide();
        Run("wait 0.034");
        Assert.False(image.enabled);
        Image loaded = debug.pic.png.GetComponent<Image>();
        Assert.True(loaded.enabled);
        Assert.Equal(80, loaded.sprite.texture.width);

        // The mover is 400 × 400 at the canvas centre, so the Drag starts on it. The drag moves it
        // by (0.75 - 0.55) × 1920 = 384 and (0.5 - 0.25) × 1080 = 270.
        GameObject go = new GameObject("Mover");
        go.transform.SetParent(GameObject.Find("Canvas").transform);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 400);
        go.AddComponent<Image>();
        MoveObject mover = go.AddComponent<MoveObject>();
        EventTrigger trigger = go.AddComponent<EventTrigger>();
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.BeginDrag, callback = mover.BeginDrag });
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.Drag, callback = mover.Drag });
        Run("wait 0.034");
        Drag(0.55, 0.5, 0.75, 0.25);
        Assert.Equal(new Vector3(384, 270, 0), go.transform.localPosition);
    }

    string Cut(int id, int width, string points)
    {
        // Each step's result picture is tagged by its width, and an empty points string gives a
        // step with no cut line.
        return "{'elementid':" + id + ",'action':'cutfruit','drawresulturl':'" + Png("cf/" + id + ".png", width) + "','point':[" + points + "]}";
    }

    WebPic Pic(string url)
    {
        // The Fruit prefab carries a WebPic and is put on the Canvas so the fractions in LoadImage
        // map onto the 1920 × 1080 canvas.
        GameObject go = Object.Instantiate((GameObject)Resources.Load("Fruit"));
        go.transform.SetParent(GameObject.Find("Canvas").transform);
        WebPic pic = go.GetComponent<WebPic>();
        pic.LoadImage(url, 0.25f, 0.25f, 0.5f, 0.5f, false, false);
        return pic;
    }

    /// <summary>A 3×2 GIF89a with two frames of the given delays (hundredths of a second).</summary>
    internal static byte[] Gif(int delay1, int delay2)
    {
        // Each delay goes through a byte cast, so only values up to 255 keep their meaning.
        List<byte> b = new List<byte>("GIF89a"u8.ToArray()) { 3, 0, 2, 0, 0x80, 0, 0, 0, 0, 0, 255, 255, 255 };
        foreach (int delay in new[] { delay1, delay2 })
        {
            b.AddRange(new byte[] { 0x21, 0xF9, 4, 0, (byte)delay, 0, 0, 0, 0x2C, 0, 0, 0, 0, 3, 0, 2, 0, 0, 2, 2, 0x44, 0x01, 0 });
        }
        b.Add(0x3B);
        return b.ToArray();
    }

    static int Background()
    {
        Sprite sprite = GameObject.Find("BackgroundImg").GetComponent<Image>().sprite;
        // A background without a sprite reads as width 0.
        return sprite == null ? 0 : sprite.texture.width;
    }

    /// <summary>Runs frame by frame and returns each picture width that BackgroundImg takes, in order.</summary>
    List<int> Backgrounds(double seconds)
    {
        List<int> widths = new List<int>();
        // Steps seconds × 30 frames of 0.034 s (2.5 gives 75) and records a width only when it
        // differs from the last one.
        for (int i = 0; i < seconds * 30; i++)
        {
            Run("wait 0.034");
            if (widths.Count == 0 || widths.Last() != Background())
            {
                widths.Add(Background());
            }
        }
        return widths;
    }

    /// <summary>The point count of each drawn line on the panel, the page's own copy where it made one.</summary>
    static List<int> StrokePoints()
    {
        // Lines with no points are left out, so an unused line does not show up as a stroke.
        Transform panel = (GameObject.Find("DrawlinePanel(Clone)") ?? GameObject.Find("DrawlinePanel")).transform;
        return Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).GetComponent<LineRenderer>().positionCount).Where(n => n > 0).ToList();
    }

    /// <summary>Whether result 1, result 2, process "1" and process "2" are shown (sized by Show).</summary>
    static bool[] Shown()
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        List<ChooseObject> all = Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i).GetComponent<ChooseObject>()).Where(c => c != null).ToList();
        ChooseObject[] order =
        {
            all.Single(c => c.action == "result" && c.id == 1), all.Single(c => c.action == "result" && c.id == 2),
            all.Single(c => c.action == "process" && c.processid == "1"), all.Single(c => c.action == "process" && c.processid == "2")
        };
        // A hidden result or process picture has zero width.
        return order.Select(c => c.png.GetComponent<RectTransform>().sizeDelta.x > 0).ToArray();
    }

    /// <summary>
    /// Compares each component to 3 decimal places.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }
}
