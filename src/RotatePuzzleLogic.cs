using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logic for the rotating puzzle: each question is a piece in its cell of the grid, turned by its
/// rotate quarters; doRight once every piece is back at its target rotation.
/// </summary>
public class RotatePuzzleLogic : PuzzleLogic
{
    private List<RotatePuzzleElement> pieces = new List<RotatePuzzleElement>();

    protected override string PuzzleType
    {
        get { return "rotatepuzzle"; }
    }

    protected override void InitPuzzle()
    {
        foreach (RotatePuzzleElement piece in pieces)
        {
            Destroy(piece.gameObject);
        }
        pieces.Clear();
        foreach (QuestionInfo question in eleInfo.questions)
        {
            GameObject obj = Instantiate((GameObject)Resources.Load("RotatePuzzleElement"));
            obj.transform.SetParent(GameObject.Find("Canvas").transform);
            RotatePuzzleElement piece = obj.GetComponent<RotatePuzzleElement>();
            piece.Init(this, question.image, Cell(question), question.rotate, 0, cell_width, cell_height, question.action);
            pieces.Add(piece);
        }
    }

    public void CheckIsFinished()
    {
        if (pieces.TrueForAll(p => p.current_rotate == p.target_rotate))
        {
            doRight(eleInfo.answer);
        }
    }
}
