using UnityEngine;
using UnityEngine.UI;

public class ADebug : MonoBehaviour {


    public WebPic pic;
    // Use this for initialization
    void Start() {




        // Runs once when the component starts; nothing repeats the request.
        pic.LoadImage(@"https://courseware.example/ai_courseware/lesson9/part5/select2-6.png", 0.6f, 0.5f, 0.25f, 0.15f, true, true);
    }

    // Update is called once per frame
    void Update() {

    }



}
