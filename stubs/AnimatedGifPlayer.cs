// Stand-in for the AnimatedGifPlayer asset (OldMoatGames), written from its callers: reads the GIF
// from a local path or a URL, takes its size, frame count and frame delays from the file, advances
// the frames in Update while playing, stops at the last frame unless Loop, and enables its
// RawImage after loading when asked. There is no renderer: the frames are not decoded.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace OldMoatGames
{
    public class AnimatedGifPlayer : MonoBehaviour
    {
        public string FileName = "";
        public bool Loop = true;
        public bool AutoPlay = true;
        public int CurrentFrame { get; private set; }
        List<float> delays;
        bool playing;
        float elapsed;

        public void Init(bool showAfterLoad)
        {
            CurrentFrame = 0;
            delays = null;
            playing = AutoPlay;
            StartCoroutine(Load(showAfterLoad));
        }

        public void Play() { playing = true; }

        public void Pause() { playing = false; }

        IEnumerator Load(bool showAfterLoad)
        {
            WWW www = new WWW(FileName.Contains("://") ? FileName : "file://" + FileName);
            yield return www;
            byte[] b = www.bytes;
            if (!string.IsNullOrEmpty(www.error) || b.Length < 13 || b[0] != 'G' || b[1] != 'I' || b[2] != 'F')
            {
                Debug.Log("gif not loaded: " + FileName + " " + www.error);
                yield break;
            }
            delays = Frames(b);
            Texture2D frame = new Texture2D(2, 2);
            www.LoadImageIntoTexture(frame);
            GetComponent<RawImage>().texture = frame;
            if (showAfterLoad)
            {
                GetComponent<RawImage>().enabled = true;
            }
        }

        /// <summary>The delay of each frame, in seconds (a zero delay plays as 0.1 s).</summary>
        static List<float> Frames(byte[] b)
        {
            List<float> frames = new List<float>();
            float delay = 0f;
            int i = 13 + ((b[10] & 0x80) != 0 ? 3 << ((b[10] & 7) + 1) : 0);
            while (i < b.Length && b[i] != 0x3B)
            {
                if (b[i] == 0x21)
                {
                    if (b[i + 1] == 0xF9)
                    {
                        delay = (b[i + 4] | b[i + 5] << 8) / 100f;
                    }
                    i = SkipBlocks(b, i + 2);
                }
                else if (b[i] == 0x2C)
                {
                    int packed = b[i + 9];
                    i += 10 + ((packed & 0x80) != 0 ? 3 << ((packed & 7) + 1) : 0);
                    i = SkipBlocks(b, i + 1);
                    frames.Add(delay > 0f ? delay : 0.1f);
                    delay = 0f;
                }
                else
                {
                    break;
                }
            }
            return frames;
        }

        static int SkipBlocks(byte[] b, int i)
        {
            while (i < b.Length && b[i] != 0)
            {
                i += b[i] + 1;
            }
            return i + 1;
        }

        void Update()
        {
            if (!playing || delays == null || delays.Count < 2)
            {
                return;
            }
            elapsed += Time.deltaTime;
            while (playing && elapsed >= delays[CurrentFrame])
            {
                elapsed -= delays[CurrentFrame];
                if (CurrentFrame < delays.Count - 1)
                {
                    CurrentFrame++;
                }
                else if (Loop)
                {
                    CurrentFrame = 0;
                }
                else
                {
                    playing = false;
                }
            }
        }
    }
}
