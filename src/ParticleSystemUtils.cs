/*
 * Instantiates an effect prefab under a container and schedules its removal using the duration of
 * the first ParticleSystem found on it or its children.
 */
using UnityEngine;

public static class ParticleSystemUtils
{
    public static ParticleSystem Spawn(GameObject blueprint_, Transform container_, Vector2 position_, Quaternion rotation_, VFXDestroyType destroy_ = VFXDestroyType.Destroy)
    {
        if (blueprint_ != null)
        {
            GameObject go = Object.Instantiate(blueprint_, position_, rotation_);
            if (go != null)
            {
                // Keeping the blueprint's name avoids the (Clone) suffix; setting parent this way
                // keeps the world position.
                go.name = blueprint_.name;
                go.transform.parent = container_;
                ParticleSystem part_sys = go.GetComponentInChildren<ParticleSystem>();
                if (part_sys)
                {
                    // Destroy removes the spawned object after the main duration, and
                    // DestroyContainer removes the whole container instead. Any other value leaves
                    // both in place.
                    switch (destroy_)
                    {
                        case VFXDestroyType.Destroy:
                            Object.Destroy(go, part_sys.main.duration);
                            break;
                        case VFXDestroyType.DestroyContainer:
                            if (container_ != null)
                                Object.Destroy(container_.gameObject, part_sys.main.duration);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    D.LogWarning("ParticleSystemUtils: no particle system found on blueprint");
                }
                // Without a particle system the object is still created and kept, but null is
                // returned, as it is for a null blueprint.
                return part_sys;
            }
        }
        return null;
    }
}
