/*
 * Loads an image from the url set before Start and displays it only while it is both shown and
 * loaded. Start is a coroutine: it hides the Image and tries a local file path built by
 * ReplacelocalImg. If that fails it requests the original url, and if that fails it requests the
 * same url a second time. Each attempt needs no error and a non-empty body before it builds a
 * point-filtered texture copy, sets the sprite and marks the image ready. Show and Hide only set a
 * flag, and Update applies it every frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WebImage : MonoBehaviour
{
    public string url;

    private Image Myimage;

    public int id;

    private bool show;

    private bool ready;

    private IEnumerator Start()
    {
        this.Myimage = base.transform.GetComponent<Image>();
        this.Myimage.enabled = false;
        Debug.Log(this.url);
        WWW www = new WWW(this.ReplacelocalImg(this.url));
        yield return www;
        // An empty body counts as a failure here, so it moves on to the next attempt.
        if (www != null && string.IsNullOrEmpty(www.error) && www.bytes.Length != 0)
        {
            Debug.Log("11111111url::::: " + this.ReplacelocalImg(this.url));
            Texture2D texture = new Texture2D(www.texture.width, www.texture.height, www.texture.format, false);
            texture.filterMode = FilterMode.Point;
            www.LoadImageIntoTexture(texture);
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            this.Myimage.sprite = sprite;
            this.ready = true;
            Resources.UnloadUnusedAssets();
        }
        else
        {
            WWW www2 = new WWW(this.url);
            yield return www2;
            if (www2 != null && string.IsNullOrEmpty(www2.error) && www2.bytes.Length != 0)
            {
                Debug.Log("222222222url::::: " + this.url);
                Texture2D texture = new Texture2D(www2.texture.width, www2.texture.height, www2.texture.format, false);
                texture.filterMode = FilterMode.Point;
                www2.LoadImageIntoTexture(texture);
                Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                this.Myimage.sprite = sprite;
                this.ready = true;
                Resources.UnloadUnusedAssets();
            }
            else
            {
                // A second request for the same url, made after the first remote attempt failed.
                WWW www3 = new WWW(this.url);
                yield return www3;
                if (www3 != null && string.IsNullOrEmpty(www3.error) && www3.bytes.Length != 0)
                {
                    Debug.Log("222222222url::::: " + this.url);
                    Texture2D texture = new Texture2D(www3.texture.width, www3.texture.height, www3.texture.format, false);
                    texture.filterMode = FilterMode.Point;
                    www3.LoadImageIntoTexture(texture);
                    Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    this.Myimage.sprite = sprite;
                    this.ready = true;
                    Resources.UnloadUnusedAssets();
                }
                www3.Dispose();
            }
            www2.Dispose();
        }
        // The outer request is disposed only after the nested fallback requests have finished.
        www.Dispose();
        yield break;
    }

    public string ReplacelocalImg(string address)
    {
        string localpath = address.Replace("https://", "");
        localpath = localpath.Replace("http://", "");
        string[] url_list = localpath.Split(new char[]
        {
            '/'
        });
        localpath = localpath.Substring(url_list[0].Length);
        return "file://" + GameObject.Find("GameLogic").GetComponent<GameLogic>().getLocalResource() + localpath;
    }

    public void Show()
    {
        Debug.Log("show");
        this.show = true;
    }

    public void Hide()
    {
        this.show = false;
    }

    private void Update()
    {
        // Show can be called before loading finishes: the Image turns on in the first frame where
        // ready is also true. If every attempt fails, it stays off.
        if (this.show && this.ready)
        {
            base.transform.GetComponent<Image>().enabled = true;
            return;
        }
        base.transform.GetComponent<Image>().enabled = false;
    }
}
