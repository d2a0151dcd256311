using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Behaviour with empty Start and Update methods.
/// </summary>
public class aiiii : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
