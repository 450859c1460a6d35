using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// The active object of that name; when there is none the name is reported and null returned.
    /// </summary>
    public static GameObject FindGameObjectOrDie(string name_)
    {
        GameObject game_object = GameObject.Find(name_);
        if (game_object == null)
        {
            D.LogError("No active GameObject named '" + name_ + "'");
        }

        return game_object;
    }

    /// <summary>
    /// The items joined for a log line, e.g. [0, 1, 2].
    /// </summary>
    public static string ListToString<T>(List<T> list_)
    {
        if (list_ == null)
        {
            return "null";
        }

        return "[" + string.Join(", ", list_) + "]";
    }
}
