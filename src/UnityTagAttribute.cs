/*
 * Inspector attribute whose one setting, whether none may be chosen, defaults to false.
 */
using UnityEngine;

public class UnityTagAttribute : PropertyAttribute {
	public readonly bool allowSelectingNone;

	public UnityTagAttribute(bool allow_selecting_none_ = false) {
		allowSelectingNone = allow_selecting_none_;
	}
}
