/*
 * A puzzle tile that turns a quarter step on each click and animates the turn over 15 Update
 * frames, then asks RotatePuzzleLogic to check whether the puzzle is solved.
 */
using UnityEngine;

public class RotatePuzzleElement : MonoBehaviour {
    RotatePuzzleLogic game_logic;
    public int init_rotate;
    int last_rotate;
    public int current_rotate;
    public int target_rotate;
    bool rotating = false;
    string init_action;
    int rotate_count = 0;
    // Use this for initialization
    void Start () {
    }

    public void Init(RotatePuzzleLogic logic, string image, PuzzleCoord coord, int initrotate, int targetrotate, float width, float height, string action)
    {
        init_action = action;
        game_logic = logic;
        init_rotate = initrotate;
        current_rotate = initrotate;
        target_rotate = targetrotate;

        var pos = game_logic.coord2pos(coord.x,coord.y);
        GetComponent<WebPic>().LoadImage(image, pos.x, pos.y, width, height, true, true);
        GetComponent<WebPic>().transform.Rotate(0, 0, -90 * initrotate, Space.Self);
    }
    // Update is called once per frame
    void Update () {
        if (rotating)
        {
            rotate_count += 1;
            // The animation uses -90 per step, as Init does.
            Quaternion beginAngle = Quaternion.AngleAxis(-90 * last_rotate, Vector3.forward);
            Quaternion endAngle = Quaternion.AngleAxis(-90 * current_rotate, Vector3.forward);
            // The fraction rotate_count/15 reaches 1 on the 15th frame, so the turn ends exactly
            // at current_rotate. Slerp takes the short way, so going from 3 to 0 turns one
            // quarter, not three.
            transform.localRotation = Quaternion.Slerp(beginAngle, endAngle, 1f * rotate_count / 15);
            
            if (rotate_count >= 15)
            {
                rotate_count = 0;
                rotating = false;
                game_logic.CheckIsFinished();
            }
        }
	}
    public void PointUp()
    {
        if (rotating) return;
        // Clicks during an animation are ignored, as are tiles whose action contains "empty".
        if (init_action != null && init_action.Contains("empty")) return;

        last_rotate = current_rotate;
        current_rotate += 1;
        // Wraps to 0..3, so 3 becomes 0.
        current_rotate %= 4;
        rotating = true;
    }

}
