/*
 * Stand-in for the Unity engine: its UI. There is no renderer and no layout engine: components
 * hold what they show, and the layout calls do nothing. A ScrollRect moves its content when its
 * position is set.
 */
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class RectOffset
    {
        public int bottom;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
        public Color color = new Color(0, 0, 0);
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Button : MonoBehaviour
    {
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;

        /// <summary>
        /// 1 is the top, 0 the bottom of the content that reaches past this view.
        /// </summary>
        public float verticalNormalizedPosition
        {
            set
            {
                float scrollHeight = System.Math.Max(0, content.sizeDelta.y - ((RectTransform)transform).sizeDelta.y);
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1 - value) * scrollHeight);
            }
        }
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        public float aspectRatio;
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
        public RectOffset padding = new RectOffset();

        public void CalculateLayoutInputHorizontal()
        {
        }

        public void CalculateLayoutInputVertical()
        {
        }

        public void SetLayoutHorizontal()
        {
        }

        public void SetLayoutVertical()
        {
        }
    }
}
