// Stand-in for UnityEngine's Transform (Unity is not to be had here).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Vector3 _local_position;
    internal Quaternion _local_rotation = Quaternion.identity;
    internal Vector3 _local_scale = Vector3.one;
    internal Transform _parent;
    internal readonly List<Transform> _children = new List<Transform>();

    // --- placement

    public Vector3 localPosition { get => _local_position; set => _local_position = value; }
    public Quaternion localRotation { get => _local_rotation; set => _local_rotation = value; }
    public Vector3 localScale { get => _local_scale; set => _local_scale = value; }

    public Vector3 position
    {
        get => _parent == null ? _local_position : _parent.TransformPoint(_local_position);
        set => _local_position = _parent == null ? value : _parent.InverseTransformPoint(value);
    }

    public Quaternion rotation
    {
        get => _parent == null ? _local_rotation : _parent.rotation * _local_rotation;
        set => _local_rotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    /// <summary>
    /// Read only in this stub; Unity's Transform.eulerAngles can also be set.
    /// </summary>
    public Vector3 eulerAngles { get => rotation.eulerAngles; }
    public Vector3 lossyScale => _parent == null ? _local_scale : Vector3.Scale(_parent.lossyScale, _local_scale);

    public Vector3 TransformPoint(Vector3 point_)
    {
        Vector3 p = _local_position + _local_rotation * Vector3.Scale(_local_scale, point_);
        return _parent == null ? p : _parent.TransformPoint(p);
    }

    public Vector3 InverseTransformPoint(Vector3 point_)
    {
        Vector3 p = _parent == null ? point_ : _parent.InverseTransformPoint(point_);
        return _Divide(Quaternion.Inverse(_local_rotation) * (p - _local_position), _local_scale);
    }

    private static Vector3 _Divide(Vector3 a_, Vector3 b_)
    {
        return new Vector3(b_.x == 0f ? a_.x : a_.x / b_.x, b_.y == 0f ? a_.y : a_.y / b_.y, b_.z == 0f ? a_.z : a_.z / b_.z);
    }

    // --- hierarchy

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public int childCount => _children.Count;
    public Transform GetChild(int index_) => _children[index_];
    public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

    /// <summary>The object and its children move into the parent's scene or prefab.</summary>
    public void SetParent(Transform parent_, bool worldPositionStays_ = true)
    {
        if (!parent_) { parent_ = null; }
        for (Transform t = parent_; t != null; t = t._parent)
        {
            if (t == this) { return; }
        }
        if (parent_ == _parent || _game_object._destroyed) { return; }
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        GameObject go = gameObject;
        if (_parent != null) { _parent._children.Remove(this); } else { go._scene._roots.Remove(go); }
        _parent = parent_;
        if (parent_ == null) { go._scene._roots.Add(go); }
        else
        {
            parent_._children.Add(this);
            _SetScene(parent_.gameObject._scene);
        }
        if (worldPositionStays_)
        {
            position = pos;
            rotation = rot;
            _local_scale = _Divide(scale, parent_ != null ? parent_.lossyScale : Vector3.one);
        }
        Engine._Sync(go);
    }

    private void _SetScene(SceneData scene_)
    {
        gameObject._scene = scene_;
        _children.ForEach(c_ => c_._SetScene(scene_));
    }
}
