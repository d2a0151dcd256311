/*
 * One tile of a grid sliding puzzle. It tracks its current and target cell, follows the pointer
 * while dragged, reports each move to PuzzleLogic.OnDrop, and snaps to its cell position through
 * WebPic. Tiles marked IsEmpty ignore drag input.
 */
using UnityEngine;

public struct PuzzleCoord {
    public int x;
    public int y;

    public PuzzleCoord(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}

public class PuzzleElement : MonoBehaviour {
    PuzzleLogic game_logic;
    PuzzleCoord init_coord;
    public PuzzleCoord target_coord;
    public PuzzleCoord current_coord;
    public bool IsEmpty;
    Vector3 offVector;
    Vector2 screen_size;
	// Use this for initialization
	void Start () {
        var canvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        screen_size = canvasRect.sizeDelta;
    }

    public void Init(PuzzleLogic logic, string image, PuzzleCoord init, PuzzleCoord target, float width, float height ,bool empty)
    {
        game_logic = logic;
        init_coord = init;
        current_coord = init;
        target_coord = target;
        IsEmpty = empty;

        var pos = game_logic.coord2pos(init.x,init.y);
        GetComponent<WebPic>().LoadImage(image, pos.x, pos.y, width, height, true, true);
    }
    // Update is called once per frame
    void Update () {
	}
    public bool HasReachedPosition()
    {
        return target_coord.x == current_coord.x && target_coord.y == current_coord.y;
    }
    public void BeginDrag()
    {
        if (IsEmpty)return;
        // The offset between tile and pointer keeps the grab point under the finger, and
        // SetAsLastSibling draws the tile above its siblings.
        offVector = transform.GetComponent<RectTransform>().anchoredPosition3D - Input.mousePosition;
        transform.SetAsLastSibling();
    }
    public void EndDrag()
    {
        if (IsEmpty) return;
        transform.GetComponent<RectTransform>().anchoredPosition3D = offVector + Input.mousePosition;
        game_logic.OnDrop(this);
    }
   
    public void Drag()
    {
        if (IsEmpty) return;
        transform.GetComponent<RectTransform>().anchoredPosition3D = offVector + Input.mousePosition;
        game_logic.OnDrop(this);
    }


    public void GoBack()
    {
        var pos = game_logic.coord2pos(current_coord.x, current_coord.y);
        GetComponent<WebPic>().SetPos(pos.x, pos.y);
    }
    public bool IsNeibourhood(PuzzleElement other)
    {
        // Manhattan distance of exactly 1: (2,3) and (2,4) are neighbours, while (2,3) and (3,4)
        // are not.
        return (System.Math.Abs(other.current_coord.x - current_coord.x)
            + System.Math.Abs(other.current_coord.y - current_coord.y) == 1);
    }

    //ofset the position to center
    public Vector3 GetScreenPos()
    {
      // Shifts the anchored position by half the canvas size; on a 1080x1920 canvas, (0,0) becomes
      // (540,960). screen_size stays zero until Start runs.
      return  GetComponent<RectTransform>().anchoredPosition + screen_size / 2;
    }
    public void SwitchPos(PuzzleElement other)
    {
        // Swaps the two cells, then both tiles snap to their new positions.
        var tmp = other.current_coord;
        other.current_coord = current_coord;
        current_coord = tmp;
        other.GoBack();
        GoBack();
    }

}
