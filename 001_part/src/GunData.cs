/*
 * Gun item data that adds animation atlas and sprite names and a bullet prefab.
 */
using UnityEngine;

public class GunData : ItemData 
{
	public string aniAtlasName;
	public string aniSpriteName;

	public GameObject bullet;
}
