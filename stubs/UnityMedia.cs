// Stand-in for Unity's media types, not Unity itself: WWW (file:// reads the file, http(s):// makes
// a real GET), textures whose size comes from the PNG, GIF or JPEG header, sprites, materials,
// shaders, renderers, cameras, audio and the web camera. There is no renderer: pixels are blank,
// and EncodeToPNG writes a real PNG of the texture's size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task download;
        byte[] data;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                try
                {
                    data = File.ReadAllBytes(url.Substring("file://".Length));
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            }
            else if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                download = Task.Run(async () =>
                {
                    try
                    {
                        data = await client.GetByteArrayAsync(url);
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                    }
                });
            }
            else
            {
                error = "Cannot resolve the address " + url;
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return download == null || download.IsCompleted; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                LoadImageIntoTexture(t);
                return t;
            }
        }

        /// <summary>Sizes the texture as the image; bytes that are no image give 8×8, as in Unity.</summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            int[] size = ImageSize(bytes) ?? new[] { 8, 8 };
            tex.width = size[0];
            tex.height = size[1];
        }

        /// <summary>
        /// All three arguments are ignored and the bytes are never decoded. The clip only takes the
        /// URL as its name, whereas Unity builds real audio data.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            return new AudioClip { name = url };
        }

        /// <summary>
        /// The body is empty, so nothing is stopped or freed, whereas Unity's Dispose stops the
        /// request.
        /// </summary>
        public void Dispose() { }

        static int[] ImageSize(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return new[] { b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
            }
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                return new[] { b[6] | b[7] << 8, b[8] | b[9] << 8 };
            }
            for (int i = 2; b.Length > 1 && b[0] == 0xFF && b[1] == 0xD8 && i + 8 < b.Length; i += 2 + (b[i + 2] << 8 | b[i + 3]))
            {
                int marker = b[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return new[] { b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6] };
                }
            }
            return null;
        }
    }

    public enum TextureFormat { RGB24, RGBA32 }
    public enum FilterMode { Point }
    public enum RenderTextureFormat { ARGB32 }
    public enum RenderTextureReadWrite { sRGB }
    public enum AudioType { WAV }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public FilterMode filterMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        /// <summary>Reading the screen outside the frame's end gives Unity's error; there are no pixels to read.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (RenderTexture.active == null && !PlayerLoop.frameEnd)
            {
                Debug.LogError("ReadPixels was called to read pixels from system frame buffer, while not inside drawing frame.");
            }
        }

        /// <summary>
        /// The body is empty because there are no pixels to upload, whereas Unity copies pixel
        /// changes to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>A real PNG of the texture's size; the pixels are blank.</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int rowLength = 1 + width * (alpha ? 4 : 3);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[rowLength];
                for (int y = 0; y < height; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int value)
        {
            b[at] = (byte)(value >> 24);
            b[at + 1] = (byte)(value >> 16);
            b[at + 2] = (byte)(value >> 8);
            b[at + 3] = (byte)value;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] b = new byte[12 + data.Length];
            BigEndian(b, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                b[4 + i] = (byte)type[i];
            }
            Array.Copy(data, 0, b, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BigEndian(b, 8 + data.Length, (int)~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            return new RenderTexture { width = width, height = height };
        }

        /// <summary>
        /// Nothing is pooled or released here, unlike Unity's pool of temporary render textures.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
    }

    public class WebCamTexture : Texture
    {
        /// <summary>Set by the host's part.</summary>
        public static WebCamDevice[] devices = new WebCamDevice[0];
        public string deviceName = "";
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Both Blit overloads leave dest unchanged, whereas Unity draws source into it, through
        /// mat when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The bounds are fixed at 100 pixels per unit and centred at zero whatever the pivot,
        /// since Create drops the pivot. Unity offsets the bounds by the pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    /// <summary>Shader.Find finds the shaders that the host's part registers.</summary>
    public class Shader : Object
    {
        static readonly HashSet<string> shaders = new HashSet<string>();

        public static void Register(string name) { shaders.Add(name); }

        public static Shader Find(string name) { return shaders.Contains(name) ? new Shader { name = name } : null; }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            mainTexture = source.mainTexture;
        }

        public Shader shader { get; private set; }
        public int renderQueue = 3000;
        public Texture mainTexture;
        /// <summary>
        /// The call is ignored, so no shader property changes, unlike in Unity.
        /// </summary>
        public void SetFloat(string name, float value) { }
    }

    public class Renderer : Component
    {
        Material instance;
        /// <summary>
        /// A renderer without a material gets a new one with no shader, whereas Unity gives a copy
        /// of the shared material.
        /// </summary>
        public Material material { get { return instance ?? (instance = new Material((Shader)null)); } set { instance = value; } }
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public int positionCount { get { return positions.Count; } }
        public void SetColors(Color start, Color end) { }
        public void SetWidth(float start, float end) { }

        public void SetVertexCount(int count)
        {
            while (positions.Count < count) positions.Add(Vector3.zero);
            if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                // The camera is found by the object name "Main Camera", whereas Unity looks for
                // the first enabled camera tagged MainCamera.
                GameObject go = GameObject.Find("Main Camera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        /// <summary>A screen-space camera: world units are screen pixels.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class AudioClip : Object { }

    /// <summary>Play prints "sound &lt;object name&gt;", what the host hears.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { Console.WriteLine("sound " + gameObject.name); }
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }
}
