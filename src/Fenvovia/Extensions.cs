using UnityEngine;

namespace Fenvovia
{
    public static class Extensions
    {
        /// <summary>
        /// Like GetComponent, but a missing component is reported by type and object name. The
        /// result is still null then.
        /// </summary>
        public static T GetComponentOrDie<T>(this GameObject game_object_)
            where T : Component
        {
            T component = game_object_.GetComponent<T>();
            if (component == null)
            {
                D.LogError("Missing " + typeof(T).Name + " on '" + game_object_.name + "'");
            }

            return component;
        }

        public static Color WithAlpha(this Color color_, float alpha_)
        {
            return new Color(color_.r, color_.g, color_.b, alpha_);
        }

        public static Vector3 WithZ(this Vector2 vector_, float z_)
        {
            return new Vector3(vector_.x, vector_.y, z_);
        }
    }
}
