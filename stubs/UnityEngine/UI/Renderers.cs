// Stand-in for the Unity engine's renderers, Material and the legacy Animation component: they
// hold their state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;
        public Material material
        {
            get { return _material ?? (_material = new Material { name = "Material (Instance)" }); }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> _positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public float startWidth = 1f;
        public float endWidth = 1f;

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }
    }

    // Play records the clip's name; it plays until Stop (no clip data to run out).
    public class Animation : Behaviour
    {
        string _playing;

        public bool IsPlaying(string name) { return _playing == name; }

        public bool Play(string animation) { _playing = animation; return true; }
        public void Stop() { _playing = null; }
    }
}
