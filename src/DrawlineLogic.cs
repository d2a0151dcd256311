using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Logic for the line-tracing and find-same scenes: checks traced strokes against target paths step
/// by step and reports completion to the host Android app.
/// </summary>
public class DrawlineLogic : BaseLogic {
    private DrawlinePanel panel;
	private int elementID = 1;
    public int printscreen;

    public List<GameObject> choose_result_list = new List<GameObject>();
    public List<GameObject> choose_process_list = new List<GameObject>();
    public List<QuestionInfo> elementquestions = new List<QuestionInfo>();

    /// <summary>
    /// Records a matched element id once; duplicates are ignored so the count equals the number of
    /// distinct matches.
    /// </summary>
    public void addchooseselects(string elementid)
	{
		if(choosesselect == null){
			choosesselect = new List<string>();
		}
		if (!choosesselect.Contains(elementid)){
			choosesselect.Add(elementid);
		}
	}
	public int getchooseselects(){
		if (choosesselect == null)
		{
			return 0;
		}
		
		return choosesselect.Count;
	}
	public bool findchooseselects(int id)
	{
        if (choosesselect == null)
        {
            return false;
        }
        if (choosesselect.Contains(id.ToString())){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Static so the set of matched ids is shared by all instances and kept across scene loads
	/// until cleared.
	/// </summary>
	public static List<string> choosesselect;

    List<Vector3> target_points;
    List<Vector3> target_points2;
    List<Vector3> target_points_temp;


    public ElementInfo eleInfo;

    /// <summary>
    /// Canvas size is read once here; InitDrawingLine scales the normalized answer points by it, so
    /// that method must run after Start.
    /// </summary>
    void Start() {

        printscreen = 0;
        GameObject canvas = GameObject.Find("Canvas");
        screen_width = canvas.GetComponent<RectTransform>().sizeDelta.x;
        screen_height = canvas.GetComponent<RectTransform>().sizeDelta.y;
    }

    IEnumerator WaitOneMinute()
    {
        yield return new WaitForSeconds(60f);
    }

    const float threshold = 0.1f;
    float screen_width, screen_height;


    [DllImport("__Internal")]
    private static extern void doOperate(string id);

    /// <summary>
    /// Wraps data as {"operate":...,"data":...}; data is inserted raw, so it must already be valid
    /// JSON, and operate is not escaped.
    /// </summary>
    public void doInternalOperate(string operate, string data)
    {
        String str = @"{""operate"":""";
        str += operate;
        str += @""",""data"":";
        str += data;
        str += @"}";
        // Calls doOperate on the current Android activity through UnityPlayer, or the native
        // doOperate on iOS.
#if UNITY_ANDROID
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("doOperate", str);
#elif UNITY_IOS
        doOperate(str);
#endif
    }
	private int type;

	/// <summary>
	/// Sets up the trace target for the current elementID; when no point carries that id, every
	/// step is done and success or a screenshot is sent.
	/// </summary>
	public void InitDrawingLine() {
		if (choosesselect != null)
		{
			// Clears the static match list so state from a previous task does not count here.
			choosesselect.Clear();
		}
		panel = GameObject.Find("DrawlinePanel").GetComponent<DrawlinePanel>();

	    panel.ClearDraw();
		panel.setMultiDraw(false);
        panel.StartDraw("#4b4aee");
        target_points = new List<Vector3>();
        target_points2 = new List<Vector3>();
        target_points_temp = new List<Vector3>();

		bool found = false;
        for (int i=0;i< eleInfo.answer.points.Length;i++)
        {
            PointInfo pointInfo = eleInfo.answer.points[i];
            if (elementID == pointInfo.elementid)
            {
				found = true;
                for (int j = 0; j < pointInfo.point.Length; j++)
                {
                    // Points are fractions of the canvas: x 0.5 on a 1080 wide canvas gives 540.
                    float x = screen_width * Convert.ToSingle(pointInfo.point[j].x, CultureInfo.InvariantCulture);
                    float y = screen_height * Convert.ToSingle(pointInfo.point[j].y, CultureInfo.InvariantCulture);
                    target_points.Add(new Vector3(x, y, 0));
                    target_points2.Insert(0, new Vector3(x, y, 0));//顺序颠倒，用于判画线是逆向的情况
                }
                SetBackground(pointInfo.drawresulturl);
            }
        }
		// Runs when elementID is past the last step, since OnDrawFinish raises elementID after
		// each correct stroke.
		if (!found)
		{
			panel.ClearDraw();
            if (printscreen == 1)
            {
                string json;

                GameObject canvas_new = GameObject.Find("Canvas");
                float screen_width_new = canvas_new.GetComponent<RectTransform>().sizeDelta.x;
                float screen_height_new = canvas_new.GetComponent<RectTransform>().sizeDelta.y;
                // Captures the whole canvas area starting at origin (0,0) and sends it as Base64
                // PNG instead of the plain doRight report.
                string base64 = this.CaptureScreenshot2(new Rect(0, 0, screen_width_new, screen_height_new));


                AIInterface ai = new AIInterface();

                json = @"{""transitions"":""";
                json += eleInfo.answer.righturl;
                json += @""",""transitionsduration"":""";
                json += eleInfo.answer.rightduration.ToString();
                json += @""", ""sound"":""";
                json += eleInfo.answer.rightsound;
                json += @""", ""block"":""";
                json = json + "";
                json += @""", ""base64"":""";
                json += base64;
                json += @"""}";

                ai.doInternalOperate("doSnapshot", json);
                return;


            }
            string jsonstr;
            jsonstr = @"{""transitions"":""";
            jsonstr += eleInfo.answer.righturl;
            jsonstr += @""",""transitionsduration"":""";
            jsonstr += eleInfo.answer.rightduration.ToString();
            jsonstr += @""", ""sound"":""";
            jsonstr += eleInfo.answer.rightsound;
            jsonstr += @""", ""block"":""";
            jsonstr = jsonstr + "";
            jsonstr += @""", ""base64"":""";
            jsonstr = jsonstr + "";
            jsonstr += @"""}";
            Debug.Log("doRight" + jsonstr);
            doInternalOperate("doRight", jsonstr);
        }
	}
	
	/// <summary>
	/// 截取当前屏幕指定矩形区域的图片,返回PNG图片的Base64字符串
	/// </summary>
	/// <param name="rect">屏幕上的矩形区域</param>
	public string CaptureScreenshot2(Rect rect)
	{
		//以指定rect的宽高创建一个空白图，rect可以超出整个屏幕范围.
		//比如，假设屏幕宽高为200x100，你可以创建一个宽高250x150的rect，
		//此时，从(0,0)坐标开始创建图,读取图片像素后，未填充的其余部分会以透明像素填充。
		Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
		
		//这里读取为rect.x-->rect.x+rect.width,rect.y-->rect.y+rect.height范围内的像素(默认rect.xy为0，可传入参数设置rect.xy，相应移动读取范围)，
		//所以可以实现屏幕截图中的指定范围。读取范围超出屏幕的部分会以透明像素填充.
		tex.ReadPixels(rect, 0, 0);
		tex.Apply();//重新应用
		byte[] bytes = tex.EncodeToPNG();//转换为PNG格式
		Destroy(tex);

		return Convert.ToBase64String(bytes);
	}

    public override List<QuestionInfo> Getelementquestions()
    {
        return this.elementquestions;
    }

    /// <summary>
    /// Builds the task for each element; elements marked script "1" are skipped unless their id is
    /// in choosescripts.
    /// </summary>
    public override void InitElementByStr(string strInput)
	{
		if (BaseLogic.choosescripts == null)
		{
			BaseLogic.choosescripts = new List<string>();
		}
        foreach (ElementInfo elementInfo in LitJson.JsonMapper.ToObject<ElementInfo[]>(strInput))
        {

            //find script
            if (BaseLogic.choosescripts.Contains(elementInfo.elementid.ToString()) == false && elementInfo.script == "1")
            {
                continue;
            }
            //find script finished

            printscreen = 0;

			if (elementInfo.type == "Drawlineprintscreen")
			{
                printscreen = 1;
                List<string> urls = new List<string>();
                // Steps restart at 1, so answer point elementids are expected to begin at 1.
                elementID = 1;

                for (int i=0; i< elementInfo.answer.points.Length; i++)
                {
                    PointInfo pointInfo = elementInfo.answer.points[i];
                    // An action other than "drawline" or empty is an image URL shown after that
                    // step, so it is preloaded with the result images.
                    if (!(pointInfo.action == "drawline" || pointInfo.action == ""))
                    {
                        urls.Add(pointInfo.action);
                    }
                    if (!(pointInfo.drawresulturl == ""))
                    {
                        urls.Add(pointInfo.drawresulturl);
                    }
                }
                PreLoadBackGroundImgs(urls);
                eleInfo = elementInfo;
				InitDrawingLine();
			}
			else if (elementInfo.type == "Drawline")
			{
                List<string> urls = new List<string>();
                elementID = 1;

                for (int i = 0; i < elementInfo.answer.points.Length; i++)
                {
                    PointInfo pointInfo = elementInfo.answer.points[i];
                    if (!(pointInfo.action == "drawline" || pointInfo.action == ""))
                    {
                        urls.Add(pointInfo.action);
                    }
                    if (!(pointInfo.drawresulturl == "" ))
                    {
                        urls.Add(pointInfo.drawresulturl);
                    }
                }
                PreLoadBackGroundImgs(urls);

                eleInfo = elementInfo;
				InitDrawingLine();
			}
            else if (elementInfo.type == "findsame")
            {
                Debug.Log("找相同");
				if (elementInfo.drawingboard != "")
				{
					SetBackground(elementInfo.drawingboard);
				}
                eleInfo = elementInfo;
                InitFindSameElement(elementInfo);
            }
			 else if (elementInfo.type == "drawbackground")
			 {
				 Debug.Log("找相同");
				 if (elementInfo.drawingboard != "")
				 {
					 SetBackground(elementInfo.drawingboard);
				 }
				 eleInfo = elementInfo;
				 InitdrawbackgroundElement(elementInfo);
			 }
        }

    }

	/// <summary>
	/// Builds selectable objects over a multi-stroke drawing panel; findtype 16 marks this mode for
	/// ChooseObject.
	/// </summary>
	public void InitdrawbackgroundElement(ElementInfo elementInfo)
	{
		// Draws on a new DrawlinePanel from Resources, placed on the Canvas.
		GameObject panelObject = UnityEngine.Object.Instantiate((GameObject)Resources.Load("DrawlinePanel"));
		panelObject.transform.SetParent(GameObject.Find("Canvas").transform);
		panel = panelObject.GetComponent<DrawlinePanel>();
		panel.ClearDraw();
		panel.setMultiDraw(true);
		panel.StartDraw("#9fced3");

		Transform trans_canvas = GameObject.Find("Canvas").transform;
		for (int i = 0; i < elementInfo.questions.Length; i++)
		{
			GameObject obj = Instantiate((GameObject)Resources.Load("ChooseObject2"));
			obj.transform.SetParent(trans_canvas);

			ChooseObject chooseObject = obj.GetComponent<ChooseObject>();

			chooseObject.transform.localScale = Vector3.one;

			float fleft = Convert.ToSingle(elementInfo.questions[i].left);
			float ftop = Convert.ToSingle(elementInfo.questions[i].top);
			float fwidth = Convert.ToSingle(elementInfo.questions[i].width);
			float fheight = Convert.ToSingle(elementInfo.questions[i].height);

			chooseObject.id = elementInfo.questions[i].elementid;
			chooseObject.action = elementInfo.questions[i].action;
            chooseObject.answerinfo = elementInfo.answer;
            chooseObject.clickeffect = elementInfo.questions[i].clickeffect;
            chooseObject.sound = elementInfo.questions[i].sound;
            chooseObject.findtype = 16;
            chooseObject.changeidurls = elementInfo.questions[i].changeidurls;
            chooseObject.Init(elementInfo.questions[i].image, elementInfo.questions[i].selectgif, fleft, ftop, fwidth, fheight, "");
            elementquestions.Add(elementInfo.questions[i]);
            chooseObject.SetTop();
            chooseObject.Show();
            chooseObject.transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// Resets match state, then places the find-same objects; those with action "result" start
	/// hidden and appear when their pair is matched.
	/// </summary>
	public void InitFindSameElement(ElementInfo elementInfo)
    {
		if (choosesselect != null)
		{
			choosesselect.Clear();
		}
		if (choose_result_list != null)
		{
			choose_result_list.Clear();
		}
		if (choose_process_list != null)
		{
			choose_process_list.Clear();
		}
        if (elementquestions != null)
        {
            elementquestions.Clear();
        }
        GameObject panelObject = UnityEngine.Object.Instantiate((GameObject)Resources.Load("DrawlinePanel"));
        panelObject.transform.SetParent(GameObject.Find("Canvas").transform);
        panel = panelObject.GetComponent<DrawlinePanel>();
	    panel.ClearDraw();

        panel.setMultiDraw(false);
        panel.StartDraw("#9fced3");

		Transform trans_canvas = GameObject.Find("Canvas").transform;
        for (int i=0; i<elementInfo.questions.Length; i++)
        {
            GameObject obj = Instantiate((GameObject)Resources.Load("ChooseObject2"));
            obj.transform.SetParent(trans_canvas);

            ChooseObject chooseObject = obj.GetComponent<ChooseObject>();

            chooseObject.transform.localScale = Vector3.one;

            float fleft = Convert.ToSingle(elementInfo.questions[i].left);
            float ftop = Convert.ToSingle(elementInfo.questions[i].top);
            float fwidth = Convert.ToSingle(elementInfo.questions[i].width);
            float fheight = Convert.ToSingle(elementInfo.questions[i].height);

            chooseObject.id = elementInfo.questions[i].elementid;
            chooseObject.action = elementInfo.questions[i].action;
            chooseObject.answerinfo = elementInfo.answer;
            chooseObject.clickeffect = elementInfo.questions[i].clickeffect;
            chooseObject.sound = elementInfo.questions[i].sound;
            chooseObject.findtype = 5;
            chooseObject.changeidurls = elementInfo.questions[i].changeidurls;
            chooseObject.Init(elementInfo.questions[i].image, elementInfo.questions[i].selectgif, fleft, ftop, fwidth, fheight, "");
            if (elementInfo.questions[i].action == "result")
            {
                chooseObject.Hide();
                // Sibling index 1 keeps hidden result images behind the other canvas children once
                // shown.
                obj.transform.SetSiblingIndex(1);
                choose_result_list.Add(obj);
            }
            else if (elementInfo.questions[i].action == "process")
            {
                chooseObject.Hide();
                chooseObject.processid = elementInfo.questions[i].processid;
                choose_process_list.Add(obj);
            }
            else
            {
                elementquestions.Add(elementInfo.questions[i]);
                chooseObject.Show();
            }
        }

    }
	public int chooseupid = 0;
	public int choosedownid = 0;

    /// <summary>
    /// Ids above 100 are the second half of a pair: id 3 matches id 103. A choice is kept until one
    /// from the other half arrives.
    /// </summary>
    public override void ChooseFindSameElement(int elementid)
    {
        if (elementid > 100)
        {
            choosedownid = elementid;
        }
        else
        {
            chooseupid = elementid;
        }

        if (choosedownid != 0 && chooseupid != 0)
        {
            if (chooseupid + 100 == choosedownid)
            {
                choosedownid = 0;
                chooseupid = 0;
                for (int i = 0; i < choose_result_list.Count; i++)
                {
                    if (elementid > 100)
                    {
                        // Brings the id back to the lower half so it equals the result object id,
                        // e.g. 103 becomes 3.
                        elementid -= 100;
                    }
                    if (choose_result_list[i].GetComponent<ChooseObject>().id == elementid)
                    {
                        choose_result_list[i].GetComponent<ChooseObject>().Show();
                        addchooseselects(elementid.ToString());
                        for (int j = 0; j < choose_process_list.Count; j++)
                        {
                            // Process images are keyed by how many pairs have been matched so far,
                            // as a string.
                            if (choose_process_list[j].GetComponent<ChooseObject>().processid == getchooseselects().ToString())
                            {
                                choose_process_list[j].GetComponent<ChooseObject>().Show();
                            }
                        }

                        // Success is reported once every result object has been revealed.
                        if (getchooseselects() == choose_result_list.Count)
                        {
                            String str = @"{""transitions"":""";
                            str += choose_result_list[i].GetComponent<ChooseObject>().answerinfo.righturl;
                            str += @""",""transitionsduration"":""";
                            str += choose_result_list[i].GetComponent<ChooseObject>().answerinfo.rightduration.ToString();
                            str += @""", ""sound"":""";
                            str += choose_result_list[i].GetComponent<ChooseObject>().answerinfo.rightsound;
                            str += @""", ""block"":""";
                            str = str + "";
                            str += @""", ""base64"":""";
                            str = str + "";
                            str += @"""}";
                            Debug.Log("doRight" + str);
                            doInternalOperate("doRight", str);
                        }
                    }
                }
            }
            else
            {
                // A wrong pair clears both picks so the child starts a new pair.
                SoundPlayer.Play("shortwrong");
                choosedownid = 0;
                chooseupid = 0;
            }
        }
    }

    public override void InitResources(string path)
    {
        Debug.Log("InitResourcesInitResourcesInitResourcesInitResources" + path);
        BaseLogic.LocalResource = path;
    }

    public override void InitGame(string game_detail)
    {

    }

    public void OnDrawFinish()
    {
        Debug.Log("draw line finish");

        if (eleInfo.type == "findsame")
        {
            panel.ClearDraw();
            panel.StartDraw("#9fced3");
            return;
        }
		if (eleInfo.type == "drawbackground")
		{
            return;
		}

        // A stroke passes if it matches target_points; target_points2 with the reversed order is
        // built but not used by this check.
        if (DrawlinePanel.IsSame(panel.ScreenPositions, target_points) == true ) 
        {
			Debug.Log("Near");
			SoundPlayer.Play("shortright");
            // Advances to the next step before Drawing runs, which uses elementID - 1 to find the
            // step just finished.
            elementID++;
			StartCoroutine(Drawing());
			return;
			
			
		}
		panel.ClearDraw();
        panel.StartDraw("#4b4aee");
        
    }

    /// <summary>
    /// Shows the finished step's transition image for 2 seconds if it has one, then waits briefly
    /// and sets up the next step.
    /// </summary>
    IEnumerator Drawing()
    {
        int backgroundelementID = elementID - 1;
        for (int i = 0; i < eleInfo.answer.points.Length; i++)
        {
            PointInfo pointInfo = eleInfo.answer.points[i];
            if (backgroundelementID == pointInfo.elementid && pointInfo.action != "drawline" && pointInfo.action != "")
            {
                panel.ClearDraw();
                SetBackground(pointInfo.action);
                yield return new WaitForSeconds(2f);
                break;
            }
        }
        yield return new WaitForSeconds(threshold);
        // The last step reads the screen for its snapshot, which needs the frame drawn.
        yield return new WaitForEndOfFrame();
        InitDrawingLine();
    }

    IEnumerator Test()
    {
        yield return new WaitForSeconds(10f);
        Debug.Log(panel.ScreenPositions);
        panel.ClearDraw();
        yield return new WaitForSeconds(10f);
        panel.StartDraw("#4b4aee");
    }

    // Update is called once per frame
    void Update () {
		
	}
}
