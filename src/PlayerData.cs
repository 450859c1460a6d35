/*
 * Asset with the player's aim offset and fire rate values.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "VFX/PlayerData")]
public class PlayerData : ScriptableObject
{
	[CategoryHeader("Aim")]
	public float aimOffset = .35f;

	[CategoryHeader("Fire")]
	public float fireRate = .1f;
}
