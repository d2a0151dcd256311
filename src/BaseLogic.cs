/*
 * Base behaviour for the game scenes. It maps game names to scene paths, switches scenes according
 * to the element types in a JSON list, and offers shared helpers for backgrounds, sounds, local
 * resource paths and right-answer reports to the host. The current game name and the local
 * resource root are static, so they survive scene loads and are shared with subclasses such as
 * DrawlineLogic. Awake must run before LoadGameByName, because it fills the name-to-scene table.
 * Subclasses override the empty virtual hooks to build their own tasks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseLogic : MonoBehaviour {
    /// <summary>
    /// Keys are the names callers pass to LoadGameByName, and values are the scene paths handed to
    /// SceneManager.
    /// </summary>
    private Dictionary<string, string> Game2Scene = new Dictionary<string, string>();
    public static string LocalResource;
    /// <summary>
    /// Static, so it keeps the last requested game name after the scene changes. Most branches of
    /// EnterSceneByStr compare against it to avoid reloading the active scene.
    /// </summary>
    public static string gameScene = "";
	/// <summary>
	/// Element ids, as strings, whose script elements DrawlineLogic.InitElementByStr lets run; that
	/// method creates the list when it is still null.
	/// </summary>
	public static List<string> choosescripts;


    private bool Inited = false;

    private void Awake()
    {
        Game2Scene.Add("SplitFruit", "Scenes/FruitScene");
        Game2Scene.Add("PuzzleScene", "Scenes/PuzzleScene");
        Game2Scene.Add("Drawline", "Scenes/DrawlineScene");
        Game2Scene.Add("rotatepuzzle", "Scenes/RotatePuzzleScene");
        Game2Scene.Add("Drawboard", "Scenes/New Scene");
        Game2Scene.Add("ar","Scenes/ar");
		}

    public string ReplacelocalImg2(string address)
    {
        string localpath = "";
        string path = address.Replace("https://", "");
        path = path.Replace("http://", "");
        var url_list = path.Split ('/');
        // Cutting off the first segment keeps the leading slash of the remainder. An address with
        // no slash leaves an empty remainder.
        path = path.Substring (url_list[0].Length);
        // A null LocalResource concatenates as empty, so the path is then relative to the working
        // directory.
        localpath = localpath + LocalResource + path;
        if (System.IO.File.Exists(localpath))
        {
            Debug.Log("ReplacelocalImg2ReplacelocalImg2ReplacelocalImg2");
            return localpath;
        }
        else
        {
            Debug.Log("gifPlayergifPlayergifPlayer");
            return address;
        }
    }

    public virtual void ChooseFindSameElement(int elementid){
	}
    public virtual List<QuestionInfo> Getelementquestions()
    {
        // Default for subclasses without questions; callers get null rather than an empty list.
        return null;
    }

	/// <summary>
	/// Returns an empty string instead of null until InitResources has set the root.
	/// </summary>
	public string getLocalResource(){
        if (LocalResource == null)
        {
            return "";
        }
        else
        {
            return LocalResource;
        }
        
	}

	/// <summary>
	/// Records the name before loading so later checks see the new game. An unknown name throws
	/// KeyNotFoundException from the dictionary, with gameScene already changed.
	/// </summary>
	public void LoadGameByName(string game) {
		gameScene = game;
		SceneManager.LoadScene(Game2Scene[game]);
	}

	public virtual void InitGame(string game_detail){
	}

	public virtual void ContinueGame(string game_detail){
		
	}

	public bool GetInited()
	{
		return Inited;
	}

	public void SetBackground(String str){
		// Looks up the BackgroundImg object on every call, so the active scene must contain it
		// with a BackgroundImage component.
		GameObject.Find ("BackgroundImg").GetComponent<BackgroundImage> ().LoadImg (str);
	}
    public void PreLoadBackGroundImgs(List<string> imgs)
    {
        GameObject.Find("BackgroundImg").GetComponent<BackgroundImage>().PreLoadImgs(imgs);
    }

    public void PlaySound(String sound){
		SoundPlayer.Play(sound);
	}

    public virtual void InitResources(string path)
    {
        // Stored in the static field, so every instance and every later scene uses the same root
        // in ReplacelocalImg2.
        LocalResource = path;
    }

    /// <summary>
    /// Reports right to the host, as ChooseObject's doright does.
    /// </summary>
    protected void doRight(AnswerInfo answerinfo)
    {
        // Builds the JSON by concatenation. The answer fields are inserted as they are, without
        // escaping, and base64 is always left empty, unlike the snapshot report in DrawlineLogic.
        string json = "{\"transitions\":\"";
        json += answerinfo.righturl;
        json += "\",\"transitionsduration\":\"";
        json += answerinfo.rightduration;
        json += "\", \"sound\":\"";
        json += answerinfo.rightsound;
        json += "\", \"block\":\"";
        json += answerinfo.rightblock;
        json += "\", \"base64\":\"";
        json += "\"}";
        new AIInterface().doInternalOperate("doRight", json);
    }

    public virtual void InitElementByStr(string strInput)
    {

    }

	public virtual void EnterSceneByStr(string strInput)
	{
		// Each element may switch scenes. In branches that check gameScene, a later element
		// needing the same scene does not load it again, because gameScene is updated at once.
		// Types matching no branch load nothing.
		ElementInfo[] elements = LitJson.JsonMapper.ToObject<ElementInfo[]>(strInput);
		foreach (ElementInfo elementInfo in elements)
		{

            if (elementInfo.type == "choicequestion")
            {
                // Most element types share the Drawboard scene and load it only when another game
                // is active.
                if (!(gameScene == "Drawboard"))
                {
                    LoadGameByName("Drawboard");
                }
            }
            else if (elementInfo.type == "areadrawcolor")
            {
                if (!(gameScene == "Drawboard"))
                {
                    LoadGameByName("Drawboard");
                }
            }
            else if (elementInfo.type == "elementsealing")
            {
                if (!(gameScene == "Drawboard"))
                {
                    LoadGameByName("Drawboard");
                }
            }
            else if (elementInfo.type == "clickdrawcolor")
            {
                if (!(gameScene == "Drawboard"))
                {
                    LoadGameByName("Drawboard");
                }
            }
			else if (elementInfo.type == "submitquestion")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}

            else if (elementInfo.type == "areadrawcolor")
            {
                if (!(gameScene == "Drawboard"))
                {
                    LoadGameByName("Drawboard");
                }
            }


            else if (elementInfo.type == "findsameturn")
            {
                if (!(gameScene == "Drawboard"))
                {
                    LoadGameByName("Drawboard");
                }
            }
        else if (elementInfo.type == "findturn")
        {
            if (!(gameScene == "Drawboard"))
            {
                LoadGameByName("Drawboard");
            }
        }
				else if (elementInfo.type == "movedraw")
				{
					if (!(gameScene == "Drawboard"))
					{
						LoadGameByName("Drawboard");
					}
				}
			else if (elementInfo.type == "movedrawscript")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}
			else if (elementInfo.type == "drawingpuzzle")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}
			else if (elementInfo.type == "movedrawcover")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}
			else if (elementInfo.type == "moveselectdrawscript")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}

			else if (elementInfo.type == "elementpainting")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}
			else if (elementInfo.type == "movechangeurl")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}
			else if (elementInfo.type == "choose")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
                Debug.Log("选择");
			}
            else if(elementInfo.type == "choosescript")
            {
                if (!(gameScene == "Drawboard"))
                {
                    LoadGameByName("Drawboard");
                }
            }
            else if (elementInfo.type == "move")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
                Debug.Log("移动");
			}
			else if (elementInfo.type == "camera")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}


			}
			else if (elementInfo.type == "randomfindarea")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}
			else if (elementInfo.type == "randomfinddifference")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}

			else if (elementInfo.type == "findanimal")
			{
				if (!(gameScene == "Drawboard"))
				{
					LoadGameByName("Drawboard");
				}
			}

			else if (elementInfo.type == "findsame")
			{
				// These Drawline types load the scene with no check on gameScene, so the Drawline
				// scene is loaded again even when it is already active.
				LoadGameByName("Drawline");
			}
			else if (elementInfo.type == "Drawline")
			{
				LoadGameByName("Drawline");
			}
			else if (elementInfo.type == "drawbackground")
			{
				LoadGameByName("Drawline");
			}
			else if (elementInfo.type == "Drawlineprintscreen")
			{
				LoadGameByName("Drawline");
			}
			else if (elementInfo.type == "cutfruit")
			{
				if (!(gameScene == "SplitFruit"))
				{
					LoadGameByName("SplitFruit");
				}
			}
			else if (elementInfo.type == "huarongpuzzle")
			{
				if (!(gameScene == "PuzzleScene"))
				{
					LoadGameByName("PuzzleScene");
				}
			}
			else if (elementInfo.type == "rotatepuzzle")
			{
				// Here the game name and the element type coincide, and the name maps to
				// Scenes/RotatePuzzleScene.
				if (!(gameScene == "rotatepuzzle"))
				{
					LoadGameByName("rotatepuzzle");
				}
			}
		    else if(elementInfo.type == "ar")
		    {
			    Debug.Log("启动AR");
			    if (!(gameScene == "ar"))
			    {
				    LoadGameByName("ar");
			    }
		    }
            else if (elementInfo.type == "end")
            {
                if (!(gameScene == "Drawboard"))
                {
                    LoadGameByName("Drawboard");
                }
            }
        }
	}


}
