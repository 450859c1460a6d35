/*
 * Asset of bullet tuning: layers it damages, speed, range, base damage, and a falloff curve paired
 * with the falloffDamage flag.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "VFX/BulletData")]
public class BulletData : ScriptableObject
{
	public LayerMask       damageLayers;

	[CategoryHeader("Movement")]
	public float speed = 22f;
	public float range = 8f;

	[CategoryHeader("Interaction")]
	public float           damage = .2f;
	public bool            falloffDamage;
	
	[Context("falloffDamage")]
	public AnimationCurve  falloffCurve;
}
