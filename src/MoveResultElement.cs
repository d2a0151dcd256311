/*
 * Loads an image from an address into this element's Image, which stays disabled until Show. Load
 * first requests a local file whose path is the address's path appended to the local resource
 * root, and requests the original address only if that fails. An empty hueShift builds the sprite
 * straight from the downloaded texture. Any other value, including null, passes the texture
 * through a BrightnessSaturationAndContrast effect into a temporary render texture and reads the
 * result back. The url field is shared by LoadImg, Show and Hide: an empty url loads nothing and
 * makes Show and Hide do nothing.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class MoveResultElement : MonoBehaviour
{
    public string url;

    private Image Myimage;

    public int id;

    public string hueShift;

    public string rawedge;

    public string action;

    public string sound;

    public change_id_url[] changeidurls;

    private BrightnessSaturationAndContrast imageEffect;

    public GameObject png;

    private bool showed;

    private void Start()
    {
        // A global quality setting, applied again whenever any of these elements starts.
        QualitySettings.antiAliasing = 8;
        this.Myimage = base.transform.GetComponent<Image>();
        this.Myimage.enabled = false;
    }

    public void LoadImg(string address)
    {
        // The url is stored even when empty, so a later Show or Hide sees the empty value and
        // returns early.
        this.url = address;
        if (this.url == "")
        {
            return;
        }
        base.StartCoroutine(this.Load());
    }

    public IEnumerator LoadImgAsync(string address)
    {
        this.url = address;
        if (this.url != "")
        {
            // Yields the Load enumerator itself, so the caller's coroutine resumes only after the
            // sprite has been set.
            yield return this.Load();
        }
        yield break;
    }

    public void Show()
    {
        if (this.url == "")
        {
            return;
        }
        this.Myimage.enabled = true;
        this.showed = true;
    }

    public void Hide()
    {
        if (this.url == "")
        {
            return;
        }
        this.Myimage.enabled = false;
        this.showed = false;
    }

    public bool IsShown()
    {
        return this.showed;
    }

    private void Update()
    {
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

    private IEnumerator Load()
    {
        // The effect component is added once and reused by later loads on this object.
        if (this.imageEffect == null)
        {
            this.imageEffect = base.gameObject.AddComponent<BrightnessSaturationAndContrast>();
        }
        // Fetched again so Load works even if LoadImg is called before Start has set Myimage.
        this.Myimage = base.transform.GetComponent<Image>();
        WWW www = new WWW(this.ReplacelocalImg(this.url));
        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            Debug.Log("11111111url::::: " + this.ReplacelocalImg(this.url));
            // Only a non-null, empty hueShift takes this direct path.
            if (this.hueShift != null && this.hueShift.Length == 0)
            {
                if (this.rawedge == "1")
                {
                    // Copies the download into a new texture of the same size and format without
                    // mipmaps, using point filtering.
                    Texture2D texture = new Texture2D(www.texture.width, www.texture.height, www.texture.format, false);
                    texture.filterMode = FilterMode.Point;
                    www.LoadImageIntoTexture(texture);
                    Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    this.Myimage.sprite = sprite;
                    this.Myimage.preserveAspect = true;
                    www.Dispose();
                }
                else
                {
                    Texture2D texture = www.texture;
                    texture.filterMode = FilterMode.Point;
                    Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    this.Myimage.sprite = sprite;
                    this.Myimage.preserveAspect = true;
                    www.Dispose();
                }
                // Releases assets that nothing references any more, such as textures from earlier
                // loads.
                Resources.UnloadUnusedAssets();
            }
            else
            {
                Texture2D source = www.texture;
                // The render target matches the source size. The previously active render texture
                // is saved so it can be restored after the read-back.
                RenderTexture temporary = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
                RenderTexture active = RenderTexture.active;
                this.imageEffect.hueShift = 0f;
                this.imageEffect.renderImage(source, temporary);
                // Waits until the end of the frame before reading the rendered pixels.
                yield return this.frameEnd;
                // ReadPixels reads from the active render texture, so the temporary target must be
                // made active first.
                RenderTexture.active = temporary;
                Texture2D result = new Texture2D(source.width, source.height, TextureFormat.RGBA32, false);
                result.ReadPixels(new Rect(0f, 0f, source.width, source.height), 0, 0);
                result.Apply();
                this.Myimage.sprite = Sprite.Create(result, new Rect(0f, 0f, result.width, result.height), new Vector2(0.5f, 0.5f));
                RenderTexture.active = active;
                RenderTexture.ReleaseTemporary(temporary);
                // The source pixels now live in result, so the downloaded texture is destroyed.
                UnityEngine.Object.Destroy(source);
                www.Dispose();
            }
        }
        else
        {
            www.Dispose();
            // The local attempt failed, so the original address is requested and run through the
            // same two sprite paths.
            WWW www2 = new WWW(this.url);
            yield return www2;
            if (www2 != null && string.IsNullOrEmpty(www2.error))
            {
                Debug.Log("22222222url::::: " + this.url);
                if (this.hueShift != null && this.hueShift.Length == 0)
                {
                    if (this.rawedge == "1")
                    {
                        Texture2D texture = new Texture2D(www2.texture.width, www2.texture.height, www2.texture.format, false);
                        texture.filterMode = FilterMode.Point;
                        www2.LoadImageIntoTexture(texture);
                        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        this.Myimage.sprite = sprite;
                        this.Myimage.preserveAspect = true;
                        www2.Dispose();
                        www2 = null;
                    }
                    else
                    {
                        Texture2D texture = www2.texture;
                        texture.filterMode = FilterMode.Point;
                        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        this.Myimage.sprite = sprite;
                        this.Myimage.preserveAspect = true;
                        www2.Dispose();
                        www2 = null;
                    }
                    Resources.UnloadUnusedAssets();
                }
                else
                {
                    Texture2D source = www2.texture;
                    RenderTexture temporary = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
                    RenderTexture active = RenderTexture.active;
                    this.imageEffect.hueShift = 0f;
                    this.imageEffect.renderImage(source, temporary);
                    yield return this.frameEnd;
                    RenderTexture.active = temporary;
                    Texture2D result = new Texture2D(source.width, source.height, TextureFormat.RGBA32, false);
                    result.ReadPixels(new Rect(0f, 0f, source.width, source.height), 0, 0);
                    result.Apply();
                    this.Myimage.sprite = Sprite.Create(result, new Rect(0f, 0f, result.width, result.height), new Vector2(0.5f, 0.5f));
                    RenderTexture.active = active;
                    RenderTexture.ReleaseTemporary(temporary);
                    UnityEngine.Object.Destroy(source);
                    www2.Dispose();
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// One WaitForEndOfFrame instance is shared by both effect paths.
    /// </summary>
    private WaitForEndOfFrame frameEnd = new WaitForEndOfFrame();
}
