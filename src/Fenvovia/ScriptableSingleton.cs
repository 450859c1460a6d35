/*
 * Lazily provides one instance of a ScriptableObject type: a loaded object of that type if one is
 * found, otherwise a new hidden one that is not saved.
 */
using UnityEngine;

namespace Fenvovia
{
    public class ScriptableSingleton<T> : ScriptableObject
        where T : ScriptableObject
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                // Unity's bool test treats a destroyed object as missing, so it is looked up
                // again.
                if (!_instance)
                {
                    _instance = FindObjectOfType<T>();
                }

                if (!_instance)
                {
                    _instance = CreateInstance<T>();
                    _instance.hideFlags = HideFlags.HideAndDontSave;
                }

                return _instance;
            }
        }
    }
}
