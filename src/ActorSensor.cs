using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects in layers that are inside its trigger collider. An object destroyed while
/// inside stays in the list, reading as null, unless its exit arrives.
/// </summary>
public class ActorSensor : MonoBehaviour {
	public LayerMask layers;

	private List<GameObject> _list = new List<GameObject>();

	public List<GameObject> list { get {return _list;} }

	public bool hasTargets { get {return _list.Count > 0;} }

	private void OnTriggerEnter2D(Collider2D other_) {
		var other = other_.gameObject;

		if ((layers.value & (1 << other.layer)) == 0) {
			return;
		}

		_list.Add(other);
	}

	private void OnTriggerExit2D(Collider2D other_) {
		// One entry is removed per exit, so an object with two colliders inside stays until both
		// have left.
		_list.Remove(other_.gameObject);
	}
}
