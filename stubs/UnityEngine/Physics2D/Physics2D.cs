// Stand-in for UnityEngine.Physics2D (Unity is not to be had here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Plain 2D physics: bodies move by velocity or MovePosition, overlapping pairs get trigger and
    // collision messages, solid overlaps push the bodies apart, and rays and circles can be cast.
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool queriesHitTriggers = true;

        private static readonly HashSet<(int, int)> _ignored_pairs = new HashSet<(int, int)>();
        private static readonly int[] _ignored_layers = new int[32];
        // Trigger pairs that overlapped after the last step, by ordered instance ids.
        private static Dictionary<(int, int), (Collider2D, Collider2D)> _triggers = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        internal static void ResetWorld()
        {
            _ignored_pairs.Clear();
            Array.Clear(_ignored_layers, 0, 32);
            _triggers.Clear();
            queriesHitTriggers = true;
        }

        // --- ignore rules

        private static (int, int) _Key(Collider2D a_, Collider2D b_)
        {
            int a = a_.GetInstanceID(), b = b_.GetInstanceID();
            return a < b ? (a, b) : (b, a);
        }

        public static void IgnoreCollision(Collider2D a_, Collider2D b_, bool ignore_ = true)
        {
            if (ignore_) { _ignored_pairs.Add(_Key(a_, b_)); } else { _ignored_pairs.Remove(_Key(a_, b_)); }
        }

        public static bool GetIgnoreCollision(Collider2D a_, Collider2D b_) { return _ignored_pairs.Contains(_Key(a_, b_)); }

        public static void IgnoreLayerCollision(int layer1_, int layer2_, bool ignore_ = true)
        {
            if (ignore_)
            {
                _ignored_layers[layer1_] |= 1 << layer2_;
                _ignored_layers[layer2_] |= 1 << layer1_;
            }
            else
            {
                _ignored_layers[layer1_] &= ~(1 << layer2_);
                _ignored_layers[layer2_] &= ~(1 << layer1_);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1_, int layer2_) { return (_ignored_layers[layer1_] & (1 << layer2_)) != 0; }

        // --- the step

        public static void Simulate(float step_)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) { body._Step(step_); }

            var colliders = _Colliders();
            var triggers = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            var touching = new List<(Collider2D, Collider2D, Vector2)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i].Item1, b = colliders[j].Item1;
                    Rigidbody2D body_a = a.attachedRigidbody, body_b = b.attachedRigidbody;
                    if ((body_a == null && body_b == null) || body_a == body_b) { continue; }
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || GetIgnoreCollision(a, b)) { continue; }
                    if (!_Overlap(colliders[i].Item2, colliders[j].Item2, out Vector2 normal, out float depth)) { continue; }

                    if (a.isTrigger || b.isTrigger)
                    {
                        var key = _Key(a, b);
                        triggers[key] = (a, b);
                        if (!_triggers.ContainsKey(key)) { entered.Add((a, b)); }
                        continue;
                    }
                    touching.Add((a, b, normal));
                    // Overlaps are undone by moving positions directly, split evenly between two
                    // movable bodies whatever their mass, with velocities left unchanged; Unity's
                    // solver weighs mass and changes velocity.
                    _Separate(body_a, body_b, normal * depth);
                }
            }

            var exited = _triggers.Where(p_ => !triggers.ContainsKey(p_.Key)).Select(p_ => p_.Value).ToList();
            _triggers = triggers;

            // A pair whose collider was destroyed ends silently; disabled or inactive ones get their exit.
            foreach (var (a, b) in exited)
            {
                if (a != null && b != null) { _Send(a, "OnTriggerExit2D", b); _Send(b, "OnTriggerExit2D", a); }
            }
            // Only OnTriggerEnter2D, OnTriggerExit2D and OnCollisionStay2D are sent in this stub;
            // Unity also sends OnTriggerStay2D each step a trigger pair overlaps, and
            // OnCollisionEnter2D and OnCollisionExit2D when solid contact starts and ends.
            foreach (var (a, b) in entered) { _Send(a, "OnTriggerEnter2D", b); _Send(b, "OnTriggerEnter2D", a); }
            foreach (var (a, b, normal) in touching)
            {
                _Send(a, "OnCollisionStay2D", _Collision(b, normal));
                _Send(b, "OnCollisionStay2D", _Collision(a, Vector2.zero - normal));
            }
        }

        private static void _Send(Collider2D to_, string message_, object value_)
        {
            if (to_ != null) { to_.gameObject.SendMessage(message_, value_); }
        }

        private static Collision2D _Collision(Collider2D other_, Vector2 normal_)
        {
            // Only the contact normal and the other collider are set here; Unity's Collision2D
            // also carries contact points, relative velocity and the rigidbodies.
            var contact = new ContactPoint2D { normal = normal_ };
            return new Collision2D { collider = other_, contacts = new[] { contact } };
        }

        // Pushes movable bodies apart by push_ (which points towards a's body).
        private static void _Separate(Rigidbody2D a_, Rigidbody2D b_, Vector2 push_)
        {
            bool move_a = a_ != null && !a_.isKinematic, move_b = b_ != null && !b_.isKinematic;
            float share = move_a && move_b ? 0.5f : 1f;
            if (move_a) { a_.position += push_ * share; }
            if (move_b) { b_.position -= push_ * share; }
        }

        private static List<(Collider2D, Shape2D)> _Colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c_ => c_.enabled).Select(c_ => (c_, c_._Shape())).ToList();
        }

        // --- overlap of two shapes: normal points from b towards a, depth is the penetration

        private static bool _Overlap(Shape2D a_, Shape2D b_, out Vector2 normal_, out float depth_)
        {
            if (a_.circle && b_.circle)
            {
                Vector2 d = a_.center - b_.center;
                float dist = d.magnitude;
                normal_ = dist > 1e-6f ? d / dist : Vector2.up;
                depth_ = a_.radius + b_.radius - dist;
                return depth_ > 0f;
            }
            if (a_.circle || b_.circle)
            {
                bool a_round = a_.circle;
                Shape2D round = a_round ? a_ : b_, box = a_round ? b_ : a_;
                Vector2 n = _BoxNormal(box, round.center, out float outside);
                depth_ = round.radius - outside;
                normal_ = a_round ? n : -n;
                return depth_ > 0f;
            }
            float dx = Mathf.Min(a_.max.x - b_.min.x, b_.max.x - a_.min.x);
            float dy = Mathf.Min(a_.max.y - b_.min.y, b_.max.y - a_.min.y);
            Vector2 between = a_.center - b_.center;
            normal_ = dx < dy ? new Vector2(Mathf.Sign(between.x), 0f) : new Vector2(0f, Mathf.Sign(between.y));
            depth_ = Mathf.Min(dx, dy);
            return dx > 0f && dy > 0f;
        }

        // Outward normal of the box towards p_, and p_'s signed distance from the box (negative
        // inside).
        private static Vector2 _BoxNormal(Shape2D box_, Vector2 p_, out float distance_)
        {
            Vector2 nearest = new Vector2(Mathf.Clamp(p_.x, box_.min.x, box_.max.x), Mathf.Clamp(p_.y, box_.min.y, box_.max.y));
            Vector2 d = p_ - nearest;
            distance_ = d.magnitude;
            if (distance_ > 0f) { return d / distance_; }
            // Inside: out through the nearest side.
            float left = p_.x - box_.min.x, right = box_.max.x - p_.x, down = p_.y - box_.min.y, up = box_.max.y - p_.y;
            float least = Mathf.Min(Mathf.Min(left, right), Mathf.Min(down, up));
            distance_ = -least;
            if (least == left) { return Vector2.left; }
            if (least == right) { return Vector2.right; }
            return least == down ? Vector2.down : Vector2.up;
        }

        // --- casts

        public static RaycastHit2D Raycast(Vector2 origin_, Vector2 direction_, float distance_ = Mathf.Infinity, int layerMask_ = DefaultRaycastLayers)
        {
            var hits = _Cast(origin_, 0f, direction_, distance_, layerMask_);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin_, Vector2 direction_, float distance_ = Mathf.Infinity, int layerMask_ = DefaultRaycastLayers)
        {
            return _Cast(origin_, 0f, direction_, distance_, layerMask_);
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin_, float radius_, Vector2 direction_, float distance_ = Mathf.Infinity, int layerMask_ = DefaultRaycastLayers)
        {
            return _Cast(origin_, radius_, direction_, distance_, layerMask_);
        }

        // Every collider in the mask met by a circle (radius 0: a ray) swept from origin along
        // direction for distance, nearest first.
        private static RaycastHit2D[] _Cast(Vector2 origin_, float radius_, Vector2 direction_, float distance_, int mask_)
        {
            Vector2 dir = direction_.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var (collider, shape) in _Colliders())
            {
                if ((mask_ & (1 << collider.gameObject.layer)) == 0 || (collider.isTrigger && !queriesHitTriggers)) { continue; }
                if (!_Sweep(shape, origin_, radius_, dir, out float t) || t > distance_) { continue; }
                // Hits carry only the collider and the distance; Unity's RaycastHit2D also gives
                // the point, normal and fraction of each hit.
                hits.Add(new RaycastHit2D { collider = collider, distance = t });
            }
            return hits.OrderBy(h_ => h_.distance).ToArray();
        }

        // First t >= 0 at which a circle at o_ + d_ * t touches the shape (a start inside gives 0).
        // A box grown by r_ is two crossed boxes and four corner circles.
        private static bool _Sweep(Shape2D s_, Vector2 o_, float r_, Vector2 d_, out float t_)
        {
            if (s_.circle) { return _RayCircle(s_.center, s_.radius + r_, o_, d_, out t_); }
            t_ = float.PositiveInfinity;
            Vector2 wide = new Vector2(r_, 0f), tall = new Vector2(0f, r_);
            _Nearer(_RayBox(s_.min - wide, s_.max + wide, o_, d_, out float t), t, ref t_);
            _Nearer(_RayBox(s_.min - tall, s_.max + tall, o_, d_, out t), t, ref t_);
            foreach (var corner in new[] { s_.min, s_.max, new Vector2(s_.min.x, s_.max.y), new Vector2(s_.max.x, s_.min.y) })
            {
                _Nearer(_RayCircle(corner, r_, o_, d_, out t), t, ref t_);
            }
            return !float.IsInfinity(t_);
        }

        private static void _Nearer(bool hit_, float t_, ref float best_t_)
        {
            if (hit_ && t_ < best_t_) { best_t_ = t_; }
        }

        private static bool _RayBox(Vector2 min_, Vector2 max_, Vector2 o_, Vector2 d_, out float t_)
        {
            t_ = 0f;
            float t_exit = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? o_.x : o_.y, d = axis == 0 ? d_.x : d_.y;
                float lo = axis == 0 ? min_.x : min_.y, hi = axis == 0 ? max_.x : max_.y;
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) { return false; }
                    continue;
                }
                float t0 = (lo - o) / d, t1 = (hi - o) / d;
                if (t0 > t1) { (t0, t1) = (t1, t0); }
                t_ = Mathf.Max(t_, t0);
                t_exit = Mathf.Min(t_exit, t1);
            }
            return t_ <= t_exit;
        }

        private static bool _RayCircle(Vector2 c_, float r_, Vector2 o_, Vector2 d_, out float t_)
        {
            Vector2 m = o_ - c_;
            t_ = 0f;
            float c = Vector2.Dot(m, m) - r_ * r_;
            if (c <= 0f) { return true; }
            float b = Vector2.Dot(m, d_), disc = b * b - c;
            if (b >= 0f || disc < 0f) { return false; }
            t_ = -b - Mathf.Sqrt(disc);
            return true;
        }
    }
}
