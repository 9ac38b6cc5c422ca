// Stand-in for the Unity engine: a wire's line and a picture. Nothing is drawn; the line keeps its
// colours and points.
namespace UnityEngine
{
    public class LineRenderer : Component
    {
        public Color startColor, endColor;

        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class Sprite : Object
    {
    }
}
