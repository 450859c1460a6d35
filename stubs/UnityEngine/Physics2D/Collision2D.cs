// Stand-in for UnityEngine.Collision2D and ContactPoint2D (Unity is not to be had here).
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        // Points from the other collider towards the one that receives the message.
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;

        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
