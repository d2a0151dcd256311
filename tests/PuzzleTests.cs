/*
 * Builds sliding and rotating puzzles from questions placed on a grid. It checks that moves and
 * taps take effect only where the rules allow, and that a solved grid sends a single doRight.
 * Piece lays a question into a cell of 0.2, and Pieces lists a component type found among the
 * canvas children.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The sliding and the rotating puzzle.</summary>
public class PuzzleTests : HostTest
{
    /// <summary>A question in cell (x, y) of a grid of 0.2 × 0.2 cells starting at left and top 0.3.</summary>
    static string Piece(int id, int x, int y, string more = "")
    {
        // Cell (2,2) therefore sits at left and top 0.7.
        return "{'elementid':" + id + ",'image':'#808080','left':" + (0.3 + 0.2 * x) + ",'top':" + (0.3 + 0.2 * y) + ",'width':0.2,'height':0.2" + more + "}";
    }

    static List<T> Pieces<T>()
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        return Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i).GetComponent<T>()).Where(p => p != null).ToList();
    }

    [Fact]
    public void SlidingPiecesBackIntoTheEmptyCellSolvesThePuzzle()
    {
        // Solved, then the empty cell moved left and up: 5 sits in (1,2), 8 in (2,2), the empty piece in (1,1).
        string[] pieces = { Piece(1, 0, 0), Piece(2, 1, 0), Piece(3, 2, 0), Piece(4, 0, 1), Piece(9, 1, 1, ",'action':'empty'"), Piece(6, 2, 1), Piece(7, 0, 2), Piece(5, 1, 2), Piece(8, 2, 2) };
        Page("[{'type':'huarongpuzzle','questions':[" + string.Join(",", pieces) + "]}]");

        // Piece 8 in (2,2) is diagonal to the empty cell, so it returns to its cell centre: 0.2 ×
        // 1920 = 384 right of the middle and 0.2 × 1080 = 216 below it.
        Drag(0.7, 0.7, 0.3, 0.3);
        Vector2 back = Pieces<PuzzleElement>()[8].GetComponent<RectTransform>().anchoredPosition;
        Assert.Equal(384, back.x, 0.01);
        Assert.Equal(-216, back.y, 0.01);
        // Cell (1,2) holds piece 5, so this move is refused; moving 5 up and then 8 left restores
        // the solved order.
        Drag(0.7, 0.7, 0.5, 0.7);
        Assert.Empty(Sent("doRight"));
        Drag(0.5, 0.7, 0.5, 0.5);
        Drag(0.7, 0.7, 0.5, 0.7);

        Assert.Single(Sent("doRight"));
        Assert.All(Pieces<PuzzleElement>(), p => Assert.True(p.HasReachedPosition()));
    }

    [Fact]
    public void TapsTurnPiecesAQuarterUntilAllAreUpright()
    {
        Page("[{'type':'rotatepuzzle','questions':[" + Piece(1, 0, 0, ",'rotate':3") + "," + Piece(2, 1, 0, ",'rotate':2") + "," + Piece(3, 2, 0, ",'action':'empty'") + "]}]");
        List<RotatePuzzleElement> pieces = Pieces<RotatePuzzleElement>();

        // Piece 1 starts three quarters turned, so one tap makes it upright; adding 1° keeps an
        // angle just under 360 inside the range.
        Tap(0.3, 0.3);
        Assert.InRange(pieces[0].transform.localEulerAngles.z, 83f, 85f);
        Run("wait 0.6");
        Assert.InRange((pieces[0].transform.localEulerAngles.z + 1f) % 360f, 0f, 2f);
        // Tapping the empty piece leaves it at rotation 0, and piece 2 needs two taps.
        Tap(0.7, 0.3);
        Run("wait 0.6");
        Assert.Equal(0, pieces[2].current_rotate);
        Tap(0.5, 0.3);
        Run("wait 0.6");
        Assert.Empty(Sent("doRight"));
        Tap(0.5, 0.3);
        Run("wait 0.6");

        Assert.Single(Sent("doRight"));
    }
}
