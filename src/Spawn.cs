/*
 * Spawns a burst of Enemy copies, one every spawnRate seconds, at points spaced along an arc of
 * the given radius around this object, and raises OnSpawn for each. Begin starts a burst only when
 * none is running; Update then spawns until the count reaches zero. The gizmo draws the same arc
 * and points that spawning uses.
 */
using UnityEngine;
using Fenvovia;

public class Spawn : MonoBehaviour
{
    [Range(1, 20)]
    public int amount = 5;
    public float spawnRate = 0.2f;
    public float radius = 2.0f;
    [MinMaxSlider(0, 360)]
    public Vector2 range = new Vector2(0, 360);
    public Enemy blueprint;

    [CategoryHeader("Events")]
    public EventHook OnSpawn;

    private Transform _container;
    private bool _running;
    private int _amount;
    private float _cooldown;

    public void Begin(EventBase e_)
    {
        if (_running == false)
        {
            _running = true;
            _amount = amount;
        }
    }

    private void OnEnable()
    {
        _container = Utils.FindGameObjectOrDie("Dynamic Objects").transform;
    }

    private void OnDisable()
    {
    }

    private void Update()
    {
        if (_running == false) return;

        _cooldown = Mathf.Max(_cooldown - Chronos.deltaTime, 0.0f);
        if (_cooldown <= 0.0f)
        {
            _Spawn();
            _amount--;
            // _cooldown is exactly 0 here, clamped above and then tested, so spawns come about
            // spawnRate apart and at most one per frame.
            _cooldown = spawnRate - Mathf.Abs(_cooldown);
        }
        if (_amount <= 0)
        {
            _running = false;
        }
    }

    private void OnDrawGizmos()
    {
        Vector2 angle = range * Mathf.Deg2Rad;
        DrawGizmo.Circle(transform.position, radius, angle.x, angle.y, Color.magenta);

        Vector2 position = transform.position;
        for (int i = 0; i < amount; ++i)
        {
            DrawGizmo.Point(position + _GetLocalPosition(i), 2.0f, Color.yellow);
        }
    }

    private void _Spawn()
    {
        Enemy enemy = Instantiate(blueprint);
        enemy.transform.parent = _container;

        // Indexes run from amount - 1 down to 0.
        Vector2 position = (Vector2)transform.position + _GetLocalPosition(_amount - 1);
        enemy.Spawn(position);

        if (OnSpawn != null)
        {
            EventBase e = new EventBase();
            e.origin = gameObject;
            e.target = enemy.gameObject;
            e.position = position;
            OnSpawn.Invoke(e);
        }
    }

    private Vector2 _GetLocalPosition(int index_)
    {
        float ang_size = Mathf.Abs(range.y - range.x) * Mathf.Deg2Rad;
        // An arc under a full circle uses amount - 1 gaps so both ends get a point; a full circle
        // uses amount gaps so 0° and 360° don't share one. Range 0–180 with 5 gives 45° steps from
        // 0° to 180°, and 0–360 gives 72° steps. With amount 1 on a partial arc, delta is 0 and
        // the point sits at range.x.
        int sub_amount = ang_size < Mathf.PI * 2.0f ? amount - 1 : amount;
        // sub_index grows as the index falls, so spawning moves counterclockwise; angles always
        // increase from range.x because the arc size is taken as an absolute value.
        int sub_index = sub_amount - index_;
        float delta = sub_amount > 0 ? ang_size / sub_amount : 0.0f;
        float range_origin = range.x * Mathf.Deg2Rad;
        float angle = range_origin + (delta * sub_index);
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
    }
}
