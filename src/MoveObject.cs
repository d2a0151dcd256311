/*
 * Drags a UI Image with the pointer: BeginDrag stores the offset between the image's anchored
 * position and the pointer, and Drag reapplies that offset so the grab point stays under the
 * pointer.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveObject : MonoBehaviour
{
    public Vector3 Speed = new Vector3(10f, 0f, 0f);

    private Vector3 offVector;

    private Image image;

    private void Start()
    {
        this.image = base.transform.GetComponent<Image>();
    }

    private void Update()
    {
    }

    public void BeginDrag()
    {
        this.offVector = this.image.rectTransform.anchoredPosition3D - Input.mousePosition;
    }

    public void EndDrag()
    {
    }

    public void Drag()
    {
        this.image.rectTransform.anchoredPosition3D = this.offVector + Input.mousePosition;
    }
}
