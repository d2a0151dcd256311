using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Swipe-to-cut round controller. Each round spawns one Fruit per point whose elementid equals
/// elementID; a swipe through one plays its follow-up images, then the next round starts.
/// </summary>
public class SplitLogic : BaseLogic
{
    private List<Fruit> fruits = new List<Fruit>();

    /// <summary>
    /// Current round id. InitElementByStr resets it to 1 and DragIntersect raises it by one after
    /// each cut.
    /// </summary>
    private int elementID = 1;

    private float screen_width;

    private float screen_height;

    private ElementInfo eleInfo;

    private int drawresult;

    /// <summary>
    /// Pointer position at the previous drag event. Drag tests the segment from here to the current
    /// pointer against each fruit.
    /// </summary>
    private Vector2 lastPos;

    [DllImport("__Internal")]
    private static extern void doOperate(string id);

    private void Start()
    {
        Debug.Log("Game Start");
        GameObject canvas = GameObject.Find("Canvas");
        // Canvas size in canvas units. The normalized 0..1 coordinates in the point data are
        // multiplied by these values.
        this.screen_width = canvas.GetComponent<RectTransform>().sizeDelta.x;
        this.screen_height = canvas.GetComponent<RectTransform>().sizeDelta.y;
    }

    private System.Collections.IEnumerator LoadSamplePageLater()
    {
        yield return new WaitForSeconds(30f);
        string strInput = "[{\"script\":\"0\",\"answer\":{\"answer\":6,\"rightblock\":0,\"wrongsound\":\"https://static.courseware.example/ai_courseware/lesson1/wrong.mp3\",\"wrongduration\":2000,\"selectpoint\":[],\"points\":[{\"action\":\"cutfruit\",\"elementid\":1,\"point\":[{\"x\":\"0.5\",\"y\":\"0.5\"},{\"x\":\"0.5\",\"y\":\"0.8\"}],\"clickeffect\":\"\",\"hueShift\":\"\",\"rawedge\":\"0\",\"sound\":\"right\",\"drawresulturl\":\"http://203.0.113.37/ai_courseware/lesson48/1/1/2/2/3.png\"},{\"action\":\"cutfruit\",\"elementid\":10,\"point\":[{\"x\":\"0.28\",\"y\":\"0.55\"},{\"x\":\"0.35\",\"y\":\"0.35\"}],\"clickeffect\":\"\",\"hueShift\":\"\",\"rawedge\":\"0\",\"sound\":\"right\",\"drawresulturl\":\"http://203.0.113.37/ai_courseware/lesson48/1/1/2/2/4.png\"},{\"action\":\"cutfruit\",\"elementid\":100,\"point\":[{\"x\":\"0.35\",\"y\":\"0.35\"},{\"x\":\"0.42\",\"y\":\"0.55\"}],\"clickeffect\":\"\",\"hueShift\":\"\",\"rawedge\":\"0\",\"sound\":\"right\",\"drawresulturl\":\"http://203.0.113.37/ai_courseware/lesson48/1/1/2/2/5.png\"}],\"rightsound\":\"https://static.courseware.example/ai_courseware/lesson1/right.mp3\",\"righturl\":\"https://static.courseware.example/ai_courseware/lesson3/youareright.gif\",\"rightduration\":4500,\"name\":\"\",\"wrongurl\":\"\"},\"elementid\":0,\"drawingboardtop\":\"\",\"type\":\"cutfruit\",\"questions\":[],\"drawingboard\":\"http://203.0.113.37/ai_courseware/lesson48/1/1/2/2/3.png\"}]";
        this.InitElementByStr(strInput);
        yield break;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Sends {"operate":operate,"data":data} to the host activity. data is inserted as raw JSON, so
    /// it must already be a valid JSON value, and operate must hold no quotes.
    /// </summary>
    public void doInternalOperate(string operate, string data)
    {
        string str = "{\"operate\":\"";
        str += operate;
        str += "\",\"data\":";
        str += data;
        str += "}";
        // Calls doOperate(String) on the current Android activity, or the native doOperate on iOS.
#if UNITY_ANDROID
        AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        androidJavaObject.Call("doOperate", str);
#elif UNITY_IOS
        doOperate(str);
#endif
    }

    /// <summary>
    /// Parses a JSON array of ElementInfo and starts only the first matching "cutfruit" element;
    /// the break skips any later ones. All of its step images are preloaded first.
    /// </summary>
    public override void InitElementByStr(string strInput)
    {
        Debug.Log("InitCutFruitInitElementByStr");
        if (BaseLogic.choosescripts == null)
        {
            BaseLogic.choosescripts = new List<string>();
        }
        if (this.fruits != null)
        {
            this.fruits.Clear();
        }
        this.elementID = 1;
        ElementInfo[] elements = JsonMapper.ToObject<ElementInfo[]>(strInput);
        foreach (ElementInfo elem in elements)
        {
            // An element qualifies when its script is anything other than "1", or when its
            // elementid is listed in choosescripts.
            if (BaseLogic.choosescripts.Contains(elem.elementid.ToString()) || !(elem.script == "1") )
            {
                if (elem.type == "cutfruit")
                {
                    List<string> urls = new List<string>();
                    for (int j = 0; j < elem.answer.points.Length; j++)
                    {
                        PointInfo pointInfo = elem.answer.points[j];
                        urls.Add(pointInfo.drawresulturl);
                    }
                    this.PreLoadBackGroundImgs(urls);
                    this.eleInfo = elem;
                    Debug.Log("InitCutFruit");
                    InitCutFruit();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Spawns the fruits for the current elementID. If no point matches, every round is done and
    /// doRight is sent to the host instead.
    /// </summary>
    public void InitCutFruit()
    {
        if (this.fruits != null)
        {
            this.fruits.Clear();
        }
        bool found = false;
        for (int i = 0; i < this.eleInfo.answer.points.Length; i++)
        {
            PointInfo pointInfo = this.eleInfo.answer.points[i];
            // Only points with exactly two endpoints become a fruit. Other points with this id are
            // skipped and do not count as a match.
            if (this.elementID == pointInfo.elementid && pointInfo.point.Length == 2)
            {
                found = true;
                Debug.Log("moveresult.point");
                GameObject canvas = GameObject.Find("Canvas");
                GameObject fruitObject = UnityEngine.Object.Instantiate<GameObject>((GameObject)Resources.Load("Fruit"));
                fruitObject.transform.parent = canvas.transform;
                Fruit fruit = fruitObject.GetComponent<Fruit>();
                this.SetBackground(pointInfo.drawresulturl);
                WebPic webPic = fruitObject.GetComponent<WebPic>();
                webPic.LoadImage("https://static.courseware.example/ai_courseware/lesson1/clearback.png", 0.5f, 0.5f, 0.2f, 0.2f, true, true);
                // Example: point (0.5, 0.8) on a 1920x1080 canvas becomes (960, 864).
                fruit.InitFruitInfo(1, new Vector2(Convert.ToSingle(pointInfo.point[0].x, CultureInfo.InvariantCulture) * this.screen_width, Convert.ToSingle(pointInfo.point[0].y, CultureInfo.InvariantCulture) * this.screen_height), new Vector2(Convert.ToSingle(pointInfo.point[1].x, CultureInfo.InvariantCulture) * this.screen_width, Convert.ToSingle(pointInfo.point[1].y, CultureInfo.InvariantCulture) * this.screen_height));
                this.fruits.Add(fruit);
            }
        }
        if (!found)
        {
            // The url and sound values are inserted unescaped, so they must hold no quotes or
            // backslashes. block and base64 are sent as empty strings.
            string str = "{\"transitions\":\"";
            str += this.eleInfo.answer.righturl;
            str += "\",\"transitionsduration\":\"";
            str += this.eleInfo.answer.rightduration.ToString();
            str += "\", \"sound\":\"";
            str += this.eleInfo.answer.rightsound;
            str += "\", \"block\":\"";
            str = (str ?? "");
            str += "\", \"base64\":\"";
            str = (str ?? "");
            str += "\"}";
            Debug.Log("doRight" + str);
            this.doInternalOperate("doRight", str);
        }
    }

    public override void InitResources(string path)
    {
        Debug.Log("InitResourcesInitResourcesInitResourcesInitResources" + path);
        BaseLogic.LocalResource = path;
    }

    /// <summary>
    /// After a cut, shows in array order the images of points whose elementid is elementID times
    /// 10, 100 or 1000. Example: round 1 uses ids 10, 100 and 1000; round 2 uses 20, 200 and 2000.
    /// </summary>
    private System.Collections.IEnumerator DragIntersect()
    {
        yield return new WaitForSeconds(0.1f);
        int i = 0;
        while (i < this.eleInfo.answer.points.Length)
        {
            PointInfo moveresult = this.eleInfo.answer.points[i];
            if (this.elementID * 10 == moveresult.elementid)
            {
                // Each matching point adds its own wait, so the total delay grows with the number
                // of matches.
                yield return new WaitForSeconds(0.5f);
                this.SetBackground(moveresult.drawresulturl);
            }
            if (this.elementID * 100 == moveresult.elementid)
            {
                yield return new WaitForSeconds(1f);
                this.SetBackground(moveresult.drawresulturl);
            }
            if (this.elementID * 1000 == moveresult.elementid)
            {
                yield return new WaitForSeconds(1f);
                this.SetBackground(moveresult.drawresulturl);
            }
            i++;
        }
        yield return new WaitForSeconds(1.5f);
        // Incremented before InitCutFruit so that it builds the next round, or reports doRight
        // when nothing is left.
        this.elementID++;
        this.InitCutFruit();
        yield break;
    }

    public override void InitGame(string game_detail)
    {
        this.CreateOneFruit();
    }

    public void CreateOneFruit()
    {
    }

    public override void ContinueGame(string game_detail)
    {
    }

    public void BeginDrag()
    {
        // Seeds lastPos so the first Drag tests a segment that starts at the press point.
        this.lastPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    }

    public void EndDrag()
    {
    }

    public void Drag()
    {
        Debug.Log("drag");
        Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        for (int i = 0; i < this.fruits.Count; i++)
        {
            if (this.fruits[i].IsIntersect(this.lastPos, pos))
            {
                Debug.Log("fruit has been slided");
                SoundPlayer.Play("shortright");
                // The round's fruits are cut once; the next round brings its own.
                this.fruits.Clear();
                base.StartCoroutine(this.DragIntersect());
                // Only the first intersecting fruit reacts per drag event.
                break;
            }
        }
        // Updated on every event, so each test covers only the movement since the previous event.
        this.lastPos = pos;
    }
}
