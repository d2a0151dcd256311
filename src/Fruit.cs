/*
 * Holds a fixed segment for an object and tests whether another segment, such as a swipe, crosses
 * it, using a straddle test on 2D cross products.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fruit : MonoBehaviour {
    private Vector2 begin;
    private Vector2 end;
    private int id;

    private GameObject splitFruit;
    static float minValue = Mathf.Epsilon;


    void Start () {
        Debug.Log("start");
    }

    public void InitFruitInfo(int f_id, Vector2 s, Vector2 e)
    {
        id = f_id;
        begin = s;
        end = e;
    }
    
    public void SetBeginEnd(Vector2 s, Vector2 e)
    {
        begin = s;
        end = e;
    }

    public bool IsIntersect(Vector2 s, Vector2 e)
    {   
        bool intersect = IsIntersection(s, e, begin, end);
        if (intersect)
        {
            handleIntersect();
        }
        return intersect;
    }

    void handleIntersect()
    {
    }

    public static bool IsIntersection(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        // Each pair of signs tells whether the two endpoints of one segment lie on opposite sides
        // of the other segment's line, and both pairs must differ. Vector2 arguments arrive with z
        // = 0.
        float s = Mathf.Sign(Vector3.Cross(d - c, a - c).z);
        float t = Mathf.Sign(Vector3.Cross(d - c, b - c).z);
        if (Mathf.Approximately(s, t))
            return false;

        float v = Mathf.Sign(Vector3.Cross(b - a, c - a).z);
        float w = Mathf.Sign(Vector3.Cross(b - a, d - a).z);

        if (Mathf.Approximately(v, w))
            return false;

        return true;
    }
}
