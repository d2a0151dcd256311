/*
 * Places a clickable element on the UI canvas, fills it with an image, text or GIF, and turns
 * clicks into game actions. Init or InitText positions the element from fractions of the canvas
 * and stores a pixel size; Show and the GIF click effect apply that size later. LoadStatic tries a
 * local copy of each image before its remote address. PointerDown routes first by action, then by
 * findtype, then by action again, to the shared GameLogic object, to DrawBoard elements, or to an
 * AIInterface message carrying a JSON payload. Update turns the element towards targetY, which
 * Rotate and Rotate180 switch between 0 and 180 degrees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OldMoatGames;

public class ChooseObject : MonoBehaviour
{
	/// <summary>
	/// Compared with answerinfo.answer to decide right or wrong. The value 9999 also makes
	/// LoadStatic set the capture area in GameLogic and makes the snapshot action do nothing.
	/// </summary>
	public int id;
	/// <summary>
	/// Picks the PointerDown branch and whether TouchDown does anything. It must be set before
	/// Init, because Init loads back_png only when it is 8 or 17.
	/// </summary>
	public int findtype;
	private Vector3 offVector;
	public GameObject png;
	public GameObject back_png;
	public GameObject gif;
	public AnswerInfo answerinfo;
	public string operater;
	public string action;
	/// <summary>
	/// This field hides the inherited UnityEngine.Object.name wherever the object is typed as
	/// ChooseObject. The tips and backgroundtips actions send this string, not the GameObject's
	/// name.
	/// </summary>
	public string name;
	public string processid;
	public string gifurl;
	public float left;
	public float top;
	public float width;
	public float height;
	public string sound;
	public bool shake;
	public string clickeffect;
	/// <summary>
	/// Ordered candidates for the randomtips action. The first entry whose element_id GameLogic
	/// does not report as found is the one shown.
	/// </summary>
	public change_id_url[] changeidurls;
	/// <summary>
	/// Target Y rotation in degrees, always 0 or 180. Update moves the real rotation towards it by
	/// 6 degrees per frame.
	/// </summary>
	private float targetY = 0f;

	/// <summary>
	/// Pixel size worked out in Init or InitText. It stays zero until one of them runs, so Show
	/// called earlier gives zero-sized images.
	/// </summary>
	Vector2 size;

	void Start()
	{
	}
	/// <summary>
	/// Flips the target at once: anything under 90 becomes 180, anything else becomes 0. The turn
	/// itself happens over later frames in Update.
	/// </summary>
	public void Rotate()
	{
		if(targetY < 90f)
		{			
			targetY = 180f;			
		}else{
			targetY = 0f;
		}
	}
	public void objectRotate(){
		
		StartCoroutine(Rotate180());
	}
	/// <summary>
	/// Does the same flip as Rotate, but after a one-second delay.
	/// </summary>
	public IEnumerator Rotate180()
	{
		yield return new WaitForSeconds(1);
		if(targetY < 90f)
		{			
			targetY = 180f;			
		}else{
			targetY = 0f;
		}        
	}

	/// <summary>
	/// Values are fractions of the canvas, and top is measured downwards. With a 1920×1080 canvas,
	/// left 0.25 and top 0.1 give an anchored position of (1920×−0.25, 1080×0.4) = (−480, 432).
	/// </summary>
	public void InitText(string text, string color,float left, float top, float width, float height)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
		size = new Vector2(canvas.sizeDelta.x * width, canvas.sizeDelta.y * height);
		Vector2 pos = new Vector2(canvas.sizeDelta.x * (left - 0.5f), canvas.sizeDelta.y * (0.5f - top));
		transform.GetComponent<RectTransform>().anchoredPosition = pos;
		png.GetComponent<Text>().fontSize = 50;
		png.GetComponent<Text>().text = text;
		Color color_rgba;
		// The success flag is ignored, so a colour string that fails to parse still assigns
		// whatever the out value holds.
		ColorUtility.TryParseHtmlString(color, out color_rgba);
		png.GetComponent<Text>().color = color_rgba;
	}
	/// <summary>
	/// Drops the scheme and the first path segment (the host), then prefixes the local resource
	/// root. For host h and path /a/b.gif the result is root + "/a/b.gif". If that file exists its
	/// path is returned; otherwise the original address is returned.
	/// </summary>
	public string ReplacelocalImg2(string address)
	{
		string localpath = address;
		localpath = localpath.Replace("https://","");
		localpath = localpath.Replace("http://","");
		string[] url_list = localpath.Split('/');
		// Substring keeps the leading slash, which joins the path to the resource root. An address
		// without a scheme still loses its first segment here.
		localpath = localpath.Substring(url_list[0].Length);
		localpath = GameObject.Find("GameLogic").GetComponent<BaseLogic>().getLocalResource()+localpath;
		if(System.IO.File.Exists(localpath))
		{
			Debug.Log("ReplacelocalImg2ReplacelocalImg2ReplacelocalImg2");
			return localpath;
		}
		Debug.Log("gifPlayergifPlayergifPlayer");
		return address;
	}
	/// <summary>
	/// Positions the element the same way as InitText, then sets up the optional GIF and starts
	/// image loads. The loads are coroutines, so the images appear only after they finish.
	/// </summary>
	public void Init(string png_url,string gif_url,float left, float top, float width, float height,string backpng_url="")
	{
		Debug.Log("png_url::"+png_url);
		Debug.Log("gif_url::"+gif_url);
		Debug.Log("left::"+left);
		Debug.Log("top::"+top);
		Debug.Log("width::"+width);
		Debug.Log("height::"+height);
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
		size = new Vector2(canvas.sizeDelta.x * width, canvas.sizeDelta.y * height);
		Vector2 pos = new Vector2(canvas.sizeDelta.x * (left - 0.5f), canvas.sizeDelta.y * (0.5f - top));
		transform.GetComponent<RectTransform>().anchoredPosition = pos;
		// An empty gif_url sets gif to null, which makes ShowClickEffect skip playback for this
		// element.
		if(gif_url!="")
		{
			this.gifurl = gif_url;
			gif.GetComponent<RawImage>().enabled = true;
			AnimatedGifPlayer player = gif.GetComponent<AnimatedGifPlayer>();
			player.FileName = gif_url;
			if(id==9999)
			{
				player.FileName = ReplacelocalImg2(gif_url);

			}else{
			player.FileName = ReplacelocalImg2(gif_url);
			}
			// The GIF is only prepared here. It plays once, and only when ShowClickEffect calls
			// Play after a click.
			player.AutoPlay = false;
			player.Loop = false;
			player.Init(true);
		}else{
			gif = null;
		}
		if(png_url != "")
		{
			StartCoroutine(LoadStatic(png, png_url));
		}
		// A back image is loaded only for findtype 8 or 17, so findtype must already be set when
		// Init is called.
		if(backpng_url != "" && findtype == 8)
		{
			StartCoroutine(LoadStatic(back_png, backpng_url));
		}
		if(backpng_url != "" && findtype == 17)
		{
			StartCoroutine(LoadStatic(back_png, backpng_url));
		}		
	}
	private void ShowClickEffect()
	{
		
		if(gif)
		{
			// The GIF is sized to the stored size just before it plays.
			gif.GetComponent<RectTransform>().sizeDelta = size;
			gif.GetComponent<AnimatedGifPlayer>().Play();
		}
	}
	public void Hide()
	{
		png.GetComponent<Image>().enabled = false;
		back_png.GetComponent<Image>().enabled = false;
	}
	/// <summary>
	/// Both images get the stored pixel size, so Init or InitText must have run first.
	/// </summary>
	public void Show()
	{
		png.GetComponent<Image>().enabled = true;
		png.GetComponent<RectTransform>().sizeDelta = size;
		back_png.GetComponent<Image>().enabled = true;
		back_png.GetComponent<RectTransform>().sizeDelta = size;
	}
	public string ReplacelocalImg(string address){
		string localpath = address;
		localpath = localpath.Replace("https://","");
		localpath = localpath.Replace("http://","");
		string[] url_list = localpath.Split('/');
		localpath = localpath.Substring(url_list[0].Length);
		return "file://"+GameObject.Find("GameLogic").GetComponent<BaseLogic>().getLocalResource()+localpath;
	}

	IEnumerator LoadStatic(GameObject obj, string url)
	{
		Debug.Log("static");
		Image Myimage = obj.GetComponent<Image>();
		Debug.Log(Myimage);
		Debug.Log(url);
		//WWW是网路擷取
		WWW www = new WWW(ReplacelocalImg(@url));
		//等待載入完成
		yield return www;
		//是否有任何的錯誤
		if (null != www && string.IsNullOrEmpty(www.error) && www.bytes.Length > 0)
		{
			// The texture WWW produced is used only for its size and format. It is destroyed, and
			// the bytes are decoded again into a fresh texture with point filtering.
			Texture2D loaded = www.texture;
			Texture2D texture2D = new Texture2D(loaded.width, loaded.height, loaded.format, false);
			Destroy(loaded);
			texture2D.filterMode = FilterMode.Point; //不经过滤，提高画质，避免模糊
			www.LoadImageIntoTexture(texture2D);

			// The pivot is the centre, and the sprite covers the whole texture.
			Sprite sprite = Sprite.Create(texture2D,new Rect(0,0,texture2D.width,texture2D.height),new Vector2(0.5f,0.5f));
			Myimage.sprite = sprite;
			Myimage.preserveAspect = true;
			Myimage.enabled =true;
			//Set resolution(FullScreen and w /h)
			if(id ==9999){
				GameObject canvas = GameObject.Find("Canvas");
				float w = canvas.GetComponent<RectTransform>().sizeDelta.x;
				float h = canvas.GetComponent<RectTransform>().sizeDelta.y;
				GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_X = w*0.5f*0.1f;
				GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_Y = 0;
				GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_height = h;
				GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_width = w*0.7f;
			}
		}else{
			WWW www1 = new WWW(url);
			yield return www1;
			if (null != www1 && string.IsNullOrEmpty(www1.error) && www1.bytes.Length > 0)
			{
				Texture2D loaded = www1.texture;
				Texture2D texture2D = new Texture2D(loaded.width, loaded.height, loaded.format, false);
				Destroy(loaded);
				texture2D.filterMode = FilterMode.Point; //不经过滤，提高画质，避免模糊
				www1.LoadImageIntoTexture(texture2D);

				Sprite sprite = Sprite.Create(texture2D,new Rect(0,0,texture2D.width,texture2D.height),new Vector2(0.5f,0.5f));
				Myimage.sprite = sprite;
				Myimage.preserveAspect = true;
				Myimage.enabled =true;
				//Set resolution(FullScreen and w /h)
				if(id ==9999){
					GameObject canvas = GameObject.Find("Canvas");
					float w = canvas.GetComponent<RectTransform>().sizeDelta.x;
					float h = canvas.GetComponent<RectTransform>().sizeDelta.y;
					GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_X = w*0.5f*0.1f;
					GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_Y = 0;
					GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_height = h;
					GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_width = w*0.7f;
				}
			}else{
				WWW www2 = new WWW(url);
				yield return www2;
				//是否有任何的錯誤
				if (null != www2 && string.IsNullOrEmpty(www2.error) && www2.bytes.Length > 0)
				{
					Texture2D loaded = www2.texture;
					Texture2D texture2D = new Texture2D(loaded.width, loaded.height, loaded.format, false);
					Destroy(loaded);
					texture2D.filterMode = FilterMode.Point; //不经过滤，提高画质，避免模糊
					www2.LoadImageIntoTexture(texture2D);

					Sprite sprite = Sprite.Create(texture2D,new Rect(0,0,texture2D.width,texture2D.height),new Vector2(0.5f,0.5f));
					Myimage.sprite = sprite;
					Myimage.preserveAspect = true;
					Myimage.enabled =true;
					//Set resolution(FullScreen and w /h)
					if(id ==9999){
						GameObject canvas = GameObject.Find("Canvas");
						float w = canvas.GetComponent<RectTransform>().sizeDelta.x;
						float h = canvas.GetComponent<RectTransform>().sizeDelta.y;
						GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_X = w*0.5f*0.1f;
						GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_Y = 0;
						GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_height = h;
						GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_width = w*0.7f;
					}
				}
				// Each WWW is disposed after the attempts nested inside it have finished,
				// innermost first.
				www2.Dispose();
			}
			www1.Dispose();
		}
		www.Dispose();
	}
	/// <summary>
	/// Turns 6 degrees per frame and snaps to the target once within 6. Going from 0 to 180 gives
	/// 6, 12, …, 168, then 174, which is within 6, so it snaps to 180 after 30 frames.
	/// </summary>
	private void Update()
	{
		float curY = transform.localEulerAngles.y;
        // The early return means that once the rotation is within 6 degrees of targetY it stops
        // being rewritten.
        if (Math.Abs(curY - targetY) <= 6f)
		{
			return;
		}
		if (curY - targetY > 6f)
		{
			curY -= 6f;
		}
		else if (curY - targetY < 6f)
		{
			curY += 6f;
		}
		if (Math.Abs(curY - targetY) <= 6f)
		{
			curY = targetY;
		}
		transform.localEulerAngles = new Vector3(0f, curY, 0f);
	}
	public void runGif(){
		ShowClickEffect();
	}
	/// <summary>
	/// Handled in this order: the press effect, the sound, the two printscreen actions, the
	/// findtype branches, and then the action branches for any other findtype. The first branch
	/// that matches returns, so later checks are never reached.
	/// </summary>
	public void PointerDown()
	{
		if(clickeffect == "shake")
		{
			Shake();
		}
		if(clickeffect == "scaling")
		{
			transform.localScale = new Vector3(1.1f,1.1f,1.1f);
		}
		// For the randomwrong action under findtype 1, the same sound is played a second time.
		if(sound != null)
		{
			SoundPlayer.Play(sound);
		}
		Debug.Log("select:: "+id);
		Debug.Log("action:: "+action);
		Debug.Log("findtype:: "+findtype);
		// action must not be null, because CompareTo is called on it. The two printscreen actions
		// apply whatever findtype is.
		if(action.CompareTo("doprintscreen")==0)
		{
			StartCoroutine(printscreen());
			return;
		}
		if(action.CompareTo("printscreen")==0)
		{
			GameObject.Find("DrawBoard(Clone)").GetComponent<DrawBoard>().doprintscreen();
			return;
		}
		if(findtype == 1)
		{
			// randomwrong does not return, so it still reaches the hide-and-choose call below.
			if(action=="randomwrong"){
				SoundPlayer.Play(sound);
			}
			if(action == "randomtips")
			{
				// Shows the background image of the first candidate that has not been found. If
				// every candidate has been found, the click does nothing.
				if(changeidurls == null)
					return;
				for(int i =0;i<changeidurls.Length;i++)
				{
					if(!GameObject.Find("GameLogic").GetComponent<GameLogic>().findchooseselects(changeidurls[i].element_id))
					{
						GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3(changeidurls[i].url);
						return;					
					}
				}
				return;
			}
			GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3Hide();
			GameObject.Find("GameLogic").GetComponent<GameLogic>().ChooseFindAreaElement(id);
			return;
		}
		// Types 2 and 5 ignore the press here. Type 5 is handled by TouchDown instead.
		if(findtype == 2)
		{
			return;
		}
		if(findtype == 3)
		{
			GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3Hide();
			GameObject.Find("GameLogic").GetComponent<GameLogic>().ChooseFindDiffElement(id);
			return;
		}
		// Unlike type 1, any action other than randomtips does nothing here.
		if(findtype == 4)
		{
			if(action == "randomtips")
			{
				if(changeidurls == null)
					return;
				for(int i =0;i<changeidurls.Length;i++)
				{
					if(!GameObject.Find("GameLogic").GetComponent<GameLogic>().findchooseselects(changeidurls[i].element_id))
					{
						GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3(changeidurls[i].url);
						return;	
					}
				}
				
			}
			
			return;
		}
		if(findtype == 5)
		{
			return;
		}
		if(findtype == 6)
		{
			GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3Hide();
			GameObject.Find("GameLogic").GetComponent<GameLogic>().ChooseFindAnimal(id);
			return;
		}
		if(findtype == 7)
		{
			if(action == "randomtips")
			{
				if(changeidurls == null)
					return;
				for(int i =0;i<changeidurls.Length;i++)
				{
					if(!GameObject.Find("GameLogic").GetComponent<GameLogic>().findchooseselects(changeidurls[i].element_id))
					{
						GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3(changeidurls[i].url);
						return;	
					}
				}
				
			}
			return;
		}
		if(findtype == 8)
		{
			GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3Hide();
			GameObject.Find("GameLogic").GetComponent<GameLogic>().ChooseFindSameTurn(id);
			return;
		}
		if(findtype == 17)
		{
			GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3Hide();
			GameObject.Find("GameLogic").GetComponent<GameLogic>().ChooseFindTurn(id);
			return;
		}
		// Types 9 and 18 differ only in which turn-tips method of GameLogic they call.
		if(findtype == 9)
		{
			if(action == "readygo")
			{
				GameObject.Find("GameLogic").GetComponent<GameLogic>().clickReadyGo();
				Hide();
			}
			if(action == "turntips")
			{
				GameObject.Find("GameLogic").GetComponent<GameLogic>().clickTurnTips();
			}
			return;
		}
		if(findtype == 18)
		{
			if(action == "readygo")
			{
				GameObject.Find("GameLogic").GetComponent<GameLogic>().clickReadyGo();
				Hide();
			}
			if(action == "turntips")
			{
				GameObject.Find("GameLogic").GetComponent<GameLogic>().clickfindTurnTips();
			}
			return;
		}
		if(findtype == 10)
		{
			GameObject.Find("GameLogic").GetComponent<GameLogic>().ChooseSubmitQuestion(id);
			return;
		}
		// Right or wrong depends on the question id GameLogic has stored as submitted, not on this
		// element's id.
		if(findtype == 11)
		{
			if(GameObject.Find("GameLogic").GetComponent<GameLogic>().getsubmitQuestionID() == answerinfo.answer)
			{
				AIInterface script = new AIInterface();
				string json = "{\"transitions\":\"" ;
				json+=answerinfo.righturl;
				json+="\",\"transitionsduration\":\"" ;
				json+=answerinfo.rightduration;
				json+="\", \"sound\":\"";
				json+=answerinfo.rightsound;
				json+="\", \"block\":\"";
				json+=answerinfo.rightblock;
				json+="\", \"base64\":\"";
				json+="\"}";
				Debug.Log(json);
				script.doInternalOperate("doRight", json);
			}
			else
			{
				SoundPlayer.Play("newwrong");
				AIInterface script = new AIInterface();
				string json = "{\"transitions\":\"" ;
				json+=answerinfo.wrongurl;
				json+="\",\"transitionsduration\":\"" ;
				json+=answerinfo.wrongduration;
				json+="\", \"sound\":\"";
				json+=answerinfo.wrongsound;
				json+="\", \"block\":\"";
				json+=answerinfo.rightblock;
				json+="\", \"base64\":\"";
				json+="\"}";
				Debug.Log(json);
				script.doInternalOperate("doWrong", json);
			}
			
			return;
		}
		if(findtype == 12)
		{
			GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3Hide();
			GameObject.Find("GameLogic").GetComponent<GameLogic>().ChooseElementSealingElement(id);
			return;
		}
		// cover needs a sealing element to be chosen first, meaning getelementSealingID is not 0.
		// Otherwise the wrong feedback is sent.
		if(findtype == 13)
		{
			if(action=="cover")
			{
				if(GameObject.Find("GameLogic").GetComponent<GameLogic>().getelementSealingID()!=0)
				{
					StartCoroutine(coverscreenshot());
				}
				else{
					SoundPlayer.Play("newwrong");
					AIInterface script = new AIInterface();
					string json = "{\"transitions\":\"" ;
					json+=answerinfo.wrongurl;
					json+="\",\"transitionsduration\":\"" ;
					json+=answerinfo.wrongduration;
					json+="\", \"sound\":\"";
					json+=answerinfo.wrongsound;
					json+="\", \"block\":\"";
					json+=answerinfo.rightblock;
					json+="\", \"base64\":\"";
					json+="\"}";
					Debug.Log(json);
					script.doInternalOperate("doWrong", json);
				}
				
				return;
			}
			// This is true only in the frame the left button went down. If the press came from
			// another frame or a touch, nothing is added.
			if(Input.GetMouseButtonDown(0))
			{
				
				int elementid = GameObject.Find("GameLogic").GetComponent<GameLogic>().getelementSealingID();
				Vector3 pos = Input.mousePosition;
				GameObject.Find("GameLogic").GetComponent<GameLogic>().addElementSealingElement(elementid,pos);
				Debug.Log("height::");
				return;
			}
			return;
		}
		if(findtype == 14)
		{
			if(action=="nextstep")
			{
				if(GameObject.Find("GameLogic").GetComponent<GameLogic>().getelementSealingID()!=0)
				{
					StartCoroutine(coverscreenshot());
				}
				else
				{
					SoundPlayer.Play("newwrong");
					AIInterface script = new AIInterface();
					string json = "{\"transitions\":\"" ;
					json+=answerinfo.wrongurl;
					json+="\",\"transitionsduration\":\"" ;
					json+=answerinfo.wrongduration;
					json+="\", \"sound\":\"";
					json+=answerinfo.wrongsound;
					json+="\", \"block\":\"";
					json+=answerinfo.rightblock;
					json+="\", \"base64\":\"";
					json+="\"}";
					Debug.Log(json);
					script.doInternalOperate("doWrong", json);
				}
			}
			return;
		}
		if(findtype == 16)
		{
			if(action=="nextstep")
			{
				AIInterface script = new AIInterface();
				string json = "{\"transitions\":\"" ;
				json+=answerinfo.righturl;
				json+="\",\"transitionsduration\":\"" ;
				json+=answerinfo.rightduration;
				json+="\", \"sound\":\"";
				json+=answerinfo.rightsound;
				json+="\", \"block\":\"";
				json+=answerinfo.rightblock;
				json+="\", \"base64\":\"";
				json+="\"}";
				Debug.Log(json);
				script.doInternalOperate("doRight", json);
			}
			return;
		}
		// Reached only for findtype values not handled above. The click GIF plays before any
		// action is handled.
		ShowClickEffect();
		AIInterface aiScript = new AIInterface();
		if(action=="nextstep")
		{
			GameObject.Find("GameLogic").GetComponent<GameLogic>().doNextPaintingStep();
			return;
		}
		if(action=="doright")
		{
			string json = "{\"transitions\":\"" ;
			json+=answerinfo.righturl;
			json+="\",\"transitionsduration\":\"" ;
			json+=answerinfo.rightduration;
			json+="\", \"sound\":\"";
			json+=answerinfo.rightsound;
			json+="\", \"block\":\"";
			json+=answerinfo.rightblock;
			json+="\", \"base64\":\"";
			json+="\"}";
			Debug.Log(json);
			aiScript.doInternalOperate("doRight", json);
			return;
		}
		// Applied to every element in the DrawBoard list, in list order.
		if(action.CompareTo("turnright")==0)
		{
			List<MoveDrawElement> move_list = GameObject.Find("DrawBoard(Clone)").GetComponent<DrawBoard>().movedraw_list;
			for(int i = 0;i<move_list.Count;i++)
			{
				move_list[i].turnright();
			}
			return;
		}
		if(action.CompareTo("turnleft")==0)
		{
			List<MoveDrawElement> move_list = GameObject.Find("DrawBoard(Clone)").GetComponent<DrawBoard>().movedraw_list;
			for(int i = 0;i<move_list.Count;i++)
			{
				move_list[i].turnleft();
			}
			return;
		}
		if(action.CompareTo("blowup")==0)
		{
			List<MoveDrawElement> move_list = GameObject.Find("DrawBoard(Clone)").GetComponent<DrawBoard>().movedraw_list;
			for(int i = 0;i<move_list.Count;i++)
			{
				move_list[i].blowup();
			}
			return;
		}
		if(action.CompareTo("blowdown")==0)
		{
			List<MoveDrawElement> move_list = GameObject.Find("DrawBoard(Clone)").GetComponent<DrawBoard>().movedraw_list;
			for(int i = 0;i<move_list.Count;i++)
			{
				move_list[i].blowdown();
			}
			return;
		}
		// The element's name string goes in the transitions field; every other field is empty.
		if(action.CompareTo("tips")==0)
		{
			string json = "{\"transitions\":\"" ;
			json+=name;
			json+="\",\"transitionsduration\":\"" ;
			json+="";
			json+="\", \"sound\":\"";
			json+="";
			json+="\", \"block\":\"";
			json+="";
			json+="\", \"base64\":\"";
			json+="";
			json+="\"}";
			aiScript.doInternalOperate("doTips", json);
			return;
		}
		if(action.CompareTo("backgroundtips")==0)
		{
			GameObject.Find("GameLogic").GetComponent<GameLogic>().SetBackground3(name);
			return;
		}
		if(action.CompareTo("camera")==0)
		{
			string json = "{\"transitions\":\"" ;
			json+="";
			json+="\",\"transitionsduration\":\"" ;
			json+="";
			json+="\", \"sound\":\"";
			json+="";
			json+="\", \"block\":\"";
			json+="";
			json+="\", \"base64\":\"";
			json+="";
			json+="\"}";
			aiScript.doInternalOperate("doPicture", json);
			return;
		}
		if(action.CompareTo("save")==0)
		{
			string json = "{\"transitions\":\"" ;
			json+="";
			json+="\",\"transitionsduration\":\"" ;
			json+="";
			json+="\", \"sound\":\"";
			json+="";
			json+="\", \"block\":\"";
			json+="";
			json+="\", \"base64\":\"";
			json+="";
			json+="\"}";
			aiScript.doInternalOperate("doUpload", json);
			return;
		}
		// The element with id 9999 never takes a snapshot, even though its image load sets the
		// capture area.
		if(action.CompareTo("snapshot")==0)
		{
			if(id!=9999)
				StartCoroutine(screenshot());
			return;
		}
		if(action.CompareTo("done")==0)
		{
			// Right when GameLogic reports any selection (a non-zero count), wrong when it reports
			// zero.
			if(GameObject.Find("GameLogic").GetComponent<GameLogic>().getchooseselects()!=0)
			{
				string json = "{\"transitions\":\"" ;
				json+=answerinfo.righturl;
				json+="\",\"transitionsduration\":\"" ;
				json+=answerinfo.rightduration;
				json+="\", \"sound\":\"";
				json+=answerinfo.rightsound;
				json+="\", \"block\":\"";
				json+=answerinfo.rightblock;
				json+="\", \"base64\":\"";
				json+="\"}";
				aiScript.doInternalOperate("doRight", json);
			}
			else
			{
				string json = "{\"transitions\":\"" ;
				json+=answerinfo.wrongurl;
				json+="\",\"transitionsduration\":\"" ;
				json+=answerinfo.wrongduration;
				json+="\", \"sound\":\"";
				json+=answerinfo.wrongsound;
				json+="\", \"block\":\"";
				json+=answerinfo.rightblock;
				json+="\", \"base64\":\"";
				json+="\"}";
				aiScript.doInternalOperate("doWrong", json);
			}

			return;
		}
		// operater must not be null once this point is reached. The element id is recorded as a
		// string and the right feedback is sent at once.
		if(operater.CompareTo("choosescript")==0)
		{
			GameObject.Find("GameLogic").GetComponent<GameLogic>().addchoosescripts(id+"");
			string json = "{\"transitions\":\"" ;
			json+=answerinfo.righturl;
			json+="\",\"transitionsduration\":\"" ;
			json+=answerinfo.rightduration;
			json+="\", \"sound\":\"";
			json+=answerinfo.rightsound;
			json+="\", \"block\":\"";
			json+=answerinfo.rightblock;
			json+="\", \"base64\":\"";
			json+="\"}";
			aiScript.doInternalOperate("doRight", json);
			return;
		}
		// The right answer runs the delayed doright sequence. The wrong payload is sent at once
		// and has no base64 field.
		if(answerinfo.answer==id)
		{
			StartCoroutine(doright());
			return;
		}else{
			string json = "{\"transitions\":\"" ;
			json+=answerinfo.wrongurl;
			json+="\",\"transitionsduration\":\"" ;
			json+=answerinfo.wrongduration;
			json+="\", \"sound\":\"";
			json+=answerinfo.wrongsound;
			json+="\", \"block\":\"";
			json+=answerinfo.rightblock;
			json+="\"}";
			aiScript.doInternalOperate("doWrong", json);
		}
	}
	/// <summary>
	/// Waits doneblock ms, shows the done image with its sound, waits doneduration ms, then reports
	/// right. An empty doneurl skips straight to doRight.
	/// </summary>
	IEnumerator doright()
	{
		Debug.Log("doright ");
		if(answerinfo.doneurl.Length>0)
		{
  			// Delays are in milliseconds. For example, a doneblock of 1500 waits 1.5 seconds.
  			yield return new WaitForSeconds(answerinfo.doneblock/1000f);
 			SoundPlayer.Play(answerinfo.donesound);
 			GameObject.Find("GameLogic").GetComponent<GameLogic>().SetDoneImage(answerinfo.doneurl);
 			yield return new WaitForSeconds(answerinfo.doneduration/1000f);			
		}
		else{
			// The coroutine still yields here, so doRight is sent after the click handler has
			// returned.
			yield return new WaitForSeconds(0);
		}

		string json = "{\"transitions\":\"" ;
		json+=answerinfo.righturl;
		json+="\",\"transitionsduration\":\"" ;
		json+=answerinfo.rightduration;
		json+="\", \"sound\":\"";
		json+=answerinfo.rightsound;
		json+="\", \"block\":\"";
		json+=answerinfo.rightblock;
		json+="\", \"base64\":\"";
		json+="\"}";
		Debug.Log(json);
		AIInterface script = new AIInterface();
		script.doInternalOperate("doRight", json);
	}
	/// <summary>
	/// The result of addElementCover is taken before the one-second wait, and the screen is read
	/// once that frame has been drawn. Each selectpoint with action "cover" sends its own doSnapshot.
	/// </summary>
	IEnumerator coverscreenshot()
	{
 		bool result = GameObject.Find("GameLogic").GetComponent<GameLogic>().addElementCover();
		//screenshot,send photo
 		yield return new WaitForSeconds(1);
 		yield return new WaitForEndOfFrame();
 		if(result)
 		{
 			// GameLogic and its neweleInfo are looked up again for every field read.
 			for(int i = 0 ;i<GameObject.Find("GameLogic").GetComponent<GameLogic>().neweleInfo.answer.selectpoint.Length;i++)
 			{
 				if(GameObject.Find("GameLogic").GetComponent<GameLogic>().neweleInfo.answer.selectpoint[i].action =="cover")
 				{
 					RectTransform canvas2 = GameObject.Find("Canvas").GetComponent<RectTransform>();
					// Example on a 1920×1080 canvas: left 0.5, top 0.25, width 0.2 and height 0.1
					// give 960, 270, 384 and 108. The capture rect is then (768, 1080−270−54 =
					// 756, 384, 108).
					float left = (float)GameObject.Find("GameLogic").GetComponent<GameLogic>().neweleInfo.answer.selectpoint[i].left*canvas2.sizeDelta.x;
					float top = (float)GameObject.Find("GameLogic").GetComponent<GameLogic>().neweleInfo.answer.selectpoint[i].top*canvas2.sizeDelta.y;
					float width = (float)GameObject.Find("GameLogic").GetComponent<GameLogic>().neweleInfo.answer.selectpoint[i].width*canvas2.sizeDelta.x;
					float height = (float)GameObject.Find("GameLogic").GetComponent<GameLogic>().neweleInfo.answer.selectpoint[i].height*canvas2.sizeDelta.y;
					// Select points give centre and size as fractions of the canvas, top from the top.
					// The rect starts at the bottom-left corner, y from the bottom as ReadPixels reads.
					string base64 = CaptureScreenshot2(new Rect(left - width/2,canvas2.sizeDelta.y - top - height /2, (float)GameObject.Find("GameLogic").GetComponent<GameLogic>().neweleInfo.answer.selectpoint[i].width*canvas2.sizeDelta.x, (float)GameObject.Find("GameLogic").GetComponent<GameLogic>().neweleInfo.answer.selectpoint[i].height*canvas2.sizeDelta.y));
					AIInterface script = new AIInterface();
					string json = "{\"transitions\":\"" ;
					json+=answerinfo.righturl;
					json+="\",\"transitionsduration\":\"" ;
					json+=answerinfo.rightduration;
					json+="\", \"sound\":\"";
					json+=answerinfo.rightsound;
					json+="\", \"block\":\"";
					json+="\", \"base64\":\"";
					json+=base64;
					json+="\"}";
					script.doInternalOperate("doSnapshot", json);
 				}
 			}			
 		}else{

					// When addElementCover returns false, the right feedback is sent without any
					// screenshot.
					AIInterface script = new AIInterface();
					string json = "{\"transitions\":\"" ;
					json+=answerinfo.righturl;
					json+="\",\"transitionsduration\":\"" ;
					json+=answerinfo.rightduration;
					json+="\", \"sound\":\"";
					json+=answerinfo.rightsound;
					json+="\", \"block\":\"";
					json+=answerinfo.rightblock;
					json+="\", \"base64\":\"";
					json+="\"}";
					Debug.Log(json);
					script.doInternalOperate("doRight", json);
 		}
	}
	/// <summary>
	/// Captures the whole canvas area from its origin once the frame has been drawn, then sends it
	/// as doSnapshot. The block field is always empty.
	/// </summary>
	IEnumerator printscreen(){
		SoundPlayer.Play("shortright");
		yield return new WaitForEndOfFrame();
		float left = 0;
		float top = 0;
		GameObject canvas = GameObject.Find("Canvas");
		float width = canvas.GetComponent<RectTransform>().sizeDelta.x;
		float height = canvas.GetComponent<RectTransform>().sizeDelta.y;
		string base64 =CaptureScreenshot2(new Rect(left,top,width,height));
		AIInterface script = new AIInterface();
		string json = "{\"transitions\":\"" ;
		json+=answerinfo.righturl;
		json+="\",\"transitionsduration\":\"" ;
		json+=answerinfo.rightduration;
		json+="\", \"sound\":\"";
		json+=answerinfo.rightsound;
		json+="\", \"block\":\"";
		json+="\", \"base64\":\"";
		json+=base64;
		json+="\"}";
		script.doInternalOperate("doSnapshot", json);

	}
	/// <summary>
	/// Uses the area LoadStatic stored for the id 9999 image. If either dimension is still zero,
	/// for example because that image has not loaded, the full canvas is used instead.
	/// </summary>
	IEnumerator screenshot(){
		SoundPlayer.Play("shortright");
		yield return new WaitForEndOfFrame();
		float left = GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_X;
		float top = GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_Y;
		float width = GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_width;
		float height = GameObject.Find("GameLogic").GetComponent<GameLogic>().pic_height;
		if(width == 0 || height == 0)
		{
			left=0;
			top=0;
			GameObject canvas = GameObject.Find("Canvas");
			width = canvas.GetComponent<RectTransform>().sizeDelta.x;
			height = canvas.GetComponent<RectTransform>().sizeDelta.y;
		}
		string base64 =CaptureScreenshot2(new Rect(left,top,width,height));
		AIInterface script = new AIInterface();
		string json = "{\"transitions\":\"" ;
		json+=answerinfo.righturl;
		json+="\",\"transitionsduration\":\"" ;
		json+=answerinfo.rightduration;
		json+="\", \"sound\":\"";
		json+=answerinfo.rightsound;
		json+="\", \"block\":\"";
		json+="\", \"base64\":\"";
		json+=base64;
		json+="\"}";
		script.doInternalOperate("doSnapshot", json);
	}
	/// <summary>
	/// ReadPixels reads from the currently active render target at screen-pixel coordinates, so
	/// callers wait for the end of the frame. Canvas size is only used as the rectangle, so the two
	/// must match. Width and height are truncated to int.
	/// </summary>
	public string CaptureScreenshot2(Rect rect) {
        // RGB24 drops alpha. A fractional size is cut down, so a width of 1343.9 becomes 1343.
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
        var bytes = screenShot.EncodeToPNG();
        // The PNG bytes are already in a separate array, so the texture can be destroyed before
        // encoding to base64.
        Destroy(screenShot);
        return Convert.ToBase64String (bytes);
    }
	/// <summary>
	/// Only findtype 5 responds. Each question's centre and size, given as canvas fractions, become
	/// a top-left rect in canvas pixels. The first rect that strictly contains the press selects
	/// that question's element.
	/// </summary>
	public void TouchDown()
	{
		if(findtype != 5)
			return;
		if(GameObject.Find("GameLogic").GetComponent<BaseLogic>().Getelementquestions()==null)
			return;
		offVector = transform.GetComponent<RectTransform>().anchoredPosition3D - Input.mousePosition;
		RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
		for(int i =0;i<GameObject.Find("GameLogic").GetComponent<BaseLogic>().Getelementquestions().Count;i++)
		{
			QuestionInfo question = GameObject.Find("GameLogic").GetComponent<BaseLogic>().Getelementquestions()[i];
			float width = canvas.sizeDelta.x*(float)question.width;
			float height = canvas.sizeDelta.y*(float)question.height;
			float left = canvas.sizeDelta.x*(float)question.left - width/2f;
			float top = canvas.sizeDelta.y*(float)question.top - height/2f;
			float input_left = Input.mousePosition.x;
			// Mouse y counts up from the bottom, so it is flipped to count from the top. This
			// treats canvas units as screen pixels. On a 1080-high canvas, mouse y 1000 becomes
			// 80.
			float input_top = canvas.sizeDelta.y - Input.mousePosition.y;
			// Edges are excluded, so a press exactly on a border matches nothing.
			if(input_left > left && input_left < (left+width) && input_top > top && input_top < (top+height))
			{
				GameObject.Find("GameLogic").GetComponent<BaseLogic>().ChooseFindSameElement(question.elementid);
				return;
			}
		}
	}
	public void PointerUp()
	{
		if(clickeffect == "scaling")
		{
			transform.localScale = Vector3.one;
		}
	}
	/// <summary>
	/// The shake flag blocks a second shake while one is running. It is public, so setting it to
	/// true from outside also stops new shakes.
	/// </summary>
	public void Shake()
	{
		if(shake == true){
		return;
		}
		StartCoroutine(ShakeImpl());
	}
	/// <summary>
	/// Six steps of 0.1 s each, about 0.6 s in total, alternating x by +20 and −20 world units from
	/// the start position. Even counts give +20. The object is then returned to the exact starting
	/// position.
	/// </summary>
	private IEnumerator ShakeImpl()
	{
		int count = 6;
		float pos_x = 20f;
		shake = true;
		Vector3 init_pos = this.gameObject.transform.position;
		while (count > 0)
		{
			float offset = count % 2 == 0 ? pos_x : -pos_x;
			this.gameObject.transform.position = new Vector3(init_pos.x + offset, init_pos.y, init_pos.z);
			count--;
			yield return new WaitForSeconds(0.1f);
		}
		this.gameObject.transform.position = init_pos;
		shake = false;
	}

	/// <summary>
	/// Needs a sprite loaded into png, or the call throws. The size is in world units, which is
	/// pixels divided by the sprite's pixels-per-unit, and z is dropped.
	/// </summary>
	public Vector2 GetTextureSize()
	{
		Debug.Log(png.GetComponent<Image>().sprite.bounds.size);
		return png.GetComponent<Image>().sprite.bounds.size;
	}
	/// <summary>
	/// Copies each material before changing it, so the shared material stays as it was. Queue 3001
	/// draws after the default transparent queue of 3000. Inactive images are left unchanged.
	/// </summary>
	public void SetTop()
	{
		if(png.activeInHierarchy)
		{
			Material pic_mat = new Material(png.GetComponent<Image>().material);
			pic_mat.renderQueue = 3001;
			png.GetComponent<Image>().material = pic_mat;
		}
		if(back_png.activeInHierarchy)
		{
			Material pic_mat = new Material(back_png.GetComponent<Image>().material);
			pic_mat.renderQueue = 3001;
			back_png.GetComponent<Image>().material = pic_mat;
		}
	}
}
