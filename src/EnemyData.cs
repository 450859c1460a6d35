/*
 * Asset of enemy tuning: type, a wall layer, pursue and dontShoot masks, updateRate and fireRate
 * ranges, a point threshold, search and target distances, and a fire offset.
 */
using UnityEngine;
using Fenvovia;


[CreateAssetMenu(menuName = "VFX/EnemyData")]
public class EnemyData : ScriptableObject
{
	[CategoryHeader("Behaviour")]
	public EnemyType  type;
	public UnityLayer wallLayer;
	public LayerMask  pursueLayers;
	public LayerMask  dontShoot;

	public FloatRange updateRate     = new FloatRange(.2f, .3f);
	public float      pointThreshold = 1.0f;

	public float      searchDistance      = 10f;
	public float      targetDistance      = 5f;
	public float      targetCloseDistance = 2.5f;

	[CategoryHeader("Fire")]
	public FloatRange fireRate        = new FloatRange(1.0f, 2.0f);
	public float      fireOffset      = .2f;
}
