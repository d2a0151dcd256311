using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Logic for the drawing-board scene: builds each page of tap elements (ChooseObjects) and drag
/// elements (on a DrawBoard), and keeps the page's state for the find, card, submit and sealing rules.
/// </summary>
public class GameLogic : BaseLogic
{
    /// <summary>The area of the full-screen picture (id 9999) that a snapshot captures.</summary>
    public float pic_X;
    public float pic_Y;
    public float pic_width;
    public float pic_height;
    public ElementInfo neweleInfo;

    private DrawBoard board;
    private List<ChooseObject> choose_list = new List<ChooseObject>();
    /// <summary>Ids of the cards that are face up; every card starts face up until readygo.</summary>
    private List<int> opencards = new List<int>();
    private List<string> choosesselect = new List<string>();
    private int firstcard;

    /// <summary>The cards of a findsameturn or findturn page.</summary>
    private List<ChooseObject> cards
    {
        get { return choose_list.FindAll(c => c.findtype == 8 || c.findtype == 17); }
    }

    /// <summary>The seals placed on an elementsealing page.</summary>
    private List<ChooseObject> seals
    {
        get { return choose_list.FindAll(c => c.findtype == 2); }
    }
    private int submitQuestionID;
    private int elementSealingID;

    public void addchooseselects(string elementid)
    {
        if (!choosesselect.Contains(elementid))
        {
            choosesselect.Add(elementid);
        }
    }

    public int getchooseselects()
    {
        return choosesselect.Count;
    }

    public bool findchooseselects(int id)
    {
        return choosesselect.Contains(id.ToString());
    }

    public void addchoosescripts(string id)
    {
        if (!choosescripts.Contains(id))
        {
            choosescripts.Add(id);
        }
    }

    public void SetBackground3(string url)
    {
        GameObject.Find("BackgroundImg3").GetComponent<BackgroundImage>().LoadImg(url);
    }

    public void SetBackground3Hide()
    {
        GameObject.Find("BackgroundImg3").GetComponent<Image>().enabled = false;
    }

    public void SetDoneImage(string url)
    {
        SetBackground3(url);
    }

    public void doNextPaintingStep()
    {
        board.doNextPaintingStep();
    }

    /// <summary>
    /// Builds one page. Elements marked script "1" are skipped unless their id is in choosescripts;
    /// the previous page's ChooseObjects are destroyed and the board starts a new wave.
    /// </summary>
    public override void InitElementByStr(string strInput)
    {
        if (choosescripts == null)
        {
            choosescripts = new List<string>();
        }
        foreach (ChooseObject c in choose_list)
        {
            Destroy(c.gameObject);
        }
        choose_list.Clear();
        opencards.Clear();
        choosesselect.Clear();
        firstcard = 0;
        submitQuestionID = 0;
        elementSealingID = 0;
        if (board == null)
        {
            board = Instantiate((GameObject)Resources.Load("DrawBoard")).GetComponent<DrawBoard>();
            board.transform.SetParent(GameObject.Find("Canvas").transform);
        }
        board.EnterNextWave();

        foreach (ElementInfo elementInfo in LitJson.JsonMapper.ToObject<ElementInfo[]>(strInput))
        {
            if (choosescripts.Contains(elementInfo.elementid.ToString()) == false && elementInfo.script == "1")
            {
                continue;
            }
            neweleInfo = elementInfo;
            if (elementInfo.drawingboard != "")
            {
                SetBackground(elementInfo.drawingboard);
            }
            if (elementInfo.drawingboardtop != "")
            {
                SetBackground3(elementInfo.drawingboardtop);
            }
            if (dragtypes.Contains(elementInfo.type))
            {
                StartCoroutine(InitMoveDraw(elementInfo));
                continue;
            }
            foreach (QuestionInfo question in elementInfo.questions)
            {
                ChooseObject chooseObject = AddChooseObject(question, elementInfo, FindType(elementInfo.type, question.action));
                chooseObject.Init(question.image, question.selectgif, (float)question.left, (float)question.top, (float)question.width, (float)question.height, question.backimage);
                chooseObject.Show();
                if (chooseObject.findtype == 8 || chooseObject.findtype == 17)
                {
                    opencards.Add(chooseObject.id);
                }
            }
        }
    }

    private static readonly List<string> dragtypes = new List<string> { "movedraw", "move", "movedrawscript", "drawingpuzzle", "movedrawcover", "moveselectdrawscript", "elementpainting", "movechangeurl", "areadrawcolor", "clickdrawcolor" };

    private static int FindType(string type, string action)
    {
        switch (type)
        {
            case "randomfindarea": return 1;
            case "randomfinddifference": return action == "randomtips" ? 4 : 3;
            case "findanimal": return action == "randomtips" ? 7 : 6;
            case "findsameturn": return action == "readygo" || action == "turntips" ? 9 : 8;
            case "findturn": return action == "readygo" || action == "turntips" ? 18 : 17;
            case "submitquestion": return action == "submit" ? 11 : 10;
            case "elementsealing": return action == "board" || action == "cover" ? 13 : action == "nextstep" ? 14 : 12;
            default: return 0;
        }
    }

    private ChooseObject AddChooseObject(QuestionInfo question, ElementInfo elementInfo, int findtype)
    {
        GameObject obj = Instantiate((GameObject)Resources.Load("ChooseObject2"));
        obj.transform.SetParent(GameObject.Find("Canvas").transform);
        ChooseObject chooseObject = obj.GetComponent<ChooseObject>();
        chooseObject.id = question.elementid;
        chooseObject.action = question.action;
        chooseObject.answerinfo = elementInfo.answer;
        chooseObject.clickeffect = question.clickeffect;
        chooseObject.sound = question.sound;
        chooseObject.changeidurls = question.changeidurls;
        chooseObject.name = elementInfo.answer.name;
        chooseObject.operater = elementInfo.type;
        chooseObject.findtype = findtype;
        choose_list.Add(chooseObject);
        return chooseObject;
    }

    /// <summary>
    /// A drag page: targets and the print-screen area come from the answer's points, the draggable
    /// elements from the questions. Each is built in turn, so results keep the order of ids.
    /// </summary>
    private IEnumerator InitMoveDraw(ElementInfo elementInfo)
    {
        board.setDrawType(elementInfo.drawtype);
        board.answerinfo = elementInfo.answer;
        board.painting_step = 1;
        board.haveprintscreen = 0;
        Vector2 size = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
        List<int> ids = new List<int>();
        List<List<Vector2>> vertexs = new List<List<Vector2>>();
        foreach (PointInfo point in elementInfo.answer.points)
        {
            if (point.action == "printscreen")
            {
                board.printscreen = point;
                board.haveprintscreen = 1;
                continue;
            }
            List<Vector2> polygon = new List<Vector2>();
            foreach (PointXY xy in point.point)
            {
                polygon.Add(new Vector2(size.x * (Convert.ToSingle(xy.x, CultureInfo.InvariantCulture) - 0.5f), size.y * (Convert.ToSingle(xy.y, CultureInfo.InvariantCulture) - 0.5f)));
            }
            ids.Add(point.elementid);
            vertexs.Add(polygon);
            yield return board.InitMoveDrawResultAsync(point.elementid, point.drawresulturl, point.hueShift, point.action, point.rawedge, point.sound, point.changeidurls);
        }
        board.SetMoveResultInfo(ids, vertexs);
        foreach (QuestionInfo question in elementInfo.questions)
        {
            yield return board.InitMoveDrawElementAsync(question.elementid, question.image, (float)question.left, (float)question.top, (float)question.width, (float)question.height, true, question.headdir, question.changeidurls, question.action, question.sound);
        }
    }

    public void ChooseFindAreaElement(int id)
    {
        ChooseFind(id);
    }

    public void ChooseFindDiffElement(int id)
    {
        ChooseFind(id);
    }

    public void ChooseFindAnimal(int id)
    {
        ChooseFind(id);
    }

    /// <summary>
    /// A target found the first time plays its animation; once every target of the page is found,
    /// doRight. A "randomwrong" object has only its sound.
    /// </summary>
    private void ChooseFind(int id)
    {
        ChooseObject chosen = choose_list.Find(c => c.id == id);
        if (chosen.action == "randomwrong" || findchooseselects(id))
        {
            return;
        }
        addchooseselects(id.ToString());
        chosen.runGif();
        foreach (ChooseObject c in choose_list)
        {
            if (c.findtype == chosen.findtype && c.action != "randomwrong" && c.action != "randomtips" && !findchooseselects(c.id))
            {
                return;
            }
        }
        doRight(chosen.answerinfo);
    }

    /// <summary>Turns every card face down; from now on the cards answer.</summary>
    public void clickReadyGo()
    {
        foreach (ChooseObject card in cards)
        {
            card.Rotate();
        }
        opencards.Clear();
    }

    /// <summary>
    /// Turns a card up. With a second card open: ids a and a+100 are a pair and stay up; a wrong
    /// pair plays shortwrong and turns back after a second.
    /// </summary>
    public void ChooseFindSameTurn(int id)
    {
        if (opencards.Contains(id))
        {
            return;
        }
        ChooseObject card = TurnUp(id);
        if (firstcard == 0)
        {
            firstcard = id;
            return;
        }
        int first = firstcard;
        firstcard = 0;
        if (first + 100 == id || id + 100 == first)
        {
            addchooseselects(first.ToString());
            addchooseselects(id.ToString());
            if (getchooseselects() == cards.Count)
            {
                doRight(card.answerinfo);
            }
            return;
        }
        SoundPlayer.Play("shortwrong");
        StartCoroutine(TurnBack(new List<int> { first, id }));
    }

    /// <summary>Shows every unmatched card for a second.</summary>
    public void clickTurnTips()
    {
        ShowCards(cards.ConvertAll(c => c.id));
    }

    public void ChooseFindTurn(int id)
    {
        if (opencards.Contains(id))
        {
            return;
        }
        ChooseObject card = TurnUp(id);
        if (id == card.answerinfo.answer)
        {
            doRight(card.answerinfo);
            return;
        }
        SoundPlayer.Play("shortwrong");
        StartCoroutine(TurnBack(new List<int> { id }));
    }

    /// <summary>Shows the answer's card for a second.</summary>
    public void clickfindTurnTips()
    {
        ShowCards(new List<int> { cards[0].answerinfo.answer });
    }

    private void ShowCards(List<int> ids)
    {
        ids.RemoveAll(id => opencards.Contains(id));
        foreach (int id in ids)
        {
            TurnUp(id);
        }
        StartCoroutine(TurnBack(ids));
    }

    private ChooseObject TurnUp(int id)
    {
        ChooseObject card = cards.Find(c => c.id == id);
        card.Rotate();
        opencards.Add(id);
        return card;
    }

    private IEnumerator TurnBack(List<int> ids)
    {
        foreach (int id in ids)
        {
            cards.Find(c => c.id == id).objectRotate();
        }
        yield return new WaitForSeconds(1);
        opencards.RemoveAll(ids.Contains);
    }

    public void ChooseSubmitQuestion(int id)
    {
        submitQuestionID = id;
    }

    public int getsubmitQuestionID()
    {
        return submitQuestionID;
    }

    public void ChooseElementSealingElement(int id)
    {
        elementSealingID = id;
    }

    public int getelementSealingID()
    {
        return elementSealingID;
    }

    /// <summary>Places a copy of the stamp's image centred on the screen point, at the stamp's size.</summary>
    public void addElementSealingElement(int elementid, Vector3 pos)
    {
        QuestionInfo stamp = Array.Find(neweleInfo.questions, q => q.elementid == elementid);
        if (stamp == null)
        {
            return;
        }
        Vector2 size = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
        ChooseObject seal = AddChooseObject(stamp, neweleInfo, 2);
        seal.Init(stamp.image, "", pos.x / size.x, 1f - pos.y / size.y, (float)stamp.width, (float)stamp.height);
        seal.Show();
    }

    /// <summary>Raises every placed seal and tells whether any was placed.</summary>
    public bool addElementCover()
    {
        foreach (ChooseObject seal in seals)
        {
            seal.SetTop();
        }
        return seals.Count > 0;
    }
}
