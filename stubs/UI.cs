// Stands in for Unity's UI (UnityEngine.UI): components hold their values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        // No renderer to fade: the alpha is set at once.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            color.a = alpha;
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public void SetNativeSize() { }
    }

    // onClick: the method of its screen that a press calls, with its argument ("onSteer 4"), set
    // in the prefab as Unity's persistent onClick listener is.
    public class Button : MonoBehaviour
    {
        public string onClick;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }
}
