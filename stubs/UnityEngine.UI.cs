// Stand-in for Unity's UI graphics (UnityEngine.UI), not Unity itself: Graphic, Image, RawImage and
// Text keep their state; there is no renderer. The input module hit-tests enabled raycast targets.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        static readonly Material defaultMaterial = new Material((Shader)null);
        public Color color = new Color(1f, 1f, 1f);
        public Material material = defaultMaterial;
        public bool raycastTarget = true;
        public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }
}
