// Stand-in for Unity's EventSystems pointer events (no Unity here): the start calls OnPointerUp
// on a slider's IPointerUpHandler components when it lets go of that slider.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
