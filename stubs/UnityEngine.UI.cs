// Stand-in for Unity's UI classes, not Unity itself: only the members that src/ calls.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}
