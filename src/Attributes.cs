/*
 * Declares inspector attributes for Unity fields: a category header carrying optional text, and a
 * context marker carrying a context string plus hide and invert flags. Both derive from
 * PropertyAttribute, which Unity passes to a matching property drawer.
 */
using System;
using UnityEngine;

// ------------------------------------------------------------------------
// Inspector Attributes...
// ------------------------------------------------------------------------
[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class CategoryHeaderAttribute : PropertyAttribute {
	public readonly string text;

	/// <summary>
	/// Leaves text null, not empty.
	/// </summary>
	public CategoryHeaderAttribute() {}

	public CategoryHeaderAttribute(string text_) {
		text = text_;
	}
}

[AttributeUsage(
	AttributeTargets.Field | AttributeTargets.Struct |
	AttributeTargets.Property | AttributeTargets.Class,
	Inherited = true
)]
public class ContextAttribute : PropertyAttribute {
	public readonly string context = string.Empty;
	public readonly bool hideInInspector;
	public readonly bool inverted;

	/// <summary>
	/// The hide and invert flags stay false unless one of the longer constructors sets them.
	/// </summary>
	public ContextAttribute(string context_) {
		context = context_;
	}

	public ContextAttribute(string context_, bool hide_in_inspector_) {
		context = context_;
		hideInInspector = hide_in_inspector_;
	}

	public ContextAttribute(string context_, bool hide_in_inspector_, bool inverted_) {
		context = context_;
		hideInInspector = hide_in_inspector_;
		inverted = inverted_;
	}
}
