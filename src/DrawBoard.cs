/*
 * Runs a drag-and-drop picture board. It creates draggable elements (MoveDrawElement) under
 * itself, result overlays (MoveResultElement) under the Canvas, and keeps each element's starting
 * frame in elementFrame. SetMoveResultInfo supplies target polygons and expected ids, which are
 * read at the same index as moveresult_list. MoveDrawElementDrag, ReceiveDrop and
 * MoveDrawElementPointDown test the element's position with MathTool.IsPointInPolygon and branch
 * on the mode set by setDrawType. When a round is complete, doright waits, can capture a screen
 * region as base64 PNG, and sends a JSON string through AIInterface.doInternalOperate.
 * EnterNextWave clears per-round state before the next elements are created.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class DrawBoard : MonoBehaviour
{
    /// <summary>
    /// Unity resolves this extern from plugin code linked into the player, such as a WebGL .jslib
    /// or an iOS static library, rather than from a separate DLL.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void OnMoveElementResult(string move_id, string result_id);

    /// <summary>
    /// Result overlays in creation order. Entry i is paired with ids[i] and vertexs_list[i] in the
    /// drag and drop handlers, so those lists must be at least this long.
    /// </summary>
    public List<MoveResultElement> moveresult_list = new List<MoveResultElement>();
	/// <summary>
	/// The image and frame each draggable element started with. ReceiveDrop reads it back to return
	/// an element to its start with WebPic.frame.
	/// </summary>
	public List<QuestionInfo> elementFrame = new List<QuestionInfo>();


    public List<MoveDrawElement> movedraw_list = new List<MoveDrawElement>();

    /// <summary>
    /// Mode that picks the branch in every handler. The code tests the values 1 to 9.
    /// </summary>
    int drawTpye;

    // 绘制步骤,7使用
    public int painting_step;

	/// <summary>
	/// The parent RectTransform's size, read in Start. It scales the normalized printscreen points
	/// into board coordinates.
	/// </summary>
	private float screen_width;
	private float screen_height;

    /// <summary>
    /// Supplies the urls, durations, sounds and block value that doright and dodelayprintscreen put
    /// into their JSON payloads.
    /// </summary>
    public AnswerInfo answerinfo;
    /// <summary>
    /// Capture polygon in normalized 0..1 coordinates. It is used only when haveprintscreen is 1
    /// and printscreen.elementid is not 0.
    /// </summary>
    public PointInfo printscreen;
    public int haveprintscreen;

    /// <summary>
    /// Starts a new round. It replaces the answer, results, ids, placed ids, frames and polygons,
    /// and destroys the draggable elements. The result GameObjects in the old moveresult_list, the
    /// reserved lists and painting_step are left as they are. ids and drawIds become empty lists
    /// here.
    /// </summary>
    public void EnterNextWave()
    {
      answerinfo = new AnswerInfo();
      moveresult_list = new List<MoveResultElement>();
      ids = new List<int>(); 
      drawIds = new List<int>();
      elementFrame = new List<QuestionInfo>(); 
      vertexs_list = new List<List<Vector2>>();

      // The elements are destroyed before the list is replaced. Otherwise their GameObjects would
      // stay in the scene with no list left to reach them.
      for (var i = 0; i < movedraw_list.Count; ++i)
      {
        Destroy(movedraw_list[i].gameObject);
      }

      movedraw_list = new List<MoveDrawElement>();

      
    }

  
     void Start()
    {
        
        Vector2 size = transform.parent.GetComponent<RectTransform>().sizeDelta;
        screen_width = size.x;
        screen_height = size.y;

    }
	/// <summary>
	/// Must be called before InitMoveDrawElementAsync, which reads the mode to set visibility (type
	/// 7) and movability (type 9).
	/// </summary>
	public void setDrawType(int type) {
		drawTpye = type;
	}
    
    // 绘制下一步
    public void doNextPaintingStep() {
        // Moves to the next step and shows every element whose id equals it. Other elements are
        // hidden unless ReceiveDrop has marked them moved_in. For example, going from step 2 to 3
        // shows the id 3 elements, keeps a placed id 2 element and hides an unplaced id 1 element.
        painting_step++;
        int isExist = 0;
        for(int i = 0; i < movedraw_list.Count; ++i) {
          if(movedraw_list[i].id == painting_step) {
            movedraw_list[i].gameObject.SetActive(true);
            isExist += 1;
          }else if(!movedraw_list[i].moved_in){
            movedraw_list[i].gameObject.SetActive(false);
          }
        }

        // No element carries the new step id, so the drawing is treated as finished and the first
        // polygon's area is captured.
        if(isExist == 0) {
          StartCoroutine(doScreenshot());
        }

    }

    /// <summary>
    /// Synchronous creation. Unlike the async variant, it applies no type 7 or type 9 rules, and it
    /// adds the element to the list right after starting the image load.
    /// </summary>
    public void InitMoveDrawElement(int id, string url, float left, float top, float width, float height, bool direction, int headdir, change_id_url[] changeidurls,  string action, string sound)
    {
      GameObject element = GameObject.Instantiate(Resources.Load("MoveDrawElement2") as GameObject);
      element.transform.SetParent(transform);
      element.GetComponent<MoveDrawElement>().id = id;
      element.GetComponent<MoveDrawElement>().direction = direction;
      element.GetComponent<MoveDrawElement>().headdir = headdir;
      element.GetComponent<MoveDrawElement>().changeidurls = changeidurls;
      element.GetComponent<MoveDrawElement>().action = action;
      element.GetComponent<MoveDrawElement>().sound = sound;
      Debug.Log("init move draw");
      element.GetComponent<WebPic>().LoadImage(url, left, top, width, height,true,true);

      movedraw_list.Add(element.GetComponent<MoveDrawElement>());
      // Stores the starting frame so ReceiveDrop can snap this element back later.
      QuestionInfo temp_info;
			temp_info = new QuestionInfo ();
			temp_info.elementid = id;
			temp_info.image = url;
			temp_info.left = left;
			temp_info.top = top;
			temp_info.width = width;
			temp_info.height = height;

			elementFrame.Add (temp_info);
    }

    /// <summary>
    /// Coroutine variant. The element joins movedraw_list only after LoadImageAsync finishes, so
    /// handlers cannot find it while its image is still loading.
    /// </summary>
    public IEnumerator InitMoveDrawElementAsync(int id, string url, float left, float top, float width, float height, bool direction, int headdir, change_id_url[] changeidurls, string action, string sound)
    {

      Debug.Log("1b");
      GameObject prefab = Resources.Load("MoveDrawElement2") as GameObject;
      GameObject element = GameObject.Instantiate(prefab);
      element.transform.SetParent(transform);
      element.GetComponent<MoveDrawElement>().id = id;
      element.GetComponent<MoveDrawElement>().direction = direction;
      element.GetComponent<MoveDrawElement>().headdir = headdir;
      element.GetComponent<MoveDrawElement>().changeidurls = changeidurls;
      element.GetComponent<MoveDrawElement>().action = action;
      element.GetComponent<MoveDrawElement>().sound = sound;
      yield return element.GetComponent<WebPic>().LoadImageAsync(url, left, top, width, height);
      movedraw_list.Add(element.GetComponent<MoveDrawElement>());

	      // In type 7, only the element for the current painting_step starts visible.
	      // doNextPaintingStep reveals the others one step at a time.
	      if (drawTpye == 7) {
				if(painting_step == id){
					element.GetComponent<MoveDrawElement>().gameObject.SetActive(true);
				}else {
					element.GetComponent<MoveDrawElement>().gameObject.SetActive(false);
				}
			}
      // Type 9 elements are pressed rather than dragged, and their presses are handled by
      // MoveDrawElementPointDown.
      if(drawTpye == 9) {
        element.GetComponent<MoveDrawElement>().can_moved = false;
      }

      QuestionInfo temp_info;
			temp_info = new QuestionInfo ();
			temp_info.elementid = id;
			temp_info.image = url;
			temp_info.left = left;
			temp_info.top = top;
			temp_info.width = width;
			temp_info.height = height;

			elementFrame.Add (temp_info);
    }
    /// <summary>
    /// Ids may repeat, so every element with the id is hidden, not only the first.
    /// </summary>
    public void HideByID(int id)
		{
		  for(var i = 0; i < movedraw_list.Count; ++i)
		  {
		    if (movedraw_list[i].id == id)
		    {
		      movedraw_list[i].gameObject.SetActive(false);
		    }
		  }
		}

		public void ShowByID(int id)
		{
		  for(var i = 0; i < movedraw_list.Count; ++i)
		  {
		    if (movedraw_list[i].id == id)
		    {
		      movedraw_list[i].gameObject.SetActive(true);
		    }
		  }
		}

    void Update()
    {
    }

    /// <summary>
    /// Checks a dragged element against each target polygon, using its localPosition relative to
    /// this board. Types 1, 2, 3 and 6 return true at the first polygon that accepts it. Types 4
    /// and 5 keep checking the remaining polygons and end with false. An element whose id does not
    /// match, or is outside every polygon, gets false.
    /// </summary>
    public bool MoveDrawElementDrag(MoveDrawElement obj)
    {
      Vector3 tp = obj.GetComponent<RectTransform>().localPosition;
      

      // Only x and y take part in the polygon test. Depth is dropped.
      Vector3 absCenter  = new Vector2(tp.x,tp.y);
      Debug.Log("Drag MoveDrawElementDrag111");
      Debug.Log(absCenter.ToString());
      // vertexs_list is null until SetMoveResultInfo is called, unless EnterNextWave has already
      // set it to an empty list.
      if (vertexs_list == null)
      {
        Debug.Log("falsefalsefalsefalse");
        return false;
      }
      for(int i = 0; i < moveresult_list.Count; i++)
      {
        if (MathTool.IsPointInPolygon(absCenter, vertexs_list[i]))
        {
		   Debug.Log ("Drag MoveDrawElementDrag");
		   // This action runs for any mode whenever the point is inside polygon i, before the id
		   // is checked.
		   if(moveresult_list[i].action == "cleardrawingboardtop") {
			     GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3Hide();
		   }
				// An id of -1 in ids[i] accepts any element. Otherwise the element's id must equal
				// ids[i]. A single accepted drop answers the question.
				if (drawTpye == 1) {//输送         消除只有一个目标，用户拖动到目标后，返回答案，用户拖动到其他地方不返回答案
					if (obj.id == ids [i] || ids[i] == -1) {
						StartCoroutine (doright());
				        moveresult_list [i].Show ();
						if (moveresult_list [i].sound != null) {
							SoundPlayer.Play (moveresult_list [i].sound);
						}
						return true;
					}
				} 
				else if (drawTpye == 2) {//消除
					// Same as type 1, but the element id is also recorded through
					// GameLogic.addchoosescripts as a string.
					if (obj.id == ids [i] ||ids[i] == -1) {
						GameObject.Find ("GameLogic").GetComponent<GameLogic> ().addchoosescripts (obj.id + "");
                        StartCoroutine (doright());
				        moveresult_list [i].Show ();
						if (moveresult_list [i].sound != null) {
							SoundPlayer.Play (moveresult_list [i].sound);
						}
						return true;
					}
				}
				else if (drawTpye == 3) {//配对，根据需要在两个地方返回答案或者只有一个地方返回答案
					if (obj.id == ids [i] || ids[i] == -1) {
						// drawIds records each distinct element placed correctly. The answer is
						// reported by the drop that brings the distinct placed elements to
						// ids.Count, so dropping the same element again does not count or answer.
						if(!drawIds.Contains(obj.id)) {
						   drawIds.Add(obj.id);
						if(drawIds.Count == ids.Count) {
						     StartCoroutine(doright());
                        }
						}
				        moveresult_list [i].Show ();
						if (moveresult_list [i].sound != null) {
							SoundPlayer.Play (moveresult_list [i].sound);
						}
						return true;
					}
				}
				
				else if (drawTpye == 6) {//拼字，根据需要在两个地方返回答案或者只有一个地方返回答案
					// Uses the same completion count as type 3: the answer is sent once the number
					// of distinct placed ids reaches ids.Count.
					if (obj.id == ids [i] || ids[i] == -1) {
						if(!drawIds.Contains(obj.id)) {
						   drawIds.Add(obj.id);
						if(drawIds.Count == ids.Count) {
						     StartCoroutine(doright());
                        }
						}
				        moveresult_list [i].Show ();
						if (moveresult_list [i].sound != null) {
							SoundPlayer.Play (moveresult_list [i].sound);
						}
						return true;
					}
				}
				else if (drawTpye == 4) {//点选,烟花,泡泡
					// Each polygon under the element is shown if its id matches, or hidden if it
					// does not. No answer is sent here.
					if (obj.id == ids [i] || ids[i] == -1) {
						Debug.Log ("Drag" );
						GameObject.Find ("GameLogic").GetComponent<GameLogic> ().addchooseselects (obj.id + "");
						moveresult_list [i].Show ();
						if (moveresult_list [i].sound != null) {
							SoundPlayer.Play (moveresult_list [i].sound);
						}
					} else {
						moveresult_list [i].Hide ();
					}
				} 
				else if (drawTpye == 5) {//找差异
					// Records the choice and shows the result. It then swaps images on other
					// results listed in the element's changeidurls.
					if (obj.id == ids [i] || ids[i] == -1) {
						GameObject.Find ("GameLogic").GetComponent<GameLogic> ().addchooseselects (obj.id + "");
						Debug.Log ("Drag" );
						if (moveresult_list [i].sound != null) {
							SoundPlayer.Play (moveresult_list [i].sound);
						}
				        moveresult_list [i].Show ();
						
						// For each (element_id, url) pair, every reserved result with that id that
						// is currently shown gets the new url and is drawn on top.
						change_id_url[] tempchangeidurls = obj.changeidurls;
						if (obj.changeidurls != null) {
							if (obj.changeidurls.Length > 0) {

								var tempids = new List<int>();
								for (int k = 0; k < tempchangeidurls.Length; k++) {
									int temp_cid = tempchangeidurls [k].element_id;
									for (int j = 0; j < reserved_moveresult_ids.Count; j++) {
										if (reserved_moveresult_ids [j] == temp_cid &&reserved_moveresult_list[j].IsShown()) {
											reserved_moveresult_list [j].rawedge="0";//这里不能设为snapshot，否则会使用overlay ui，导致顺序出问题
											reserved_moveresult_list [j].LoadImg (tempchangeidurls [k].url);

											// Moving the object to the last sibling draws it above
											// the other Canvas children.
											reserved_moveresult_list [j].transform.SetAsLastSibling ();
											tempids.Add (reserved_moveresult_list [j].id);
										}
									}
								}
								// Moves each changed entry to the end of both reserved lists. The
								// break stops at the first index j holding that id, and
								// List.Remove also removes the first match, so the two lists stay
								// aligned. For example, ids [4,7,9] with 7 changed become [4,9,7],
								// and the elements are reordered the same way.
								for (int t = 0; t < tempids.Count; t++) {
									for (int j = 0; j < reserved_moveresult_ids.Count; j++) {
										if (reserved_moveresult_ids [j] == tempids [t]) {
											MoveResultElement temp_move_result = reserved_moveresult_list [j];
											int tempint = reserved_moveresult_ids [j];

											reserved_moveresult_list.Remove (temp_move_result);
											reserved_moveresult_list.Add (temp_move_result);
											reserved_moveresult_ids.Remove (tempint);
											reserved_moveresult_ids.Add (tempint);
											break;
										}
									}

								}
							}
						}
						
					} else {
						moveresult_list [i].Hide ();
					}
				}
				// Runs once for every polygon that contains the point, after the mode branch.
				Resources.UnloadUnusedAssets();
        }
      }
      return false;
    }

    // 执行截屏
    public IEnumerator doScreenshot() {

      // The capture uses only the bounding box of the first polygon.
      if(vertexs_list.Count == 0) {
        yield break;
      }
      // ReadPixels needs the finished frame, so the capture waits for the end of the frame.
      yield return new WaitForEndOfFrame();

      int vertex_num = vertexs_list[0].Count;
      // The bounds start at 0 and 10000, which limits the captured area to that range. For
      // example, on an 800x600 screen the vertices (-100,-50) and (100,50) become x 300..500 and y
      // 250..350, giving Rect(300,250,200,100).
      float max_x = 0f;float max_y = 0f;float min_x = 10000f;float min_y = 10000f;

      for (int iCount = 0; iCount < vertex_num; iCount++)
        {
          Vector2 temp_vertex = vertexs_list [0] [iCount];
          // Polygon vertices are relative to the centre. Adding half the screen size, with integer
          // division, turns them into pixel coordinates measured from the bottom-left corner.
          float vertex_x = temp_vertex.x+Screen.width/2;
          float vertex_y = temp_vertex.y+Screen.height/2;
          if(vertex_x > max_x) {
            max_x = vertex_x;
          }
          if(vertex_x < min_x) {
            min_x = vertex_x;
          }
          
          if(vertex_y > max_y) {
            max_y = vertex_y;
          }
          if(vertex_y < min_y) {
            min_y = vertex_y;
          }
        }
      string shotData = CaptureScreenshot2(new Rect(min_x,min_y,max_x - min_x,max_y - min_y));
      //保存正确之后的截图。
      AIInterface ai = new AIInterface();
		// Fields are joined into JSON by string concatenation. In this payload, block is sent as
		// an empty string, and the base64 field carries the PNG.
		string rightdata = "{\"transitions\":\"";
		rightdata += answerinfo.righturl;
		rightdata += "\",\"transitionsduration\":\"";
		rightdata += answerinfo.rightduration.ToString();
		rightdata += "\", \"sound\":\"";
		rightdata += answerinfo.rightsound;
		rightdata += "\", \"block\":\"";
		rightdata += "\", \"base64\":\"";
		rightdata += shotData;
		rightdata += "\"}";
		ai.doInternalOperate("doSnapshot",rightdata);
    }

    public string ReplacelocalImg2(string address){
      string tempAddress = address.Replace("https://","");
      tempAddress = tempAddress.Replace("http://","");
     string[] arrStr = tempAddress.Split(new char[] { '/' });
     // The first segment after the scheme is the host. Cutting off its length leaves the path
     // starting with "/".
     tempAddress = tempAddress.Substring(arrStr[0].Length);
	 tempAddress = GameObject.Find("GameLogic").GetComponent<GameLogic>().getLocalResource()+tempAddress;
	 if(System.IO.File.Exists(tempAddress)){
		 Debug.Log("ReplacelocalImg2ReplacelocalImg2ReplacelocalImg2");
		 return tempAddress;
	 } else {
	    Debug.Log("gifPlayergifPlayergifPlayer");
	    return address;
	 }

    }
    /// <summary>
    /// 执行截屏P2
    /// </summary>
    /// <param name="rect"> 要截图的区域</param>
    public string CaptureScreenshot2(Rect rect)
    {
        // ReadPixels reads from the active render target, so callers wait for the end of the
        // frame. Width and height are cut down to whole pixels.
        Texture2D t = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);  //创建纹理 
        // The rect is in screen pixels measured from the bottom-left. Pixels are written starting
        // at texel 0,0.
        t.ReadPixels(rect, 0, 0);  //读取像素 
        t.Apply();
        byte[] bytes = t.EncodeToPNG();
        // The texture is destroyed once encoded, so each capture does not leave a texture
        // allocated.
        Destroy(t);
        return System.Convert.ToBase64String(bytes);  //图片数据           
    }


    /// <summary>
    /// Runs the same capture-or-answer step as doright, but after a fixed 0.5 s wait and without
    /// the done image.
    /// </summary>
    public void doprintscreen() {
			StartCoroutine(dodelayprintscreen());
	}
	// 返回结果
    private IEnumerator dodelayprintscreen() {
		Debug.Log("doright ");
				// A short wait, then the capture at the end of a frame, once it is drawn.
				yield return new WaitForSeconds(0.5f);
        // With capture enabled, only a doSnapshot message is sent from this method. Without it,
        // doRight is sent.
        if(haveprintscreen == 1 && printscreen.elementid != 0) {
			yield return new WaitForEndOfFrame();
			        
         List<List<Vector2>> temp_vertex_lists = new List<List<Vector2>>();
         List<Vector2> temp_vertex_list = new List<Vector2>();
        for (int iCount = 0; iCount < printscreen.point.Length; iCount++)
        {
          // Points are parsed with the invariant culture, so "0.25" reads the same in every
          // locale. A value of 0.25 on an 800-wide board gives 800 × (0.25 − 0.5) = −200, measured
          // from the centre.
          float posx = screen_width * (System.Convert.ToSingle(printscreen.point[iCount].x, System.Globalization.CultureInfo.InvariantCulture) - 0.5f);
          float posy = screen_height * (System.Convert.ToSingle(printscreen.point[iCount].y, System.Globalization.CultureInfo.InvariantCulture) - 0.5f);
          Vector2 vec = new Vector2(posx, posy);
          temp_vertex_list.Add(vec);
        }

        temp_vertex_lists.Add(temp_vertex_list);
        if (temp_vertex_lists.Count == 0)
          {
            AIInterface ai = new AIInterface();
            string tempdata = "{\"transitions\":\"";
                tempdata += answerinfo.righturl;
                tempdata += "\",\"transitionsduration\":\"";
                tempdata += answerinfo.rightduration.ToString();
                tempdata += "\", \"sound\":\"";
                tempdata += answerinfo.rightsound;
                tempdata += "\", \"block\":\"";
                tempdata += answerinfo.rightblock;
                tempdata += "\", \"base64\":\"";
                    tempdata += "";
                    tempdata += "\"}";
              Debug.Log(tempdata);
                 ai.doInternalOperate("doRight", tempdata);
           }else {
			         // The same bounding-box conversion as doScreenshot, here applied to the
			         // printscreen polygon.
			         int vertex_num = temp_vertex_lists[0].Count;
               float max_x = 0f;float max_y = 0f;float min_x = 10000f;float min_y = 10000f;
 
                for (int iCount = 0; iCount < vertex_num; iCount++)
                {
                  Vector2 temp_vertex = temp_vertex_lists [0] [iCount];
                  float vertex_x = temp_vertex.x+Screen.width/2;
                  float vertex_y = temp_vertex.y+Screen.height/2;
                  if(vertex_x > max_x) {
                    max_x = vertex_x;
                  }
                  if(vertex_x < min_x) {
                    min_x = vertex_x;
                  }
                  
                  if(vertex_y > max_y) {
                    max_y = vertex_y;
                  }
                  if(vertex_y < min_y) {
                    min_y = vertex_y;
                  }
                }
				string shotData = CaptureScreenshot2(new Rect(min_x,min_y,max_x - min_x,max_y - min_y));
				AIInterface ai = new AIInterface();

				string rightdata = "{\"transitions\":\"";
				rightdata += answerinfo.righturl;
				rightdata += "\",\"transitionsduration\":\"";
				rightdata += answerinfo.rightduration.ToString();
				rightdata += "\", \"sound\":\"";
				rightdata += answerinfo.rightsound;
				rightdata += "\", \"block\":\"";
				rightdata += "\", \"base64\":\"";
				rightdata += shotData;
				rightdata += "\"}";
				// Sends the captured region with the answer's transition and sound. block is empty
				// here.
				ai.doInternalOperate("doSnapshot",rightdata);
		}

 


          }else {
            // Without a capture, sends doRight with rightblock and an empty base64 field.
            AIInterface ai = new AIInterface();
            string tempdata = "{\"transitions\":\"";
                tempdata += answerinfo.righturl;
                tempdata += "\",\"transitionsduration\":\"";
                tempdata += answerinfo.rightduration.ToString();
                tempdata += "\", \"sound\":\"";
                tempdata += answerinfo.rightsound;
                tempdata += "\", \"block\":\"";
                tempdata += answerinfo.rightblock;
                tempdata += "\", \"base64\":\"";
                    tempdata += "";
                    tempdata += "\"}";
              Debug.Log(tempdata);
                 ai.doInternalOperate("doRight", tempdata);
        }

	}
	// 返回结果
    private IEnumerator doright() {
	        //#先播放声音，再发doright
            Debug.Log("doright ");
            // If a done image is set, it waits doneblock ms, plays donesound, shows the image,
            // then waits doneduration ms (doneblock 500 gives 0.5 s). Otherwise it waits 1 s
            // before a capture, or resumes on the next frame.
            if (answerinfo.doneurl.Length != 0){
              yield return new WaitForSeconds(answerinfo.doneblock/1000f);
              SoundPlayer.Play(answerinfo.donesound);
              GameObject.Find("GameLogic").GetComponent<GameLogic>().SetDoneImage(answerinfo.doneurl);
              yield return new WaitForSeconds(answerinfo.doneduration/1000f);

            }else if(haveprintscreen == 1 && printscreen.elementid != 0) {
				yield return new WaitForSeconds(1.0f);
			} else {
				yield return new WaitForSeconds(0.0f);
			}


        // From here on it matches dodelayprintscreen: capture and doSnapshot when printscreen is
        // enabled, otherwise doRight.
        if(haveprintscreen == 1 && printscreen.elementid != 0) {
			yield return new WaitForEndOfFrame();
			        
         List<List<Vector2>> temp_vertex_lists = new List<List<Vector2>>();
         List<Vector2> temp_vertex_list = new List<Vector2>();
        for (int iCount = 0; iCount < printscreen.point.Length; iCount++)
        {
          // Maps the normalized point into board coordinates measured from the centre, using the
          // width and height read in Start.
          float posx = screen_width * (System.Convert.ToSingle(printscreen.point[iCount].x, System.Globalization.CultureInfo.InvariantCulture) - 0.5f);
          float posy = screen_height * (System.Convert.ToSingle(printscreen.point[iCount].y, System.Globalization.CultureInfo.InvariantCulture) - 0.5f);
          Vector2 vec = new Vector2(posx, posy);
          temp_vertex_list.Add(vec);
        }

        temp_vertex_lists.Add(temp_vertex_list);
        if (temp_vertex_lists.Count == 0)
          {
            AIInterface ai = new AIInterface();
            string tempdata = "{\"transitions\":\"";
                tempdata += answerinfo.righturl;
                tempdata += "\",\"transitionsduration\":\"";
                tempdata += answerinfo.rightduration.ToString();
                tempdata += "\", \"sound\":\"";
                tempdata += answerinfo.rightsound;
                tempdata += "\", \"block\":\"";
                tempdata += answerinfo.rightblock;
                tempdata += "\", \"base64\":\"";
                    tempdata += "";
                    tempdata += "\"}";
              Debug.Log(tempdata);
                 ai.doInternalOperate("doRight", tempdata);
           }else {
			         int vertex_num = temp_vertex_lists[0].Count;
               float max_x = 0f;float max_y = 0f;float min_x = 10000f;float min_y = 10000f;
 
                for (int iCount = 0; iCount < vertex_num; iCount++)
                {
                  Vector2 temp_vertex = temp_vertex_lists [0] [iCount];
                  float vertex_x = temp_vertex.x+Screen.width/2;
                  float vertex_y = temp_vertex.y+Screen.height/2;
                  if(vertex_x > max_x) {
                    max_x = vertex_x;
                  }
                  if(vertex_x < min_x) {
                    min_x = vertex_x;
                  }
                  
                  if(vertex_y > max_y) {
                    max_y = vertex_y;
                  }
                  if(vertex_y < min_y) {
                    min_y = vertex_y;
                  }
                }
				// The rect comes from the bounding box of the converted printscreen points.
				string shotData = CaptureScreenshot2(new Rect(min_x,min_y,max_x - min_x,max_y - min_y));
				AIInterface ai = new AIInterface();

				string rightdata = "{\"transitions\":\"";
				rightdata += answerinfo.righturl;
				rightdata += "\",\"transitionsduration\":\"";
				rightdata += answerinfo.rightduration.ToString();
				rightdata += "\", \"sound\":\"";
				rightdata += answerinfo.rightsound;
				rightdata += "\", \"block\":\"";
				rightdata += "\", \"base64\":\"";
				rightdata += shotData;
				rightdata += "\"}";
				// Sends doSnapshot with the captured region.
				ai.doInternalOperate("doSnapshot",rightdata);
		}

 


          }else {
			  
            // Without a capture, this doRight payload is the answer, with rightblock and an empty
            // base64 field.
            AIInterface ai = new AIInterface();
            string tempdata = "{\"transitions\":\"";
                tempdata += answerinfo.righturl;
                tempdata += "\",\"transitionsduration\":\"";
                tempdata += answerinfo.rightduration.ToString();
                tempdata += "\", \"sound\":\"";
                tempdata += answerinfo.rightsound;
                tempdata += "\", \"block\":\"";
                tempdata += answerinfo.rightblock;
                tempdata += "\", \"base64\":\"";
                    tempdata += "";
                    tempdata += "\"}";
              Debug.Log(tempdata);
                 ai.doInternalOperate("doRight", tempdata);
        
		  }


	}
    // 媒体库上选中
    public bool MoveDrawElementPointDown(MoveDrawElement obj)
    {
      Debug.Log("ReceiveDrop ");

      // Only type 9 reacts to a press. Other modes do nothing here.
      if(drawTpye == 9) {
        // Type 9 matches a result by its id equal to the element's id, not by polygon position.
        for(int i = 0; i < moveresult_list.Count; i++)
        {
          // In type 9 a press shows the matched result, plays its sound and records the id.
          if(moveresult_list[i].id == obj.id) {
            moveresult_list[i].Show ();
          if (moveresult_list [i].sound != null) {
							SoundPlayer.Play (moveresult_list [i].sound);
		      }
          if(!drawIds.Contains(obj.id)) {
				     drawIds.Add(obj.id);
          // Completion compares distinct pressed ids to ids.Count, and ids must already be set by
          // SetMoveResultInfo; pressing an element again does not answer again.
          if(drawIds.Count == ids.Count) {
					    StartCoroutine(doright());
          }
          }
          }
        }
      }
      // Returns false in every case.
      return false;
    }

    //页面错放
    public bool ReceiveDrop(MoveDrawElement obj)
    {
      // Called on drop. It marks, swaps or snaps elements back, and always returns false.
      Vector3 tp = obj.GetComponent<RectTransform>().localPosition;
      
      Vector2 absCenter  = new Vector2(tp.x,tp.y);
      
      if (vertexs_list == null)
      {
        return false;
      }
      // Type 7 with a single target only marks an element dropped inside it as moved_in, so
      // doNextPaintingStep keeps it visible.
      if(drawTpye == 7&&vertexs_list.Count==1)  {
          if(MathTool.IsPointInPolygon(absCenter, vertexs_list[0])){
            obj.moved_in = true;
          }
          return false;
      }

      // Work repeats once per result, so an element can be snapped back several times in one drop.
      for(int i = 0; i < moveresult_list.Count; i++)
      {
			// 点选，烟花和泡泡的特殊操作
			if (drawTpye == 4 || drawTpye == 5) {
					// Types 4 and 5 always return the element to its starting frame, wherever it
					// was dropped.
					for (var j = 0; j < elementFrame.Count; ++j)
					{
						  if (elementFrame [j].elementid == obj.id)
						  {
						       obj.GetComponent<WebPic>().frame(elementFrame [j].image
										 , (float)elementFrame [j].left
										 , (float)elementFrame [j].top
										 , (float)elementFrame [j].width
										 , (float)elementFrame [j].height
						       );
						   }
				   }
			} else {
				// 通用操作
	          if (MathTool.IsPointInPolygon(absCenter, vertexs_list[i]))
			  {
					// Type 8 loads the image paired with this element's id onto result i, raises
					// it, shows it and plays its sound.
					if (drawTpye == 8) {
						  for (var j = 0; j < moveresult_list [i].changeidurls.Length; ++j) {
								if (moveresult_list [i].changeidurls[j].element_id== obj.id) {
									  moveresult_list [i].LoadImg (moveresult_list [i].changeidurls [j].url);
									 moveresult_list [i].transform.SetAsLastSibling ();
								 }
						}
				        moveresult_list [i].Show ();
						if (moveresult_list [i].sound != null) {
							SoundPlayer.Play (moveresult_list [i].sound);
						}
					} 
					//拼图重置
					if (drawTpye == 3) {
						// Type 3 still returns the element to its start after a drop inside a
						// target.
						for (var j = 0; j < elementFrame.Count; ++j)
						{
							if (elementFrame [j].elementid == obj.id)
							{
								obj.GetComponent<WebPic>().frame(elementFrame [j].image
									, (float)elementFrame [j].left
									, (float)elementFrame [j].top
									, (float)elementFrame [j].width
									, (float)elementFrame [j].height
								);
							}
						}
					}
					Debug.Log ("ReceiveDrop ");
					Debug.Log ("ReceiveDrop ");
					Debug.Log ("ReceiveDrop ");
				} else {
				    // This runs for each polygon, so with several polygons an element outside any
				    // one of them is returned to its start. Type 6 is never returned here.
				    if(drawTpye != 6) {
						for (var j = 0; j < elementFrame.Count; ++j)
						{
						    if (elementFrame [j].elementid == obj.id)
						    {
						        obj.GetComponent<WebPic>().frame(elementFrame [j].image
										 , (float)elementFrame [j].left
										 , (float)elementFrame [j].top
										 , (float)elementFrame [j].width
										 , (float)elementFrame [j].height
						        );
						    }
				        }
				    }
		        }
        }
      }
      return false;
    }




    /// <summary>
    /// Results are parented to the Canvas, not to this board. Zeroing offsetMax and
    /// anchoredPosition aligns the overlay with the Canvas. Each result is added to both
    /// moveresult_list and the reserved lists.
    /// </summary>
    public void InitMoveDrawResult(int id, string url, string hueShift, string action, string rawedge, string sound)
    {
      GameObject result = GameObject.Instantiate(Resources.Load("MoveResult") as GameObject);
      result.transform.SetParent(GameObject.Find("Canvas").transform);
      result.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
      result.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
      result.GetComponent<MoveResultElement>().id = id;
      result.GetComponent<MoveResultElement>().hueShift = hueShift;
      result.GetComponent<MoveResultElement>().rawedge = rawedge;
      result.GetComponent<MoveResultElement>().action = action;
      result.GetComponent<MoveResultElement>().sound = sound;
      result.GetComponent<MoveResultElement>().LoadImg(url);


      moveresult_list.Add(result.GetComponent<MoveResultElement>());

			reserved_moveresult_list.Add (result.GetComponent<MoveResultElement>());
			reserved_moveresult_ids.Add (id);
    }

    /// <summary>
    /// changeidurls is assigned only when given, so the prefab's own value stays otherwise. The
    /// result is listed only after LoadImgAsync completes.
    /// </summary>
    public IEnumerator InitMoveDrawResultAsync(int id, string url, string hueShift, string action, string rawedge, string sound,change_id_url[] changeidurls = null)
    {
      GameObject prefab = Resources.Load("MoveResult") as GameObject;
      GameObject result = GameObject.Instantiate(prefab);
      result.transform.SetParent(GameObject.Find("Canvas").transform);
      result.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
      result.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
      result.GetComponent<MoveResultElement>().id = id;
      result.GetComponent<MoveResultElement>().hueShift = hueShift;
      result.GetComponent<MoveResultElement>().rawedge = rawedge;
      result.GetComponent<MoveResultElement>().action = action;
      result.GetComponent<MoveResultElement>().sound = sound;
      if (changeidurls != null) {
        result.GetComponent<MoveResultElement>().changeidurls = changeidurls;
      }
      yield return result.GetComponent<MoveResultElement>().LoadImgAsync(url);

      moveresult_list.Add(result.GetComponent<MoveResultElement>());
			reserved_moveresult_list.Add (result.GetComponent<MoveResultElement>());
			reserved_moveresult_ids.Add (id);
    }

		/// <summary>
		/// Parallel lists: reserved_moveresult_ids[j] is the id of reserved_moveresult_list[j].
		/// Type 5 reorders both together, and EnterNextWave does not clear them.
		/// </summary>
		public List<MoveResultElement> reserved_moveresult_list = new List<MoveResultElement> ();
		public List<int> reserved_moveresult_ids = new List<int> ();

    /// <summary>
    /// Stores the given lists themselves, not copies. Entry i of each pairs with
    /// moveresult_list[i], and an id of -1 accepts any element.
    /// </summary>
    public void SetMoveResultInfo(List<int> _ids, List<List<Vector2>> _vertexs_list)
    {
      ids = _ids;
      vertexs_list = _vertexs_list;
    }

    public List<int> ids;
    /// <summary>
    /// Distinct element ids placed or pressed so far. It is compared against ids.Count to decide
    /// completion.
    /// </summary>
    public List<int> drawIds;
    public List<List<Vector2>> vertexs_list;
    private int current_wave = 0;

}

public class MathTool
{
    /// <summary>
    /// Even-odd ray cast. It counts polygon edges that cross the horizontal line through p to the
    /// right of p, and an odd count means inside. Fewer than two distinct vertices give 0 crossings
    /// and false.
    /// </summary>
    public static bool IsPointInPolygon(Vector2 p, List<Vector2> vertexs)
    {
      int sum = 0;
      int length = vertexs.Count;
      for (int i = 0; i < length; ++i)
      {
        Vector2 start = vertexs[i];
        // The modulo wraps the last vertex back to the first, closing the polygon.
        Vector2 end   = vertexs[(i + 1) % length];

        // The half-open test (one end at or below p.y, the other above) counts a shared vertex
        // once. Horizontal edges are skipped, which also keeps the next division from dividing by
        // zero.
        if (start.y <= p.y && end.y > p.y || start.y > p.y && end.y <= p.y)
        {
          // For the square (0,0),(10,0),(10,10),(0,10) and p=(5,5), the edge at x=10 crosses right
          // of p and the edge at x=0 does not, so sum is 1 and p is inside.
          if (p.x < start.x + (p.y - start.y) / (end.y - start.y) * (end.x - start.x))
          {
            sum++;
          }
        }
      }

      if (sum % 2 == 0)
      {
        return false;
      }
      else
      {
        return true;
      }
    }


}
