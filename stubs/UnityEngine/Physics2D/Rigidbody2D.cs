// Stand-in for UnityEngine.Rigidbody2D (Unity is not to be had here).
namespace UnityEngine
{
    // A body without gravity, drag or mass: Physics2D.Simulate moves it by its velocity (or to a
    // MovePosition target) and pushes it out of the solid colliders it overlaps.
    public class Rigidbody2D : Component
    {
        private Vector2? _move_target;

        public Vector2 velocity;
        public bool isKinematic;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // Degrees about z, counter-clockwise.
        public float rotation
        {
            get { return transform.rotation.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        public void MovePosition(Vector2 position_) { _move_target = position_; }

        internal void _Step(float step_)
        {
            if (_move_target.HasValue) { position = _move_target.Value; }
            else if (velocity != Vector2.zero) { position += velocity * step_; }
            _move_target = null;
        }
    }
}
