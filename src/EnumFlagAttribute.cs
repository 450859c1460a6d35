/*
 * A PropertyAttribute marker with no settings; it only tags fields.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute {}
