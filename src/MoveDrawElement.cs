/*
 * Lets the player drag a UI element and reports the drag to the DrawBoard component on its parent.
 * BeginDrag records an offset between the element and the pointer, and Drag and EndDrag reapply
 * it. Drag asks the board through MoveDrawElementDrag and EndDrag through ReceiveDrop; the first
 * one that returns true marks the element triggered and deactivates it. An element whose action is
 * "follow" never reports to the board. Instead, at Start it takes the board's reserved result
 * elements as its children, so they move, turn and scale with it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoveDrawElement : MonoBehaviour
{
    private Vector3 offVector;

    public int id;

    public Color color;

    public bool triggered;

    public bool moved_in;

    public bool can_moved = true;

    private int count;

    public bool direction;

    public int headdir;

    public change_id_url[] changeidurls;

    public string action;

    public string sound;

    private float blowoffset;

    private float turnoffset;

    private Vector3 last = new Vector2(600f, 0f);

    private Vector3 beginoffset;

    private void Start()
    {
        // A headdir of 1 leaves the right axis pointing right, and -1 points it to the left, which
        // mirrors the element.
        base.transform.right = Vector3.right * this.headdir;
        if (this.action == "follow")
        {
            this.direction = false;
            this.MoveAllFollowWithMe();
            // A follow element starts at 0.7, the same base that blowup and blowdown scale from.
            base.transform.localScale = Vector3.one * 0.7f;
        }
    }

    private void Update()
    {
    }

    public void BeginDrag()
    {
        if (!this.can_moved)
        {
            return;
        }
        // Anchored position minus pointer position, so later moves keep the grab point under the
        // pointer instead of snapping the element's anchor to it.
        this.offVector = base.transform.GetComponent<RectTransform>().anchoredPosition3D - Input.mousePosition;
    }

    public void EndDrag()
    {
        if (!this.can_moved)
        {
            return;
        }
        base.transform.GetComponent<RectTransform>().anchoredPosition3D = this.offVector + Input.mousePosition;
        if (this.action == "follow")
        {
            return;
        }
        base.transform.localScale = Vector3.one;
        // The && stops at triggered, so ReceiveDrop is not called again once an earlier drag or
        // drop has been accepted. The parent must carry a DrawBoard component.
        if (!this.triggered && base.transform.parent.GetComponent<DrawBoard>().ReceiveDrop(this))
        {
            this.triggered = true;
            base.gameObject.SetActive(false);
        }
    }

    public void Drag()
    {
        if (!this.can_moved)
        {
            return;
        }
        base.transform.GetComponent<RectTransform>().anchoredPosition3D = this.offVector + Input.mousePosition;
        if (this.action == "follow")
        {
            return;
        }
        // Asks the board during every drag event, so the element can be accepted mid-drag, before
        // it is released.
        if (!this.triggered && base.transform.parent.GetComponent<DrawBoard>().MoveDrawElementDrag(this))
        {
            this.triggered = true;
            base.gameObject.SetActive(false);
        }
    }

    public void PointDown()
    {
        if (this.action == "follow")
        {
            return;
        }
        if (this.sound != null)
        {
            SoundPlayer.Play(this.sound);
        }
        if (this.action != "none")
        {
            base.transform.localScale = Vector3.one * 1.1f;
        }
        // Unlike a drag, an accepted press only sets triggered and leaves the element active.
        if (!this.triggered && base.transform.parent.GetComponent<DrawBoard>().MoveDrawElementPointDown(this))
        {
            this.triggered = true;
        }
    }

    public void PointUp()
    {
        if (this.action == "follow")
        {
            return;
        }
        if (this.action == "none")
        {
            return;
        }
        base.transform.localScale = Vector3.one;
    }

    public void turnright()
    {
        // turnoffset records the net number of one-degree steps.
        this.turnoffset++;
        base.transform.Rotate(0f, 0f, 1f, Space.Self);
    }

    public void turnleft()
    {
        this.turnoffset--;
        base.transform.Rotate(0f, 0f, -1f, Space.Self);
    }

    public void blowup()
    {
        // blowoffset is clamped to -0.4..2, so the scale stays between 0.3 and 2.7. Example: ten
        // calls starting from 0 give an offset of 0.1 and a scale of about 0.8.
        this.blowoffset = this.blowoffset + 0.01f;
        if (this.blowoffset > 2f)
        {
            this.blowoffset = 2f;
        }
        base.transform.localScale = Vector3.one * (0.7f + this.blowoffset);
    }

    public void blowdown()
    {
        this.blowoffset = this.blowoffset - 0.01f;
        if (this.blowoffset < -0.4f)
        {
            this.blowoffset = -0.4f;
        }
        base.transform.localScale = Vector3.one * (0.7f + this.blowoffset);
    }

    public void MoveAllFollowWithMe()
    {
        // Looks the board up by its instance name, so a DrawBoard clone with that name must exist
        // when a follow element starts.
        List<MoveResultElement> reserved_moveresult_list = GameObject.Find("DrawBoard(Clone)").GetComponent<DrawBoard>().reserved_moveresult_list;
        for (int i = 0; i < reserved_moveresult_list.Count; i++)
        {
            GameObject resultObject = reserved_moveresult_list[i].gameObject;
            // Each result becomes a child placed 200 units left of this element, so dragging or
            // turning this element carries the results along.
            resultObject.transform.parent = base.transform;
            resultObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-200f, 0f, 0f);
        }
    }
}
