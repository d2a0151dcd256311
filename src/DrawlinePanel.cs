/*
 * Records a pointer-drawn stroke both as world-space LineRenderer vertices and as raw screen
 * coordinates, and offers static helpers to resample and compare such point lists. StartDraw opens
 * a session and creates the first line. OnPointerDown and OnDrag then call Draw, which extends the
 * newest line by one vertex per call. OnPointerUp either opens another line when Multi_draw is
 * set, or ends the session and notifies the DrawlineLogic on the GameLogic object. SetDraw replays
 * a saved list as a single line, and ClearDraw destroys all lines.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;


public class DrawlinePanel : MonoBehaviour {
    /// <summary>
    /// One child GameObject per line; Draw always extends the last entry, so the order matters.
    /// </summary>
    List<GameObject> child_lines = new List<GameObject>();
    /// <summary>
    /// Screen coordinates of the current line only, since StartDraw, StartNewLine and SetDraw each
    /// replace the list.
    /// </summary>
    List<Vector3> screen_positions;

    /// <summary>
    /// Next vertex slot to fill; kept in step with LengthOfLineRenderer so each Draw call writes
    /// exactly one new vertex.
    /// </summary>
    int index;
    int LengthOfLineRenderer;
    private Color lineColor;
    public bool Multi_draw;
    bool drawing;
    const float threshold = 100f;

    public List<Vector3> ScreenPositions
    {
        get
        {
            return screen_positions;
        }
    }
    // Use this for initialization
    void Start () {
    }
    /// <summary>
    /// Returns true when every point of points_2 has some point of points_1 closer than threshold,
    /// measured on x and y only. The check is one-way, so swapping the arguments can change the
    /// result. For example, (0,0) against (60,80) is exactly 100 apart and does not match. With an
    /// empty points_1 the inner loop never runs, so the result is true.
    /// </summary>
    public static bool IsSame(List<Vector3> points_1, List<Vector3> points_2)
    {
        Debug.Log("IsSame");
        for (int i = 0; i < points_2.Count; i++)
        {
            Vector3 point_2 = points_2[i];
            for (int j = 0; j < points_1.Count; j++)
            {
                Vector3 point_1 = points_1[j];
                float delta_x = 0;
                if (point_1.x > point_2.x)
                {
                    delta_x = point_1.x - point_2.x;
                }
                else
                {
                    delta_x = point_2.x - point_1.x;
                }
                float delta_y = 0;
                if (point_1.y > point_2.y)
                {
                    delta_y = point_1.y - point_2.y;
                }
                else
                {
                    delta_y = point_2.y - point_1.y;
                }
                double dist = Math.Sqrt(Math.Pow(delta_x, 2) + Math.Pow(delta_y, 2));
                if (dist < threshold)
                {
                    break;
                }
                else if (j == points_1.Count - 1)
                {
                    Debug.Log("找不到");
                    return false;
                }
            }
        }
        return true;
    }

    
    /// <summary>
    /// Resamples a polyline into points evenly spaced along its total length: the first point, up
    /// to 29 interior points at length*k/30, and the last point, so at most 31 in all. For
    /// (0,0)-(30,0) the interior points are (1,0) through (29,0). An empty list returns empty, and
    /// a single point is returned twice.
    /// </summary>
    public static List<Vector3> NormPoints(List<Vector3> points)
    {
        Debug.Log("NormPoints1");
        float length = 0;
        for (int i = 0; i < points.Count - 1; i++)
        {
            length += (points[i] - points[i + 1]).magnitude;
        }
        float interval = 0;
        int index = 0;
        float s = 0;
        List<Vector3> norm_points = new List<Vector3>();
        if (points.Count == 0)
        {
            return norm_points;
        }
        norm_points.Add(points[0]);
        for (int i = 0; i < 29; i++)
        {
            interval += length / 30;
            // Advances index to the segment that contains distance interval, with s holding the
            // length travelled up to that segment's start.
            while (true)
            {
                if (index + 1 >= points.Count)
                {
                    break;
                }
                if (interval < s + (points[index + 1] - points[index]).magnitude)
                {
                    break;
                }
                s += (points[index + 1] - points[index]).magnitude;
                index += 1;
            }
            // Running past the last segment, for instance through rounding of the accumulated
            // interval, stops early and yields fewer points.
            if (index + 1 >= points.Count)
            {
                break;
            }
            norm_points.Add(Vector3.Lerp(points[index], points[index + 1], (interval - s) / (points[index + 1] - points[index]).magnitude));
        }
        norm_points.Add(points[points.Count - 1]);
        Debug.Log("NormPoints2");
        return norm_points;
    }
    public void setMultiDraw(bool multi)
    {
        Multi_draw = multi;
    }
    /// <summary>
    /// Init 
    /// </summary>
    public void StartDraw(string color_str)
    {
        // Ignored while a session is open; the parsed colour is kept in lineColor so later lines
        // in the same session reuse it.
        if (drawing == true) return;
        Debug.Log("StartDraw1");
        drawing = true;
        Input.multiTouchEnabled = false;
        GameObject new_line = new GameObject();
        child_lines.Add(new_line);
        new_line.transform.parent = transform;
        LineRenderer lr = new_line.AddComponent<LineRenderer>();
        lr.material = new Material(Shader.Find("Sprites/Default"));
        Color color;
        ColorUtility.TryParseHtmlString(color_str, out color);
        lineColor = color;
        lr.SetColors(lineColor, lineColor);
        lr.SetWidth(0.1f, 0.1f);
        screen_positions = new List<Vector3>();
        LengthOfLineRenderer = 0;
        index = 0;
        Debug.Log("StartDraw2");
    }

    void StartNewLine()
    {
        // Only continues an open session: it adds a fresh line and resets the counters so the next
        // Draw starts at vertex 0.
        if (drawing != true) return;
        Debug.Log("StartNewLine");
        drawing = true;
        Input.multiTouchEnabled = false;
        GameObject new_line = new GameObject();
        child_lines.Add(new_line);
        new_line.transform.parent = transform;
        LineRenderer lr = new_line.AddComponent<LineRenderer>();
        lr.material = new Material(Shader.Find("Sprites/Default"));
        lr.SetColors(lineColor, lineColor);
        lr.SetWidth(0.1f, 0.1f);
        screen_positions = new List<Vector3>();
        LengthOfLineRenderer = 0;
        index = 0;
    }
    /// <summary>
    /// SetDraw
    /// </summary>
    /// 
    public void SetDraw(List<Vector3> s_positions, string color_str)
    {
        Debug.Log("SetDraw1");
        // ClearDraw also resets index to 0 and drawing to false, so the loop below fills from
        // vertex 0 and pointer events will not extend this replayed line.
        ClearDraw();

        GameObject new_line = new GameObject();
        child_lines.Add(new_line);
        new_line.transform.parent = transform;
        LineRenderer lr = new_line.AddComponent<LineRenderer>(); //初始化

        Debug.Log(lr);
        lr.material = new Material(Shader.Find("Sprites/Default"));

        Color color;
        ColorUtility.TryParseHtmlString(color_str, out color);
        lr.SetColors(color, color);
        lr.SetWidth(0.1f, 0.1f);

        LengthOfLineRenderer = s_positions.Count;
        lr.SetVertexCount(LengthOfLineRenderer);
        while (index < LengthOfLineRenderer)
        {
            if (index >= s_positions.Count)
                break;
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(s_positions[index].x, s_positions[index].y, 1));
            lr.SetPosition(index, mousePos);
            index++;
        }
        // Stores the caller's list itself, not a copy.
        screen_positions = s_positions;
        Debug.Log("SetDraw2");
    }

    void StopDraw()
    {
        if (drawing == true && child_lines.Count > 0)
        {
            drawing = false;
            GameObject.Find("GameLogic").GetComponent<DrawlineLogic>().OnDrawFinish();
        }
    }

    /// <summary>
    /// Destroys every line with its material and empties child_lines.
    /// </summary>
    public void ClearDraw()
    {
        for (int i = 0; i < child_lines.Count; i++)
        {
            // Each line owns a material created for it in StartDraw, StartNewLine or SetDraw, so
            // that material is destroyed along with the object.
            Destroy(child_lines[i].GetComponent<LineRenderer>().material);
            DestroyImmediate(child_lines[i]);
        }
        child_lines.Clear();
        drawing = false;
        index = 0;
        LengthOfLineRenderer = 0;
    }

    void Update()
    {

    }

    //Draw when mouse stay down 
    public void OnPointerDown()
    {
        if (this.drawing == true && child_lines.Count > 0)
            Draw();
    }
    public void OnDrag()
    {
        if (this.drawing == true && child_lines.Count > 0)
            Draw();
    }
    public void OnPointerUp()
    {
        Debug.Log("OnPointerUp");
        if (Multi_draw)
        {
            StartNewLine();

        }
        else
        {
            StopDraw();
        }
    }

    //画的时候把屏幕坐标保存起来，后端需要的是屏幕坐标，所以屏幕坐标会传送到后台
    void Draw()
    {
        Debug.Log("Draw1");
        if (drawing != true) return;
        Vector3 mousePos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1));
        screen_positions.Add(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

        Debug.Log(LengthOfLineRenderer);
        LengthOfLineRenderer++;
        int cur_index = child_lines.Count - 1;
        LineRenderer lr = child_lines[cur_index].GetComponent<LineRenderer>();
        lr.SetVertexCount(LengthOfLineRenderer);
        // Runs once per call: after three Draw calls, the vertex count and index are both 3.
        while (index < LengthOfLineRenderer)
        {
            lr.SetPosition(index, mousePos);
            index++;
        }
        Debug.Log("Draw2");
    }
}
