// Stand-in for the Unity engine's Texture2D (holds nothing), Sprite (its rect) and Handheld.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }

        // Nothing reads the pixels or the size: data is taken as loaded.
        public bool LoadImage(byte[] data) { return data != null; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }
}
