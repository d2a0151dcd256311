/*
 * Plays sounds by name through the scene object named "SoundManager". The static Play finds that
 * object and forwards the name to its instance method. Each known name plays a matching
 * AudioSource assigned in the inspector. An unknown name longer than 10 characters is treated as
 * an audio address: it is downloaded in a coroutine, from a local copy when one exists, and played
 * on a new child AudioSource. Shorter unknown names are ignored.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    public AudioSource click;

    public AudioSource right;

    public AudioSource wrong;

    public AudioSource youareright;

    public AudioSource shortright;

    public AudioSource shortwrong;

    public AudioSource chunxiaofa;

    public AudioSource chunxiaomid;

    public AudioSource chunxiaonear;

    public AudioSource miluo;

    public AudioSource newclick;

    public AudioSource newwrong;

    public AudioSource tips;

    public AudioSource audio;

    public static void Play(string name)
    {
        // Looks the object up by name on every call. If no object with that name exists,
        // GameObject.Find returns null and the call throws.
        GameObject.Find("SoundManager").GetComponent<SoundPlayer>().play(name);
    }


    private void play(string name)
	{
		
		if (name == "click")
		{
			this.click.Play();
			return;
		}
		if (name == "right")
		{
			this.right.Play();
			return;
		}
		if (name == "wrong")
		{
			this.wrong.Play();
			return;
		}
		if (name == "youareright")
		{
			this.youareright.Play();
			return;
		}
		if (name == "shortright")
		{
			this.shortright.Play();
			return;
		}
		if (name == "shortwrong")
		{
			this.shortwrong.Play();
			return;
		}
		if (name == "chunxiaofa")
		{
			this.chunxiaofa.Play();
			return;
		}
		if (name == "chunxiaomid")
		{
			this.chunxiaomid.Play();
			return;
		}
		if (name == "chunxiaonear")
		{
			this.chunxiaonear.Play();
			return;
		}
		if (name == "miluo")
		{
			this.miluo.Play();
			return;
		}
		if (name == "newclick")
		{
			this.newclick.Play();
			return;
		}
		if (name == "newwrong")
		{
			this.newwrong.Play();
			return;
		}
		if (name == "tips")
		{
			this.tips.Play();
			return;
		}
		// Example: "right" (5 characters) matches earlier, while an unknown "beep" (4) is ignored
		// and a full address passes the length test.
		if(name.Length > 10) {
			this.PreloadMusics(name);
			return;
		}
		
	}

    public void PreloadMusics(string mp3_urls)
    {
        base.StartCoroutine(this.AsyncLoadMusic(mp3_urls));
    }

    private IEnumerator AsyncLoadMusic(string mp3_urls)
    {
        WWW www = new WWW(ReplacelocalImg2(mp3_urls));
        yield return www;
        // A failed download is only logged and nothing plays.
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            // Each successful load creates another child object holding its own AudioSource, and
            // this method does not remove it.
            AudioSource audioSource = new GameObject
            {
                transform = 
                {
                    parent = base.transform
                }
            }.AddComponent<AudioSource>();
            // The clip is decoded as WAV whatever the file's extension.
            AudioClip audioClip = www.GetAudioClip(true, true, AudioType.WAV);
            audioSource.clip = audioClip;
            audioSource.Play();
        }
        yield break;
    }

    public string ReplacelocalImg2(string address)
    {
        string localpath = address.Replace("https://", "");
        localpath = localpath.Replace("http://", "");
        string[] url_list = localpath.Split(new char[]
        {
            '/'
        });
        localpath = localpath.Substring(url_list[0].Length);
        // Builds the same host-stripped path as the image loaders, but under the root returned by
        // BaseLogic.
        localpath = GameObject.Find("GameLogic").GetComponent<BaseLogic>().getLocalResource() + localpath;
        if (File.Exists(localpath))
        {
            Debug.Log("ReplacelocalImg2ReplacelocalImg2ReplacelocalImg2");
            return "file://" + localpath;
        }
        Debug.Log("gifPlayergifPlayergifPlayer");
        return address;
    }
}
