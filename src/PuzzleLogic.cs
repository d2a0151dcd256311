/*
 * Builds a sliding puzzle from the lesson JSON and judges its moves. InitElementByStr skips
 * script-gated elements and, for an element of PuzzleType, calls InitGrid and then InitPuzzle,
 * which depends on the grid InitGrid sets. Cell turns a question's left and top into integer grid
 * coordinates, and coord2pos turns them back. OnDrop either swaps a dropped piece with the empty
 * one or sends it back. RotatePuzzleLogic reuses the grid by overriding PuzzleType and InitPuzzle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logic for the sliding puzzle: the questions lie on a grid of cells the size of the first
/// question, starting at the smallest left and top. A piece dragged into the empty neighbouring
/// cell swaps with the empty piece; doRight once every piece is at its target cell.
/// </summary>
public class PuzzleLogic : BaseLogic
{
    protected ElementInfo eleInfo;
    private float left0;
    private float top0;
    protected float cell_width;
    protected float cell_height;
    private List<PuzzleElement> pieces = new List<PuzzleElement>();

    public override void InitElementByStr(string strInput)
    {
        if (choosescripts == null)
        {
            choosescripts = new List<string>();
        }
        foreach (ElementInfo elementInfo in LitJson.JsonMapper.ToObject<ElementInfo[]>(strInput))
        {
            if (choosescripts.Contains(elementInfo.elementid.ToString()) == false && elementInfo.script == "1")
            {
                continue;
            }
            if (elementInfo.type == PuzzleType)
            {
                InitGrid(elementInfo);
                InitPuzzle();
            }
        }
    }

    protected void InitGrid(ElementInfo elementInfo)
    {
        eleInfo = elementInfo;
        cell_width = (float)elementInfo.questions[0].width;
        cell_height = (float)elementInfo.questions[0].height;
        // Starting at MaxValue lets the first question set the minimum.
        left0 = float.MaxValue;
        top0 = float.MaxValue;
        foreach (QuestionInfo question in elementInfo.questions)
        {
            left0 = Math.Min(left0, (float)question.left);
            top0 = Math.Min(top0, (float)question.top);
        }
    }

    protected PuzzleCoord Cell(QuestionInfo question)
    {
        // Rounding absorbs small float error: with left0 0.2 and cell_width 0.2, a left of 0.6
        // gives (0.6 - 0.2) / 0.2 = 2, column 2.
        return new PuzzleCoord((int)Math.Round((question.left - left0) / cell_width), (int)Math.Round((question.top - top0) / cell_height));
    }

    /// <summary>The left/top, as fractions of the canvas, of a cell's centre.</summary>
    public Vector2 coord2pos(int x, int y)
    {
        return new Vector2(left0 + x * cell_width, top0 + y * cell_height);
    }

    protected virtual string PuzzleType
    {
        get { return "huarongpuzzle"; }
    }

    protected virtual void InitPuzzle()
    {
        foreach (PuzzleElement piece in pieces)
        {
            Destroy(piece.gameObject);
        }
        pieces.Clear();
        int columns = 0;
        foreach (QuestionInfo question in eleInfo.questions)
        {
            // Columns is the highest column index plus one, so columns 0 to 2 give 3.
            columns = Math.Max(columns, Cell(question).x + 1);
        }
        foreach (QuestionInfo question in eleInfo.questions)
        {
            GameObject obj = Instantiate((GameObject)Resources.Load("PuzzleElement"));
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            PuzzleElement piece = obj.GetComponent<PuzzleElement>();
            // Targets number ids from 1 row by row: with 3 columns, id 5 goes to (4 % 3, 4 / 3) =
            // (1, 1).
            PuzzleCoord target = new PuzzleCoord((question.elementid - 1) % columns, (question.elementid - 1) / columns);
            piece.Init(this, question.image, Cell(question), target, cell_width, cell_height, question.action == "empty");
            pieces.Add(piece);
        }
    }

    public void OnDrop(PuzzleElement piece)
    {
        PuzzleElement empty = pieces.Find(p => p.IsEmpty);
        Vector2 size = GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta;
        Vector2 cell = coord2pos(empty.current_coord.x, empty.current_coord.y);
        Vector3 centre = piece.GetScreenPos();
        // The drop counts only when IsNeibourhood holds and the piece's centre is within half a
        // cell of the empty cell's centre in screen pixels, y flipped because top runs downward:
        // on 1920 by 1080 with cell_width 0.2 and the cell at 0.5, x must lie within 192 of 960.
        if (piece.IsNeibourhood(empty)
            && Math.Abs(centre.x - cell.x * size.x) < cell_width * size.x / 2
            && Math.Abs(centre.y - (1f - cell.y) * size.y) < cell_height * size.y / 2)
        {
            piece.SwitchPos(empty);
            if (pieces.TrueForAll(p => p.HasReachedPosition()))
            {
                doRight(eleInfo.answer);
            }
            return;
        }
        // Any other drop returns the piece to its cell.
        piece.GoBack();
    }
}
