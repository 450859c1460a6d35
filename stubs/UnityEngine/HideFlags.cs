// Stand-in for UnityEngine.HideFlags (Unity is not to be had here).
namespace UnityEngine
{
    [System.Flags]
    public enum HideFlags
    {
        None = 0,
        DontSave = 52,
        HideAndDontSave = 61,
    }
}
