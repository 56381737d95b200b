using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hero's animations. Init builds the rig (the SmoothMoves prefab under Resources/Animations)
/// as a child: the standard rig of the chosen clone, or the polymorph rig while polymorphed. On the
/// standard rig the head, hair and torso pictures are swapped from defaultID to currentID of the
/// clone's atlas, and the worn armor and wielded weapon replace the "empty" hat and weapon
/// pictures. Clip user triggers drive the hero: AttackImpact calls OnAttackImpactSpawn, ThrowSpawn
/// OnThrowSpawn, BulletSpawn OnBulletSpawn, and the base tags (AttackEnd, SpecialEnd, TeleportEnd,
/// DeathEnd) send the finish messages.
/// </summary>
public class HeroAnimationManager : BaseAnimManager
{
	/// <summary>
	/// The rig prefab in use; its name is saved as the hero's skin.
	/// </summary>
	public GameObject HeroAnimationPrefab;
	public string standardPrefabName = string.Empty;
	public bool isPolymorphed;

	public string atlasName = string.Empty;
	public string defaultID = "A";
	public string currentID = "A";
	public bool longHair;
	public bool useTorso = true;
	public bool useFrontHair = true;

	private GameObject heroAnimationObject;

	/// <summary>
	/// Builds the rig. Without a saved standard rig the prefab's own rig is the standard one.
	/// </summary>
	public void Init()
	{
		if(standardPrefabName == string.Empty)
		{
			standardPrefabName = HeroAnimationPrefab.name;
		}
		if(!isPolymorphed)
		{
			HeroAnimationPrefab = LoadAnimation(standardPrefabName);
		}
		BuildAnimationObject();
	}

	/// <summary>
	/// Chooses the clone's rig and look. With applyNow the rig is rebuilt at once, unless the hero
	/// is polymorphed, in which case the new look shows when the polymorph ends.
	/// </summary>
	public void SetStandardAnimation(string prefabName, string atlasName, string defaultID, string currentID, bool longHair, bool useTorso, bool useFrontHair, bool applyNow)
	{
		standardPrefabName = prefabName;
		this.atlasName = atlasName;
		this.defaultID = defaultID;
		this.currentID = currentID;
		this.longHair = longHair;
		this.useTorso = useTorso;
		this.useFrontHair = useFrontHair;

		if(applyNow && !isPolymorphed)
		{
			HeroAnimationPrefab = LoadAnimation(standardPrefabName);
			BuildAnimationObject();
		}
	}

	public void SetPolymorphedAnimation(string prefabName)
	{
		isPolymorphed = true;
		HeroAnimationPrefab = LoadAnimation(prefabName);
		BuildAnimationObject();
	}

	/// <summary>
	/// Ends a polymorph: back to the standard rig.
	/// </summary>
	public void SetDefaultAnimation()
	{
		isPolymorphed = false;
		HeroAnimationPrefab = LoadAnimation(standardPrefabName);
		BuildAnimationObject();
	}

	/// <summary>
	/// Restores the rig's pictures, then applies the clone's head pictures and the equipped armor
	/// and weapon. A polymorph rig keeps its own pictures.
	/// </summary>
	public void SetHeadWeaponsAndArmor()
	{
		if(boneAnimation == null)
		{
			return;
		}

		boneAnimation.RestoreTextures();
		if(isPolymorphed)
		{
			return;
		}

		if(useTorso)
		{
			boneAnimation.SwapTexture(atlasName, "F_torso" + defaultID, atlasName, "F_torso" + currentID);
		}
		boneAnimation.SwapTexture(atlasName, "F_head" + defaultID, atlasName, "F_head" + currentID);
		boneAnimation.SwapTexture(atlasName, "B_head" + defaultID, atlasName, "B_head" + currentID);
		if(useFrontHair)
		{
			boneAnimation.SwapTexture(atlasName, "F_hair" + defaultID, atlasName, "F_hair" + currentID);
		}
		boneAnimation.SwapTexture(atlasName, "B_hair" + defaultID, atlasName, "B_hair" + currentID);
		if(longHair)
		{
			boneAnimation.SwapTexture(atlasName, "hair2" + defaultID, atlasName, "hair2" + currentID);
		}

		HeroInstance hero = GetComponent<HeroInstance>();
		if(hero.armor != null && hero.armor.amount > 0 && hero.armor.itemData != null)
		{
			ArmorData armorData = (ArmorData)hero.armor.itemData;
			boneAnimation.SwapTexture("HatF_atlas", "empty", armorData.aniAtlasNameFront, armorData.aniSpriteName);
			boneAnimation.SwapTexture("HatB_atlas", "empty", armorData.aniAtlasNameBack, armorData.aniSpriteName);
		}
		if(hero.weapon != null && hero.weapon.amount > 0 && hero.weapon.itemData != null)
		{
			WeaponData weaponData = (WeaponData)hero.weapon.itemData;
			boneAnimation.SwapTexture("Weapon_atlas", "empty", weaponData.aniAtlasName, weaponData.aniSpriteName);
		}
	}

	/// <summary>
	/// Clip "Front Attack" or "Back Attack"; its AttackImpact trigger applies the weapon's impact
	/// and AttackEnd finishes the attack.
	/// </summary>
	public void PlayAttackAnimation()
	{
		PlayFacingAction("Attack");
	}

	public void PlayDamagedAnimation()
	{
		PlayFacingAction("Damage");
	}

	/// <summary>
	/// Potions and throwables aimed elsewhere are thrown ("Throw": ThrowSpawn launches the
	/// throwable, whose landing finishes the animation), guns are fired ("Shoot": BulletSpawn fires
	/// the bullet, whose impact finishes it); anything else, or an item used on the hero, is "Use".
	/// </summary>
	public void PlayItemAnimation(ItemType itemType)
	{
		HeroInstance hero = GetComponent<HeroInstance>();
		switch(itemType)
		{
		case ItemType.Potion:
		case ItemType.Throwable:
			PlayFacingAction(hero.itemTarget == gameObject ? "Use" : "Throw");
			break;
		case ItemType.Gun:
			PlayFacingAction("Shoot");
			break;
		default:
			PlayFacingAction("Use");
			break;
		}
	}

	public override void animationTrigger(SmoothMoves.UserTriggerEvent triggerEvent)
	{
		if(this == null || gameObject == null)
		{
			return;
		}
		switch(triggerEvent.tag)
		{
		case "AttackImpact":
			SendMessage("OnAttackImpactSpawn", SendMessageOptions.DontRequireReceiver);
			break;
		case "ThrowSpawn":
			SendMessage("OnThrowSpawn", SendMessageOptions.DontRequireReceiver);
			break;
		case "BulletSpawn":
			SendMessage("OnBulletSpawn", SendMessageOptions.DontRequireReceiver);
			break;
		default:
			base.animationTrigger(triggerEvent);
			break;
		}
	}

	/// <summary>
	/// The look, as "key : value" pairs for the global save.
	/// </summary>
	public string SerializeToString()
	{
		string ret = "standardPrefabName : " + standardPrefabName + ", ";
		ret += "isPolymorphed : " + isPolymorphed + ", ";
		ret += "atlasName : " + atlasName + ", ";
		ret += "defaultID : " + defaultID + ", ";
		ret += "currentID : " + currentID + ", ";
		ret += "longHair : " + longHair + ", ";
		ret += "useTorso : " + useTorso + ", ";
		ret += "useFrontHair : " + useFrontHair;
		return ret;
	}

	/// <summary>
	/// Reads the look from the global save into the hero's animation manager; missing keys keep
	/// what the hero has.
	/// </summary>
	public static HeroAnimationManager DeserializeFromString(string serialized)
	{
		Dictionary<string, string> dict = JSONHelper.ConvertStringToDict(serialized);
		HeroAnimationManager anim = GameObject.FindGameObjectWithTag("Hero").GetComponent<HeroAnimationManager>();

		if(dict.ContainsKey("standardPrefabName"))
			anim.standardPrefabName = dict["standardPrefabName"];
		if(dict.ContainsKey("isPolymorphed"))
			anim.isPolymorphed = System.Convert.ToBoolean(dict["isPolymorphed"]);
		if(dict.ContainsKey("atlasName"))
			anim.atlasName = dict["atlasName"];
		if(dict.ContainsKey("defaultID"))
			anim.defaultID = dict["defaultID"];
		if(dict.ContainsKey("currentID"))
			anim.currentID = dict["currentID"];
		if(dict.ContainsKey("longHair"))
			anim.longHair = System.Convert.ToBoolean(dict["longHair"]);
		if(dict.ContainsKey("useTorso"))
			anim.useTorso = System.Convert.ToBoolean(dict["useTorso"]);
		if(dict.ContainsKey("useFrontHair"))
			anim.useFrontHair = System.Convert.ToBoolean(dict["useFrontHair"]);

		return anim;
	}

	private static GameObject LoadAnimation(string prefabName)
	{
		return Resources.Load("Animations/" + prefabName) as GameObject;
	}

	/// <summary>
	/// Replaces the rig child with a new copy of HeroAnimationPrefab.
	/// </summary>
	private void BuildAnimationObject()
	{
		if(heroAnimationObject != null)
		{
			heroAnimationObject.SetActive(false);
			Destroy(heroAnimationObject);
		}

		heroAnimationObject = Instantiate(HeroAnimationPrefab, transform.position, Quaternion.identity) as GameObject;
		heroAnimationObject.transform.parent = transform;
		heroAnimationObject.transform.localPosition = Vector3.zero;

		boneAnimation = heroAnimationObject.GetComponent<SmoothMoves.BoneAnimation>();
		boneAnimation.RegisterUserTriggerDelegate(animationTrigger);
		if(isInvisible)
		{
			boneAnimation.SetMeshColor(new Color(1, 1, 1, 0));
		}

		oldAnimName = string.Empty;
		SetHeadWeaponsAndArmor();
		PlayIdleAnimation();
	}

	/// <summary>
	/// Plays "Front action" or "Back action" for the facing, mirrored for right facings, and goes
	/// back to the matching idle afterwards.
	/// </summary>
	private void PlayFacingAction(string action)
	{
		if(playingDeathAnim)
			return;

		string side = (facing == Facing.BackLeft || facing == Facing.BackRight) ? "Back" : "Front";
		boneAnimation.Play(side + " " + action);
		boneAnimation.CrossFadeQueued(side + " Idle");
		boneAnimation.transform.localScale = (facing == Facing.BackRight || facing == Facing.FrontRight) ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
		oldAnimName = action;
	}
}
