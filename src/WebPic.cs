/*
 * Shows one piece of screen content inside a Unity UI canvas, which is either a PNG picture, an
 * animated GIF or a solid colour block, each on its own child object. LoadImage and LoadImageAsync
 * choose the child from the text after the last dot in the address, size it as a fraction of the
 * canvas and place it. For pictures they first try a local copy under the BaseLogic resource root
 * and otherwise use the address itself. Play and Hide then toggle whichever child is active.
 * Sizing and placement take fractions of the canvas, so every placing call looks up the objects
 * named "Canvas" and "GameLogic" by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OldMoatGames;
using System.IO;
public class WebPic : MonoBehaviour
{
    /// <summary>
    /// Three content children; the loaders activate one per call, and Play and Hide check them in
    /// the order png, gif, block.
    /// </summary>
    public GameObject png;    
    public GameObject gif;
    public GameObject block;

    /// <summary>
    /// Resized to the same size as the content on every load, so they stay the same size as the
    /// content.
    /// </summary>
    public GameObject front;
    public GameObject back;

    string url;
    
    

    // Start is called before the first frame update
    void Start()
    {
        // This is a global quality setting, so each instance sets it again for the whole
        // application.
        QualitySettings.antiAliasing = 8;
        
    }
    /// <summary>
    /// Size is width and height times the canvas size, e.g. 0.5 by 0.25 on a 1920 by 1080 canvas
    /// gives 960 by 270; left and top are not read here.
    /// </summary>
    public void Init(string url, float left, float top, float width, float height)
    {
        this.url = url;
        RectTransform rt = GameObject.Find("Canvas").GetComponent<RectTransform>();
        Vector2 size = new Vector2(rt.sizeDelta.x*width, rt.sizeDelta.y*height);
        
        transform.GetComponent<RectTransform>().sizeDelta = size;
    }
    public void frame(string url, float left, float top, float width, float height)
    {
        // left and top are fractions measured from the canvas's top-left corner, turned into an
        // offset from its centre with y flipped, e.g. left 0.25 and top 0.1 on 1920 by 1080 give
        // (-480, 432).
        RectTransform rt = GameObject.Find("Canvas").GetComponent<RectTransform>();
        Vector2 pos = new Vector2(rt.sizeDelta.x * (left - 0.5f), rt.sizeDelta.y * (0.5f - top));
        transform.GetComponent<RectTransform>().anchoredPosition = pos;
    }
    // Update is called once per frame
    void Update()
    {
    }
    public void Play()
    {
        
        // Returns after the first active child, so a block is only shown when neither png nor gif
        // is active.
        if (png.activeInHierarchy)
        {
            png.GetComponent<Image>().enabled = true;
            return;
        }
        else if (gif.activeInHierarchy)
        {
            gif.GetComponent<RawImage>().enabled = true;
            // Enabling the RawImage alone would show a still frame, so playback is started here
            // too.
            gif.GetComponent<AnimatedGifPlayer>().Play();
            return;
        }
        if(block.activeInHierarchy)
        {
            block.GetComponent<Image>().enabled = true;
        }
    }
    public string ReplacelocalImg2(string address)
    {
        // Replace removes the scheme text wherever it appears in the address, not only at the
        // start.
        string localpath = address.Replace("https://", "");
        localpath = localpath.Replace("http://", "");
        string[] url_list = localpath.Split('/');
        localpath = localpath.Substring(url_list[0].Length);
        return GameObject.Find("GameLogic").GetComponent<BaseLogic>().getLocalResource() + localpath;
    }
    public string ReplacelocalImg(string address)
    {
        string localpath = address.Replace("https://", "");
        localpath = localpath.Replace("http://", "");
        string[] url_list = localpath.Split('/');
        localpath = localpath.Substring(url_list[0].Length);
        return "file://" + GameObject.Find("GameLogic").GetComponent<BaseLogic>().getLocalResource() + localpath;
    }

    /// <summary>
    /// Mirrors Play: png hides and returns first, the GIF is also paused so it stops advancing
    /// while hidden.
    /// </summary>
    public void Hide()
    {

        if (png.activeInHierarchy)
        {
            png.GetComponent<Image>().enabled = false;
            return;
           
        }
        else if (gif.activeInHierarchy)
        {
            gif.GetComponent<RawImage>().enabled = false;
            gif.GetComponent<AnimatedGifPlayer>().Pause();
        }
        else if (block.activeInHierarchy)
        {
            Debug.Log("hide");
            block.GetComponent<Image>().enabled = false;
        }

    }
    /// <summary>
    /// showAfterLoad decides whether the content is visible once ready, and autoPlay is passed to
    /// the GIF player.
    /// </summary>
    public void LoadImage(string url, float left, float top, float width, float height, bool showAfterLoad = true, bool autoPlay = true)
    {
        
        RectTransform rt = GameObject.Find("Canvas").GetComponent<RectTransform>();
        Vector2 size = new Vector2(rt.sizeDelta.x * width, rt.sizeDelta.y * height);
        Vector2 pos = new Vector2(rt.sizeDelta.x * (left - 0.5f), rt.sizeDelta.y * (0.5f - top));
        transform.GetComponent<RectTransform>().anchoredPosition = pos;
        // Only the text after the last dot counts and the match is case-sensitive, so "a.PNG" or
        // "a.png?x=1" fall to the colour branch, and "#FF0000", having no dot, is taken whole as a
        // colour.
        string[] url_parts = url.Split('.');
        string extension = url_parts[url_parts.Length - 1];

        
        if (extension== "gif" ) {
            gif.SetActive(true);
            // Kept hidden until the player's own Init handles visibility through showAfterLoad.
            gif.GetComponent<RawImage>().enabled = false;
            gif.GetComponent<RectTransform>().sizeDelta = size;
            AnimatedGifPlayer player = gif.GetComponent<AnimatedGifPlayer>();
            // A local copy found on disk is used in place of the remote address.
            if (File.Exists(ReplacelocalImg2(url)))
            {
                Debug.Log("ReplacelocalImg2ReplacelocalImg2ReplacelocalImg2");
                player.FileName = ReplacelocalImg2(url);
            }
            else
            {
                Debug.Log("gifPlayergifPlayergifPlayer");
                player.FileName = url;
            }
            // The GIF plays once and stops instead of looping.
            player.Loop = false;
            player.AutoPlay = autoPlay;
            player.Init(showAfterLoad);
            
        }
        else if (extension == "png") {
            png.SetActive(true);
            // The coroutine runs up to its first yield right away, so the image is already
            // disabled before its size is set and the load goes on over later frames.
            StartCoroutine(LoadStatic(url,showAfterLoad));
            png.GetComponent<RectTransform>().sizeDelta = size;
        }
        else
        {
            block.SetActive(true);
            block.GetComponent<RectTransform>().sizeDelta = size;
            Image img = block.GetComponent<Image>();
            img.enabled = showAfterLoad;
            Color tempcolor;
            // The address is read as an HTML colour string such as "#RRGGBB" or a colour name; the
            // parse result is not checked.
            ColorUtility.TryParseHtmlString(url, out tempcolor);
            img.color = tempcolor;
        }
        front.GetComponent<RectTransform>().sizeDelta = size;
        back.GetComponent<RectTransform>().sizeDelta = size;

    }

    /// <summary>
    /// Tries the local copy first; if that gives an error or no bytes it requests the original
    /// address, and if that also fails it requests the original address once more, then gives up
    /// leaving the image disabled.
    /// </summary>
    IEnumerator LoadStatic(string url,bool showAfterLoad)
    {
        Debug.Log("static");
        Image Myimage = png.GetComponent<Image>();
        
    
        Debug.Log(Myimage);
        Myimage.enabled = false;
        Debug.Log(url);
        {
            WWW www = new WWW(ReplacelocalImg(url));            //传入地址要加file://  
            yield return www;

            if (www != null && string.IsNullOrEmpty(www.error)&& www.bytes.Length>0)
            {
                // The new texture only takes the downloaded size and format; LoadImageIntoTexture
                // then fills it with the pixels, without mipmaps.
                Texture2D texture = new Texture2D(www.texture.width, www.texture.height, www.texture.format, false);//创建要显示的贴图 
                // Point filtering draws pixels without smoothing when the image is scaled.
                texture.filterMode = FilterMode.Point;
                www.LoadImageIntoTexture(texture);//把图片信息装载到新建的贴图中 

                Sprite sprite =
                  Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                Myimage.sprite = sprite;//使用新创建的贴图 
                Myimage.preserveAspect = true;
                Myimage.enabled = showAfterLoad;
                www.Dispose();
                // Asks the engine to release assets no longer referenced, after the previous
                // sprite has been replaced.
                Resources.UnloadUnusedAssets();

            }
            else
            {
                {
                    // Each request is disposed before the variable is reused for the next try.
                    www.Dispose();
                    www = new WWW(url);
                    yield return www;

                    if (www != null && string.IsNullOrEmpty(www.error) && www.bytes.Length > 0)
                    {
                        Texture2D texture = new Texture2D(www.texture.width, www.texture.height, www.texture.format, false);//创建要显示的贴图 
                        texture.filterMode = FilterMode.Point;
                        www.LoadImageIntoTexture(texture);//把图片信息装载到新建的贴图中

                        Sprite sprite =
                          Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        Myimage.sprite = sprite;//使用新创建的贴图 
                        Myimage.preserveAspect = true;
                        Myimage.enabled = showAfterLoad;
                        www.Dispose();
                        www = null;
                        Resources.UnloadUnusedAssets();
                    }
                    else
                    {
                       

                        www.Dispose();
                        www = new WWW(url);
                        yield return www;

                        if (www != null && string.IsNullOrEmpty(www.error) && www.bytes.Length > 0)
                        {
                            Texture2D texture = new Texture2D(www.texture.width, www.texture.height, www.texture.format, false);//创建要显示的贴图 
                            texture.filterMode = FilterMode.Point;
                            www.LoadImageIntoTexture(texture);//把图片信息装载到新建的贴图中

                            Sprite sprite =
                              Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                            Myimage.sprite = sprite;//使用新创建的贴图 
                            Myimage.preserveAspect = true;
                            Myimage.enabled = showAfterLoad;
                            www.Dispose();
                            www = null;
                            Resources.UnloadUnusedAssets();
                        }
                    }

                }

            }
        }




    }

    /// <summary>
    /// Coroutine version of LoadImage that always shows the content and only finishes after a PNG
    /// has loaded; a GIF's local copy is preferred, as in LoadImage.
    /// </summary>
    public IEnumerator LoadImageAsync (string url, float left, float top, float width, float height)
    {
        RectTransform rt = GameObject.Find("Canvas").GetComponent<RectTransform>();
        Vector2 size = new Vector2(rt.sizeDelta.x * width, rt.sizeDelta.y * height);
        Vector2 pos = new Vector2(rt.sizeDelta.x * (left - 0.5f), rt.sizeDelta.y * (0.5f - top));
        transform.GetComponent<RectTransform>().anchoredPosition = pos;
        string[] url_parts = url.Split('.');
        string extension = url_parts[url_parts.Length - 1];


        if (extension == "gif")
        {
            gif.SetActive(true);
            gif.GetComponent<RawImage>().enabled = false;
            gif.GetComponent<RectTransform>().sizeDelta = size;
            AnimatedGifPlayer player = gif.GetComponent<AnimatedGifPlayer>();
       
            {
                string localpath = ReplacelocalImg2(url);
                // Same preference as LoadImage: a local copy on disk wins over the remote address.
                player.FileName = File.Exists(localpath) ? localpath : url;
            }
            player.AutoPlay = true;
            player.Init(true);


            yield return null;
        
        }
        else if (extension == "png")
        {
            png.SetActive(true);
            // Yielding the nested coroutine waits until the PNG has loaded or failed, so here the
            // size is set only after loading.
            yield return LoadStaticAync(url);
            png.GetComponent<RectTransform>().sizeDelta = size;
        }
        else
        {
            block.SetActive(true);
            block.GetComponent<RectTransform>().sizeDelta = size;
            Image img = block.GetComponent<Image>();
            img.enabled = true;
            Color tempcolor;
            ColorUtility.TryParseHtmlString(url, out tempcolor);
            img.color = tempcolor;
            yield return null;
        }
        front.GetComponent<RectTransform>().sizeDelta = size;
        back.GetComponent<RectTransform>().sizeDelta = size;

    }

    /// <summary>
    /// Two-try version of LoadStatic that always shows the result; its textures are created with
    /// mipmaps, and a failure on both tries leaves the image disabled.
    /// </summary>
    IEnumerator LoadStaticAync(string url)
    {
        Debug.Log("static");
        Image Myimage = png.GetComponent<Image>();


        Debug.Log(Myimage);
        Myimage.enabled = false;
        Debug.Log(url);
        {
            WWW www = new WWW(ReplacelocalImg(url));            //传入地址要加file://  
            yield return www;

            // Success here is judged only by an empty error string.
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                Debug.Log("11111111url::::: "  + ReplacelocalImg(url));

                Texture2D texture = new Texture2D(www.texture.width, www.texture.height, www.texture.format, true);//创建要显示的贴图 
                texture.filterMode = FilterMode.Point;
                www.LoadImageIntoTexture(texture);//把图片信息装载到新建的贴图中 

                Sprite sprite =
                  Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                Myimage.sprite = sprite;//使用新创建的贴图 
                Myimage.preserveAspect = true;
                Myimage.enabled = true;
                www.Dispose();
                Resources.UnloadUnusedAssets();

            }
            else
            {
                {
                    www.Dispose();
                    www = new WWW(url);
                    yield return www;

                    if (www != null && string.IsNullOrEmpty(www.error))
                    {
                        Debug.Log("2222222url::::: " + url);
                        Texture2D texture = new Texture2D(www.texture.width, www.texture.height, www.texture.format, true);//创建要显示的贴图 
                        texture.filterMode = FilterMode.Point;
                        www.LoadImageIntoTexture(texture);//把图片信息装载到新建的贴图中

                        Sprite sprite =
                          Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        Myimage.sprite = sprite;//使用新创建的贴图 
                        Myimage.preserveAspect = true;
                        Myimage.enabled = true;
                        www.Dispose();
                        www = null;
                        Resources.UnloadUnusedAssets();
                    }
                }

             }
        }
    }
    

    /// <summary>
    /// Moves the content without reloading it, using the same fraction-to-centre-offset rule as
    /// frame and the loaders.
    /// </summary>
    public void SetPos(float left, float top)
    {
        RectTransform rt = GameObject.Find("Canvas").GetComponent<RectTransform>();
        Vector2 pos = new Vector2(rt.sizeDelta.x * (left - 0.5f), rt.sizeDelta.y * (0.5f - top));
        transform.GetComponent<RectTransform>().anchoredPosition = pos;
    }

    /// <summary>
    /// Sprite bounds are in world units, which Sprite.Create sets by default at 100 pixels per
    /// unit, so a 400 by 300 picture gives (4, 3); this reads the png child's sprite only.
    /// </summary>
    public Vector2 GetTextureSize()
    {
        return png.GetComponent<Image>().sprite.bounds.size;
    }
}
