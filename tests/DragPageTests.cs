/*
 * Builds Drawboard drag pages as single-quoted JSON from small helpers, loads each one with
 * DragPage, then drives it with Drag and Tap in screen fractions. Each test checks three outputs:
 * which result images are enabled, which doOperate messages reach the host's activity, and which
 * sounds are printed. Targets carry a box of points and a result image keyed by elementid, and
 * pieces are the draggable elements matched to them by that id. The drag and snapshot numbers
 * asserted below imply a 1920×1080 screen, with fractions measured from the top.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Drag pages of the Drawboard scene: targets, draggable elements, their results and buttons.</summary>
public class DragPageTests : HostTest
{
    static DrawBoard Board
    {
        get { return GameObject.Find("DrawBoard(Clone)").GetComponent<DrawBoard>(); }
    }

    /// <summary>
    /// Takes a position in movedraw_list, not an elementid. In the first test Element(1) is the
    /// second piece, whose id is 2 and whose image is the GIF.
    /// </summary>
    static MoveDrawElement Element(int index)
    {
        return Board.movedraw_list[index];
    }

    /// <summary>
    /// Looks results up by id, and First throws if no result has that id.
    /// </summary>
    static MoveResultElement Result(int id)
    {
        return Board.reserved_moveresult_list.First(r => r.id == id);
    }

    static bool Shown(int id)
    {
        return Result(id).GetComponent<Image>().enabled;
    }

    static string F(double value)
    {
        // Uses the invariant culture so that a comma locale cannot write 0,6 into the JSON.
        return value.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>A rectangle centred at left/top (top from the top), as point vertices with y from the bottom.</summary>
    static string Box(double left, double top, double width = 0.1, double height = 0.1)
    {
        // Box(0.6, 0.3) gives x 0.55 and 0.65 and y 0.65 and 0.75, listed bottom-left,
        // bottom-right, top-right, top-left.
        double x0 = left - width / 2, x1 = left + width / 2, y0 = 1 - top - height / 2, y1 = 1 - top + height / 2;
        return "'point':[{'x':'" + F(x0) + "','y':'" + F(y0) + "'},{'x':'" + F(x1) + "','y':'" + F(y0) + "'},{'x':'"
            + F(x1) + "','y':'" + F(y1) + "'},{'x':'" + F(x0) + "','y':'" + F(y1) + "'}]";
    }

    string Target(int id, double left, double top, string more = "")
    {
        // Each target's result image is a PNG named after its id. The more argument is appended
        // raw, so it must begin with a comma.
        return "{'elementid':" + id + ",'drawresulturl':'" + Png("r" + id + ".png") + "'," + Box(left, top) + more + "}";
    }

    string Piece(int id, double left, double top, string more = "", string image = null)
    {
        // Pieces are always 0.1 square at the given left and top. The image argument replaces the
        // default piece.png, as with the GIF piece in the first test.
        return "{'elementid':" + id + ",'image':'" + (image ?? Png("piece.png")) + "','left':" + F(left) + ",'top':" + F(top) + ",'width':0.1,'height':0.1" + more + "}";
    }

    static string Button(string action, double left)
    {
        // Every button uses elementid 50 and sits at top 0.9, so Tap(left, 0.9) presses it; pages
        // with several buttons tell them apart only by left.
        return "{'elementid':50,'action':'" + action + "','left':" + F(left) + ",'top':0.9,'width':0.1,'height':0.1}";
    }

    void DragPage(string type, int drawtype, string points, string questions, params string[] buttons)
    {
        // The choose entry is added only when buttons are given, so a page without buttons holds
        // the drag page alone.
        string choose = buttons.Length == 0 ? "" : ",{'type':'choose','questions':[" + string.Join(",", buttons) + "]}";
        Page("[{'type':'" + type + "','drawtype':" + drawtype + ",'answer':{'points':[" + points + "]},'questions':[" + questions + "]}" + choose + "]");
        // Half a second passes before the test acts on the page.
        Run("wait 0.5");
    }

    [Fact]
    public void RightElementOnItsTargetShowsTheResultAndAnswersRight()
    {
        // Target 1 plays the tips sound, and piece 2 shows an animated GIF, which is checked on
        // its RawImage below.
        DragPage("movedraw", 1, Target(1, 0.6, 0.3, ",'sound':'tips'") + "," + Target(2, 0.6, 0.7), Piece(1, 0.2, 0.3) + "," + Piece(2, 0.2, 0.7, "", File("anim.gif", MediaTests.Gif(10, 10))));
        Vector2 start = Element(1).GetComponent<RectTransform>().anchoredPosition;
        Assert.True(Element(1).GetComponent<WebPic>().gif.GetComponent<RawImage>().enabled);

        // Piece 2 dropped on target 1 is a mismatch: nothing goes to the host, result 1 stays
        // hidden and the piece returns to where it started.
        Drag(0.2, 0.7, 0.6, 0.3);
        Run("wait 0.2");
        Assert.Empty(AndroidJavaObject.sent);
        Assert.False(Shown(1));
        Assert.Equal(start, Element(1).GetComponent<RectTransform>().anchoredPosition);

        // The matching drop answers right at once, even though target 2 is still empty, unlike the
        // pairing types below.
        Drag(0.2, 0.3, 0.6, 0.3);
        Run("wait 0.2");
        Assert.True(Shown(1));
        Assert.False(Shown(2));
        Assert.Equal(1, Sounds("tips"));
        Assert.Single(Sent("doRight"));
    }

    [Fact]
    public void EraseAddsTheElementToTheChosenScripts()
    {
        DragPage("movedrawscript", 2, Target(3, 0.6, 0.3), Piece(3, 0.2, 0.3));
        Drag(0.2, 0.3, 0.6, 0.3);
        Run("wait 0.2");

        Assert.True(Shown(3));
        Assert.Single(Sent("doRight"));
        // The dropped piece's id, 3, is recorded as text.
        Assert.Equal(new[] { "3" }, BaseLogic.choosescripts);
    }

    [Theory]
    [InlineData("drawingpuzzle", 3)]
    [InlineData("move", 6)]
    public void PairingAnswersOnceEveryTargetHasItsElement(string type, int drawtype)
    {
        // The third piece repeats id 1, so it also fits target 1; it is used only after both
        // targets are filled.
        DragPage(type, drawtype, Target(1, 0.6, 0.3) + "," + Target(2, 0.6, 0.7), Piece(1, 0.2, 0.3) + "," + Piece(2, 0.2, 0.7) + "," + Piece(1, 0.4, 0.5));
        Drag(0.2, 0.3, 0.6, 0.3);
        Run("wait 0.2");
        Assert.True(Shown(1));
        Assert.Empty(Sent("doRight"));

        Drag(0.2, 0.7, 0.6, 0.7);
        Run("wait 0.2");
        Assert.True(Shown(2));
        Assert.Single(Sent("doRight"));

        // Filling a finished page again sends no second doRight.
        Drag(0.4, 0.5, 0.6, 0.3);
        Run("wait 0.2");
        Assert.Single(Sent("doRight"));
    }

    [Theory]
    [InlineData("moveselectdrawscript", 4, 100)]
    [InlineData("movedrawcover", 5, 80)]
    public void HitsAreRecordedForTheDoneButton(string type, int drawtype, int swappedWidth)
    {
        // Here {0} is replaced by hand, because string.Format would read the JSON braces as format
        // items. Piece 1 carries a swap for element 2, and piece 2 carries one for element 1.
        string swap = ",'changeidurls':[{'element_id':{0},'url':'" + Png("swap.png", 80, 80) + "'}]";
        DragPage(type, drawtype, Target(1, 0.6, 0.3) + "," + Target(2, 0.6, 0.7), Piece(1, 0.2, 0.3, swap.Replace("{0}", "2")) + "," + Piece(2, 0.2, 0.7, swap.Replace("{0}", "1")), Button("done", 0.9));
        // Pressing done before any hit answers wrong.
        Tap(0.9, 0.9);
        Assert.Single(Sent("doWrong"));

        Drag(0.2, 0.7, 0.6, 0.7);
        Drag(0.2, 0.3, 0.6, 0.3);
        Run("wait 0.2");
        Assert.True(Shown(1) && Shown(2));
        Assert.Equal(2, Logic<GameLogic>().getchooseselects());
        // Result 1 keeps its 100-pixel image in both cases. Result 2 stays at 100 for
        // moveselectdrawscript and becomes swap.png's 80 for movedrawcover.
        Assert.Equal(100, Result(1).GetComponent<Image>().sprite.texture.width);
        Assert.Equal(swappedWidth, Result(2).GetComponent<Image>().sprite.texture.width);
        Assert.Empty(Sent("doRight"));

        // With both hits recorded, done answers right, and the earlier doWrong is not repeated.
        Tap(0.9, 0.9);
        Assert.Single(Sent("doRight"));
        Assert.Single(Sent("doWrong"));
    }

    [Fact]
    public void PaintingShowsOneStepAtATimeThenSnapshotsTheFirstTarget()
    {
        // Two pieces share id 1 and the third has id 2. The target box spans half the screen each
        // way.
        DragPage("elementpainting", 7, "{'elementid':1,'drawresulturl':'" + Png("r.png") + "'," + Box(0.5, 0.5, 0.5, 0.5) + "}",
            Piece(1, 0.1, 0.2) + "," + Piece(1, 0.1, 0.5) + "," + Piece(2, 0.1, 0.8), Button("nextstep", 0.9));
        // Only the first two pieces start active.
        Assert.Equal(new[] { true, true, false }, Board.movedraw_list.Select(e => e.gameObject.activeSelf));

        Drag(0.1, 0.2, 0.5, 0.5);
        // The nextstep button hides the second piece and shows the third, sending nothing yet.
        Tap(0.9, 0.9);
        Assert.Equal(new[] { true, false, true }, Board.movedraw_list.Select(e => e.gameObject.activeSelf));
        Assert.Empty(Sent("doSnapshot"));

        Tap(0.9, 0.9);
        Run("wait 0.2");
        // The snapshot covers the target box: 0.5 of 1920 by 0.5 of 1080 gives 960 by 540.
        Assert.Equal(new[] { 960, 540 }, SnapshotSize(Assert.Single(Sent("doSnapshot"))));
        Assert.Empty(Sent("doRight"));
        Assert.Empty(Sent("doWrong"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void DropLoadsTheTargetsImageForThatElement()
    {
        // The target lists a 60-pixel image for element 1 and a 70-pixel image for element 2.
        string urls = ",'changeidurls':[{'element_id':1,'url':'" + Png("a.png", 60, 60) + "'},{'element_id':2,'url':'" + Png("b.png", 70, 70) + "'}]";
        DragPage("movechangeurl", 8, Target(1, 0.6, 0.5, urls), Piece(1, 0.2, 0.3) + "," + Piece(2, 0.2, 0.7));
        Assert.False(Shown(1));

        // Dropping piece 2 on target 1 shows result 1 with element 2's image, which is 70 wide.
        Drag(0.2, 0.7, 0.6, 0.5);
        Run("wait 0.2");
        Assert.True(Shown(1));
        Assert.Equal(70, Result(1).GetComponent<Image>().sprite.texture.width);
    }

    [Fact]
    public void PressShowsOnlyItsResultAndAnswersOnceAllArePressed()
    {
        DragPage("clickdrawcolor", 9, Target(1, 0.6, 0.3, ",'sound':'right'") + "," + Target(2, 0.6, 0.7, ",'sound':'tips'"), Piece(1, 0.2, 0.3) + "," + Piece(2, 0.2, 0.7));
        // Pressing piece 2 shows only result 2 and plays target 2's sound, with nothing sent to
        // the host.
        Tap(0.2, 0.7);
        Run("wait 0.2");
        Assert.True(Shown(2));
        Assert.False(Shown(1));
        Assert.Equal(new[] { "sound tips" }, Lines.Where(l => l.StartsWith("sound ")));
        Assert.Empty(AndroidJavaObject.sent);

        Tap(0.2, 0.3);
        Run("wait 0.2");
        Assert.True(Shown(1));
        Assert.Equal(new[] { "sound tips", "sound right" }, Lines.Where(l => l.StartsWith("sound ")));
        Assert.Single(Sent("doRight"));

        // A repeated press sends no second doRight.
        Tap(0.2, 0.3);
        Run("wait 0.2");
        Assert.Single(Sent("doRight"));
    }

    [Fact]
    public void PrintScreenAreaIsSentByItsButtonAndInPlaceOfDoRight()
    {
        // Area 99 spans 0.25 by 0.5 of the screen, which is 480 by 540 pixels. It is the region
        // both snapshots capture.
        string area = "{'elementid':99,'action':'printscreen'," + Box(0.5, 0.5, 0.25, 0.5) + "}";
        DragPage("areadrawcolor", 3, area + "," + Target(1, 0.6, 0.3), Piece(1, 0.2, 0.3), Button("printscreen", 0.9));
        Tap(0.9, 0.9);
        Run("wait 0.6");
        Assert.Equal(new[] { 480, 540 }, SnapshotSize(Assert.Single(Sent("doSnapshot"))));

        Drag(0.2, 0.3, 0.6, 0.3);
        // The second snapshot arrives more than 0.8 s but within 1.1 s after the drop, and it is
        // sent in place of doRight.
        Run("wait 0.8");
        Assert.True(Shown(1));
        Assert.Single(Sent("doSnapshot"));
        Run("wait 0.3");
        Assert.Equal(2, Sent("doSnapshot").Count);
        Assert.Equal(new[] { 480, 540 }, SnapshotSize(Sent("doSnapshot")[1]));
        Assert.Empty(Sent("doRight"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ButtonsTurnAndScaleEveryElement()
    {
        DragPage("movedraw", 1, Target(1, 0.6, 0.3), Piece(1, 0.2, 0.3) + "," + Piece(2, 0.2, 0.7),
            Button("turnright", 0.2), Button("turnleft", 0.4), Button("blowup", 0.6), Button("blowdown", 0.8));
        // The taps are two turnright, one turnleft, one blowup and two blowdown. The loop checks
        // the net rotation of 1 and the net scale of 0.69 on every element, to three decimals.
        Tap(0.2, 0.9);
        Tap(0.2, 0.9);
        Tap(0.4, 0.9);
        Tap(0.6, 0.9);
        Tap(0.8, 0.9);
        Tap(0.8, 0.9);

        foreach (MoveDrawElement element in Board.movedraw_list)
        {
            Assert.Equal(1f, element.transform.localEulerAngles.z, 3);
            Assert.Equal(0.69f, element.transform.localScale.x, 3);
        }
    }

    [Fact]
    public void FollowElementCarriesTheResultsAndHueShiftGoesThroughTheEffect()
    {
        DragPage("movedraw", 1, Target(1, 0.6, 0.3, ",'hueShift':'30'") + "," + Target(2, 0.6, 0.7), Piece(5, 0.2, 0.3, ",'action':'follow'"));
        // The only piece, id 5 with action follow, becomes the parent of every result.
        Transform follow = Element(0).transform;
        Assert.Same(follow, Result(1).transform.parent);
        Assert.Same(follow, Result(2).transform.parent);
        Vector3 before = Result(2).transform.position;

        // A drag of 0.1 of the screen each way moves the result 192 right and 108 down, because
        // world units are pixels with y pointing up.
        Drag(0.2, 0.3, 0.3, 0.4);
        Assert.Equal(before.x + 192, Result(2).transform.position.x, 2);
        Assert.Equal(before.y - 108, Result(2).transform.position.y, 2);
        Assert.Empty(AndroidJavaObject.sent);

        // The private material field is read by reflection. Only result 1, whose target has
        // hueShift 30, gets a material.
        FieldInfo material = typeof(BrightnessSaturationAndContrast).GetField("briSatConMaterial", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(100, Result(1).GetComponent<Image>().sprite.texture.width);
        Assert.NotNull(material.GetValue(Result(1).GetComponent<BrightnessSaturationAndContrast>()));
        Assert.Null(material.GetValue(Result(2).GetComponent<BrightnessSaturationAndContrast>()));
    }
}
