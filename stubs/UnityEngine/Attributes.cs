// Stand-in for UnityEngine's script attributes (Unity is not to be had here): they carry their settings.
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExecuteInEditMode : Attribute { }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public Type m_Type0;

    /// <summary>
    /// Only one type here; Unity's RequireComponent also has constructors for two or three, kept in
    /// m_Type1 and m_Type2.
    /// </summary>
    public RequireComponent(Type requiredComponent_) { m_Type0 = requiredComponent_; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class CreateAssetMenuAttribute : Attribute
{
    public string menuName { get; set; }
}

[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public abstract class PropertyAttribute : Attribute { }

[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public sealed class RangeAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;

    public RangeAttribute(float min_, float max_)
    {
        min = min_;
        max = max_;
    }
}
