// Stand-in for Unity UI Extensions' VertexGradient (no mesh drawing here): only keeps the two
// gradient colours, vertex1 and vertex2.
namespace UnityEngine.UI.Extensions
{
    public class VertexGradient : MonoBehaviour
    {
        public Color vertex1 = Color.white;
        public Color vertex2 = Color.white;
    }
}
