// Stand-in for Unity UI's canvas and layout parts (no layout pass here): CanvasGroup's alpha and
// flags, the scaler's reference resolution, a scroll view's content. VerticalLayoutGroup only
// marks the object that would stack its children.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
    }
}
