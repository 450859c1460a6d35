// Stand-in for UnityEngine's Camera, Renderer, SpriteRenderer and ParticleSystem (Unity is not to be had here): nothing is rendered.
namespace UnityEngine;

public class Camera : Behaviour
{
    /// <summary>The first enabled Camera on an active object tagged "MainCamera" in a loaded scene.</summary>
    public static Camera main => System.Array.Find(FindObjectsOfType<Camera>(), c_ => c_.enabled && c_.CompareTag("MainCamera"));
}

public class Renderer : Component
{
}

public class SpriteRenderer : Renderer
{
    public Color color { get; set; } = Color.white;
}

public class ParticleSystem : Component
{
    private float _duration = 5f;

    public MainModule main => new MainModule { _system = this };

    public struct MainModule
    {
        internal ParticleSystem _system;

        /// <summary>Seconds a cycle lasts (Unity's default 5).</summary>
        public float duration { get => _system._duration; set => _system._duration = value; }
    }
}
