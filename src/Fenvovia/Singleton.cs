using UnityEngine;

namespace Fenvovia
{
    /// <summary>
    /// Returns the cached instance, otherwise the loaded instance of T found in the scene. Unlike
    /// ScriptableSingleton it never creates one, so Instance is null while none is loaded.
    /// </summary>
    public class Singleton<T> : MonoBehaviour
        where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<T>();
                }

                return _instance;
            }
        }

        public static bool HasInstance
        {
            get
            {
                return Instance != null;
            }
        }
    }
}
