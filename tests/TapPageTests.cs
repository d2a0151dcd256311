/*
 * Builds Drawboard tap pages from questions made by Q, then checks what each tap sends, what
 * BackgroundImg3 shows and how cards turn. Helpers read the canvas's ChooseObject children with
 * the page's questions first. So Seals skips the four questions, Y reads a card's rounded yaw and
 * TapCard taps a card at its own left and top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Drawboard scene's tap pages: each question is a button that reports to the host.</summary>
public class TapPageTests : HostTest
{
    [Fact]
    public void ChoiceAnswerShowsTheDoneImageThenIsRightAndAnotherIsWrong()
    {
        // The done picture is 33 wide, so Top reports 33 while it is shown.
        string done = Png("done.png", 33, 33);
        Page("[{'type':'choicequestion','answer':{'answer':1,'righturl':'r','wrongurl':'w','doneurl':'" + done
            + "','donesound':'youareright','doneblock':500,'doneduration':1500},'questions':[" + Q(1, 0.3, 0.5) + "," + Q(2, 0.7, 0.5) + "]}]");
        // Tapping the wrong choice sends doWrong with the wrongurl.
        Tap(0.7, 0.5);
        Assert.Equal("w", (string)Sent("doWrong").Single()["transitions"]);

        // The done picture and sound wait for doneblock, 500 ms: absent at 0.3 s, present at 0.7
        // s. doRight waits for doneblock plus doneduration, 2000 ms, so there is none at 1.8 s and
        // one at 2.3 s.
        Tap(0.3, 0.5);
        Run("wait 0.3");
        Assert.Equal(0, Sounds("youareright"));
        Assert.Equal(0, Top());
        Run("wait 0.4");
        Assert.Equal(1, Sounds("youareright"));
        Assert.Equal(33, Top());
        Run("wait 1.1");
        Assert.Empty(Sent("doRight"));
        Run("wait 0.5");
        Assert.Equal("r", (string)Sent("doRight").Single()["transitions"]);
        Assert.Single(Sent("doWrong"));
    }

    [Fact]
    public void CameraAndEndButtonsReportTheirActions()
    {
        string hint = Png("hint.png", 44, 44);
        Png("full.png", 200, 100);
        // The question with id 9999 shows full.png, and the camera page, the end page and a find
        // page with two targets all take part in one run of taps.
        Page("[{'type':'camera','answer':{'name':'" + hint + "'},'questions':[" + Q(9999, 0.05, 0.05, "'image':'" + Server + "full.png'")
            + "," + Q(1, 0.1, 0.3, "'action':'tips'") + "," + Q(2, 0.3, 0.3, "'action':'backgroundtips'") + "," + Q(3, 0.5, 0.3, "'action':'camera'")
            + "," + Q(4, 0.7, 0.3, "'action':'save'") + "," + Q(10, 0.9, 0.3, "'action':'doright'") + "]},{'type':'end','questions':[" + Q(5, 0.3, 0.7, "'action':'snapshot'")
            + "," + Q(6, 0.5, 0.7, "'action':'done'") + "," + Q(11, 0.1, 0.7, "'action':'doprintscreen'") + "]},{'type':'randomfindarea','questions':[" + Q(7, 0.7, 0.7) + "," + Q(8, 0.9, 0.7) + "]}]");
        Tap(0.5, 0.7);
        Tap(0.7, 0.7);
        Tap(0.5, 0.7);
        foreach (double left in new[] { 0.1, 0.3, 0.5, 0.7 })
        {
            Tap(left, 0.3);
        }
        Tap(0.3, 0.7);
        Tap(0.1, 0.7);
        Run("wait 0.1");
        Tap(0.9, 0.3);

        Assert.Equal(new[] { "doWrong", "doRight", "doTips", "doPicture", "doUpload", "doSnapshot", "doSnapshot", "doRight" }, Operates());
        // Ten taps give eight messages; the hint named in the answer goes out with doTips and also
        // ends up shown in BackgroundImg3 (44 wide).
        Assert.Equal(hint, (string)Sent("doTips")[0]["transitions"]);
        Assert.Equal(44, Top());
        // The snapshot action sends a 1344 × 1080 picture, narrower than the screen, while
        // doprintscreen sends the full 1920 × 1080.
        Assert.Equal(new[] { 1344, 1080 }, SnapshotSize(Sent("doSnapshot")[0]));
        Assert.Equal(new[] { 1920, 1080 }, SnapshotSize(Sent("doSnapshot")[1]));
        Assert.Empty(Errors);
    }

    [Fact]
    public void ChosenScriptBuildsItsElementOnTheNextPage()
    {
        // Tapping question 5 stores its id in BaseLogic.choosescripts, which the next page reads.
        Page("[{'type':'choosescript','questions':[" + Q(5, 0.2, 0.5) + "," + Q(6, 0.8, 0.5) + "]}]");
        Tap(0.2, 0.5);
        Assert.Single(Sent("doRight"));
        Assert.Equal(new[] { "5" }, BaseLogic.choosescripts);

        // Both elements are scripted, but only element 5 is built, so the tap at (0.2, 0.5) finds
        // nothing. The second doRight comes from element 5's answer.
        Page("[{'type':'choose','script':'1','elementid':5,'answer':{'answer':1},'questions':[" + Q(1, 0.5, 0.5) + "]},"
            + "{'type':'choose','script':'1','elementid':6,'answer':{'answer':2},'questions':[" + Q(2, 0.2, 0.5) + "]}]");
        Tap(0.5, 0.5);
        Tap(0.2, 0.5);
        Run("wait 0.1");
        Assert.Equal(2, Sent("doRight").Count);
    }

    [Theory]
    [InlineData("randomfindarea")]
    [InlineData("randomfinddifference")]
    [InlineData("findanimal")]
    public void FindPageIsRightOnceWhenTheLastTargetIsFound(string type)
    {
        // The tips question shows the picture of the first target not yet found: 11 wide before
        // any find, 22 after target 1.
        string first = Png("first.png", 11, 11), second = Png("second.png", 22, 22);
        Page("[{'type':'" + type + "','questions':[" + Q(1, 0.2, 0.5) + "," + Q(2, 0.4, 0.5) + "," + Q(3, 0.6, 0.5, "'action':'randomwrong'") + ","
            + Q(4, 0.8, 0.5, "'action':'randomtips','changeidurls':[{'element_id':1,'url':'" + first + "'},{'element_id':2,'url':'" + second + "'}]") + "]}]");
        Tap(0.8, 0.5);
        Run("wait 0.1");
        Assert.Equal(11, Top());
        // Repeat taps on a found target, and the randomwrong tap after the last find, still leave
        // a single doRight.
        Tap(0.2, 0.5);
        Tap(0.2, 0.5);
        Tap(0.8, 0.5);
        Run("wait 0.1");
        Assert.Equal(22, Top());
        Assert.Empty(Sent("doRight"));

        Tap(0.4, 0.5);
        Tap(0.4, 0.5);
        Tap(0.6, 0.5);
        Run("wait 0.1");
        Assert.Single(Sent("doRight"));
    }

    [Fact]
    public void SameTurnCardsStayUpInPairsAndTurnBackOtherwise()
    {
        // Ids n and 100 + n form pairs; the cards start at yaw 0, and readygo turns them all to
        // 180.
        int[] ids = { 1, 101, 2, 102, 3, 103 };
        Page("[{'type':'findsameturn','questions':[" + string.Join(",", ids.Select((id, i) => Q(id, 0.1 + 0.15 * i, 0.5)))
            + "," + Q(7, 0.3, 0.15, "'action':'readygo'") + "," + Q(8, 0.7, 0.15, "'action':'turntips'") + "]}]");
        // Before readygo, a card tap does nothing.
        TapCard(1);
        Run("wait 1.1");
        Assert.All(ids, id => Assert.Equal(0f, Y(id)));
        Tap(0.3, 0.15);
        Run("wait 1.1");
        Assert.All(ids, id => Assert.Equal(180f, Y(id)));

        TapCard(1);
        TapCard(101);
        // Turntips briefly turns the unpaired cards below 150°, and they are back at 180 after 2
        // s.
        Tap(0.7, 0.15);
        Run("wait 0.5");
        Assert.All(ids.Skip(2), id => Assert.True(Y(id) < 150f));
        Run("wait 2");
        Assert.Equal(new[] { 0f, 0f, 180f, 180f, 180f, 180f }, ids.Select(Y));

        // A mismatch plays shortwrong, and both cards turn back.
        TapCard(2);
        TapCard(103);
        Assert.Equal(1, Sounds("shortwrong"));
        Run("wait 0.5");
        Assert.True(Y(2) < 150f && Y(103) < 150f);
        Run("wait 2");
        Assert.Equal(new[] { 0f, 0f, 180f, 180f, 180f, 180f }, ids.Select(Y));

        // Pairs 2 and 102 and then 103 and 3 finish the page: doRight follows only the last pair,
        // with all cards back at 0 and no new shortwrong.
        TapCard(2);
        TapCard(102);
        TapCard(103);
        Assert.Empty(Sent("doRight"));
        TapCard(3);
        Run("wait 1.1");
        Assert.Single(Sent("doRight"));
        Assert.All(ids, id => Assert.Equal(0f, Y(id)));
        Assert.Equal(1, Sounds("shortwrong"));
    }

    [Fact]
    public void TurnCardIsRightForTheAnswerAndTurnsBackOtherwise()
    {
        Page("[{'type':'findturn','answer':{'answer':2},'questions':[" + Q(1, 0.2, 0.5) + "," + Q(2, 0.5, 0.5) + "," + Q(3, 0.8, 0.5)
            + "," + Q(7, 0.3, 0.15, "'action':'readygo'") + "," + Q(8, 0.7, 0.15, "'action':'turntips'") + "]}]");
        // Turntips shows only the answer card, 2, for a while.
        Tap(0.3, 0.15);
        Run("wait 1.1");
        Tap(0.7, 0.15);
        Run("wait 0.5");
        Assert.True(Y(2) < 150f);
        Assert.Equal(new[] { 180f, 180f }, new[] { Y(1), Y(3) });
        Run("wait 2");
        Assert.Equal(180f, Y(2));

        // A wrong card plays shortwrong and turns back without sending anything.
        Tap(0.2, 0.5);
        Assert.Equal(1, Sounds("shortwrong"));
        Run("wait 0.5");
        Assert.True(Y(1) < 150f);
        Run("wait 2");
        Assert.Equal(180f, Y(1));
        Assert.Empty(AndroidJavaObject.sent);

        Tap(0.5, 0.5);
        Run("wait 1.1");
        Assert.Single(Sent("doRight"));
        Assert.Equal(0f, Y(2));
    }

    [Fact]
    public void SubmitIsRightOnlyForTheChosenAnswer()
    {
        Page("[{'type':'submitquestion','answer':{'answer':2},'questions':[" + Q(1, 0.2, 0.5) + "," + Q(2, 0.5, 0.5) + "," + Q(3, 0.8, 0.5, "'action':'submit'") + "]}]");
        // Submitting with no choice or with choice 1 sends doWrong; only choice 2 sends doRight.
        Tap(0.8, 0.5);
        Tap(0.2, 0.5);
        Tap(0.8, 0.5);
        Tap(0.5, 0.5);
        Tap(0.8, 0.5);
        Assert.Equal(new[] { "doWrong", "doWrong", "doRight" }, Operates());
    }

    [Fact]
    public void StampSealsTheBoardAndCoverSnapsEachCoverPoint()
    {
        string stamp = Png("stamp.png", 30, 20);
        Page("[{'type':'elementsealing','answer':{'selectpoint':[{'action':'cover','left':0.5,'top':0.5,'width':0.5,'height':0.5},"
            + "{'action':'other','left':0.5,'top':0.5,'width':0.1,'height':0.1},{'action':'cover','left':0.5,'top':0.5,'width':0.25,'height':0.2}]},'questions':["
            + Q(1, 0.1, 0.1, "'image':'" + stamp + "'") + "," + Q(2, 0.5, 0.5, "'action':'board','width':0.6,'height':0.6")
            + "," + Q(3, 0.9, 0.9, "'action':'cover'") + "," + Q(4, 0.7, 0.9, "'action':'nextstep'") + "]}]");
        // Before the stamp is picked, cover and nextstep send doWrong, and a board tap places
        // nothing.
        Tap(0.9, 0.9);
        Tap(0.7, 0.9);
        Tap(0.3, 0.3);
        Assert.Equal(new[] { "doWrong", "doWrong" }, Operates());
        Assert.Empty(Seals());

        // Once the stamp is picked, nextstep is right. Board taps then place seals at the tap
        // point in screen pixels, 0.4 × 1920 = 768 and (1 - 0.45) × 1080 = 594, each sized like
        // the stamp question, 0.1 × 1920 = 192 by 0.1 × 1080 = 108.
        Tap(0.1, 0.1);
        Tap(0.7, 0.9);
        Run("wait 1.1");
        Assert.Equal("doRight", Operates().Last());
        Tap(0.4, 0.45);
        Tap(0.6, 0.6);
        Run("wait 0.1");
        List<ChooseObject> seals = Seals();
        Assert.Equal(2, seals.Count);
        Assert.Equal(new[] { 768f, 594f, 1152f, 432f }, seals.SelectMany(c => new[] { c.transform.position.x, c.transform.position.y }).Select(Round));
        Image image = seals[1].png.GetComponent<Image>();
        Assert.Equal(30, image.sprite.texture.width);
        Assert.Equal(new[] { 192f, 108f }, new[] { image.rectTransform.sizeDelta.x, image.rectTransform.sizeDelta.y }.Select(Round));

        // Cover sends one snapshot per cover point after 0.8 to 1.1 s, each the point's share of
        // the screen: 0.5 × 1920 by 0.5 × 1080 is 960 × 540, and 0.25 × 1920 by 0.2 × 1080 is 480
        // × 216. The other point gives none.
        Tap(0.9, 0.9);
        Run("wait 0.8");
        Assert.Empty(Sent("doSnapshot"));
        Run("wait 0.3");
        Assert.Equal(new[] { new[] { 960, 540 }, new[] { 480, 216 } }, Sent("doSnapshot").Select(SnapshotSize));
        Assert.Equal(new[] { "doWrong", "doWrong", "doRight", "doSnapshot", "doSnapshot" }, Operates());
        Assert.Empty(Errors);
    }

    static string Q(int id, double left, double top, string more = "")
    {
        // Invariant formatting keeps a dot as the decimal separator whatever the current culture.
        return FormattableString.Invariant($"{{'elementid':{id},'left':{left},'top':{top},'width':0.1,'height':0.1") + (more == "" ? "" : "," + more) + "}";
    }

    /// <summary>Width of the picture that "BackgroundImg3" shows, 0 when it is hidden.</summary>
    static int Top()
    {
        Image image = GameObject.Find("BackgroundImg3").GetComponent<Image>();
        // A hidden image reads as 0, so a test can tell whether a picture is up.
        return image.enabled ? image.sprite.texture.width : 0;
    }

    static List<ChooseObject> Objects()
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        return Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i).GetComponent<ChooseObject>()).Where(c => c != null).ToList();
    }

    static List<ChooseObject> Seals()
    {
        // The page's four questions come first among the ChooseObjects, so the rest are seals.
        return Objects().Skip(4).ToList();
    }

    static float Y(int id)
    {
        // Rounded to two places so a finished turn compares exactly with 0 or 180.
        return Round(Objects().Single(c => c.id == id).transform.localEulerAngles.y);
    }

    static float Round(float f)
    {
        return (float)Math.Round(f, 2);
    }

    void TapCard(int id)
    {
        ChooseObject card = Objects().Single(c => c.id == id);
        // A card's left and top are the canvas fractions that Tap expects.
        Tap(card.left, card.top);
    }

    static List<string> Operates()
    {
        // Every recorded doOperate of any kind, in the order it was sent.
        return AndroidJavaObject.sent.Select(s => (string)JsonMapper.ToObject(s)["operate"]).ToList();
    }
}
