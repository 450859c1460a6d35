/*
 * Asset holding an actor's spawn sound, movement tuning and arena range, set in the inspector.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "VFX/ActorData")]
public class ActorData : ScriptableObject
{
	public AudioData spawnSFX;

	[CategoryHeader("Movement")]
	public float speed        = .2f;
	public float acceleration = .2f;
	public float friction     = .1f;

	[CategoryHeader("Limits")]
	public float arenaRange = 100f;
}
