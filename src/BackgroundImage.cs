/*
 * Shows a picture in this object's UI Image, either straight from a cache of sprites filled ahead
 * of time by PreLoadImgs or through a download coroutine started by LoadImg. Each download first
 * asks for a local file path built from the address by ReplacelocalImg, and falls back to the
 * address itself if that fails; Load tries the address twice. LoadImg stops a load still running
 * before starting another, and the cache is keyed by the exact address strings given to
 * PreLoadImgs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundImage : BaseLogic {

    public string url;

    private Image Myimage;
    public int id;
    private Coroutine loading;

    private void Start() {
    }

    public void LoadImg(string address) {
        
        // A load still running would put its older picture over this one.
        if (loading != null) {
            StopCoroutine(loading);
        }

        // A cache hit shows the sprite at once and leaves url unchanged; the cache only holds an
        // address after its preload download has finished, so an earlier request goes through
        // Load.
        if (str2sprite.ContainsKey(address)) {
            Myimage = transform.GetComponent<Image>();
            Myimage.sprite = str2sprite[address];
            Myimage.enabled = true;
                return; }

        url = address;
        loading = StartCoroutine(Load());
    }

    public void LoadlocalImg(string address) {
       
    }

    /// <summary>
    /// Myimage is assigned only by a LoadImg cache hit or by Load, so one of them must have run
    /// first.
    /// </summary>
    public void Clear() {
        Myimage.enabled = false;
    }

    public string ReplacelocalImg(string address) {
        
        string ImageUrl = address.Replace("https://", "");
        ImageUrl = ImageUrl.Replace("http://", "");
        string[] split = ImageUrl.Split('/');
        ImageUrl = ImageUrl.Substring(split[0].Length);
        return "file://" + BaseLogic.LocalResource + ImageUrl;
    }

    System.Collections.IEnumerator Load() {
        Myimage = transform.GetComponent<Image>();
        // Hidden until a download succeeds, so the old picture is not shown meanwhile, and stays
        // hidden if every attempt fails.
        Myimage.enabled = false;

        WWW www = new WWW(ReplacelocalImg(url)); //开始下载
        yield return www;
        
        // Needs an empty error and at least one byte; a local file that is missing counts as a
        // failure and leads to the remote tries.
        if (www != null && string.IsNullOrEmpty(www.error) && www.bytes.Length>0) {
            Debug.Log("aaaaaaa11111111url::::: " + ReplacelocalImg(url));
            Texture2D texture = www.texture;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            Myimage.sprite = sprite;
            Myimage.enabled = true;
            // Releases assets nothing references any more, such as textures of sprites this Image
            // no longer shows.
            Resources.UnloadUnusedAssets();
        }
        else                                                                                  {
            Debug.Log("bbbbbbb2222222url::::: " + url);
            WWW www2	= new WWW(url); //开始下载
            
            yield return www2;
            if (www2 != null && string.IsNullOrEmpty(www2.error) && www2.bytes.Length>0) {
                Texture2D texture = www2.texture;
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                Myimage.sprite = sprite;
                Myimage.enabled = true;
                Resources.UnloadUnusedAssets();
            }
            else                                                                              {
                WWW www3	= new WWW(url); //开始下载
                
                yield return www3;
                if (www3 != null && string.IsNullOrEmpty(www3.error) && www3.bytes.Length>0) {
                    Texture2D texture = www3.texture;
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    Myimage.sprite = sprite;
                    Myimage.enabled = true;
                    Resources.UnloadUnusedAssets();
                }
                www3.Dispose();
            }
            www2.Dispose();
        }
        www.Dispose();
    }

    Dictionary<string, Sprite> str2sprite = new Dictionary<string, Sprite>();

    public void PreLoadImgs(List<string> addresses) {
        // A new dictionary replaces the cache, so sprites from an earlier preload are no longer
        // found.
        str2sprite = new Dictionary<string, Sprite>();
        StartCoroutine(LoadImages(addresses));
    }
    System.Collections.IEnumerator LoadImages(List<string> addresses) {
        for (int i = 0; i < addresses.Count; i++) {
            string url = addresses[i];
            WWW www = new WWW(ReplacelocalImg(url)); //开始下载
            
            yield return www;
            // Unlike Load, only the error is checked here, not the byte count.
            if (www != null && string.IsNullOrEmpty(www.error)) {
                Texture2D texture = www.texture;
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                // Keyed by the original address, not the local path, because that is what LoadImg
                // looks up.
                str2sprite[url] = sprite;
                Resources.UnloadUnusedAssets();
            }
            else {
                WWW www2	= new WWW(url); //开始下载
                
                yield return www2;
                if (www2 != null && string.IsNullOrEmpty(www2.error)) {
                    Texture2D texture = www2.texture;
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    str2sprite[url] = sprite;
                    Resources.UnloadUnusedAssets();
                }
                www2.Dispose();
            }
            www.Dispose();
        }
    }

}
