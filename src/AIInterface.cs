using AOT;
using LitJson;
using System.Runtime.InteropServices;
using UnityEngine;

public class AIInterface : MonoBehaviour
{
    [DllImport("__Internal")]
    private static extern void doOperate(string id);


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void doInternalOperate(string operate, string data)
    {
        string dataStr = "{\"operate\":\"";
        dataStr += operate;
        dataStr += "\",\"data\":";
        dataStr += data;
        dataStr += "}";


#if UNITY_ANDROID
        AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
        jo.Call ("doOperate", dataStr);

#elif UNITY_IOS
        doOperate(dataStr);
#endif
    }

    public void InitElementByStr(string strInput)
    {
        var srcObject = JsonMapper.ToObject<ElementInfo[]>(strInput);
        GameLogic currenGameLogic = new GameLogic();
        for(int i = 0; i < srcObject.Length; ++i)
        {

        }
    }
}
