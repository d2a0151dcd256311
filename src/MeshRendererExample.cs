/*
 * Swings the object about y at 50° per second, reversing between bounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeshRendererExample : MonoBehaviour {
    float dir = 1;
    void Update()
    {

        transform.Rotate(new Vector3(0, dir, 0) * 50 * Time.deltaTime);
        // Both bounds test the quaternion's y component, not an angle in degrees.
        if (transform.rotation.y > 0.8)
        {
            dir = -1;

        }
        if (transform.rotation.y < 0.3)
        {
            dir = 1;
        }
    }
}
