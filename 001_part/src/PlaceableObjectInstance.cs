/*
 * Core component of a placed map object. It registers with MapInstance, tracks the tile it stands
 * on, carries the movement mask, and handles saving, loading and death effects. SerializeToString
 * writes refID, location, movementMask and components entries, and DeserializeFromString reads
 * them back under the same keys. Components on the object add or restore their own parts through
 * the SerializeComponentToString and DeserializeComponent messages. OnDestroy undoes the map and
 * tile links set up during play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(LocatableObject))]
[AddComponentMenu("Shattered Planet/Placeables/Placeable Object Instance")]
public class PlaceableObjectInstance : MonoBehaviour
{
	public string refID;
	public TileInstance tile;//tile this is standing on
	[MovementMask]
	public MovementMode movementMask;
	public tk2dSprite sprite;
	public tk2dSprite shadow;
	public bool overrideTileMovementMask;
	[HideInInspector]
	public List<string> serializationStrings; // this will hold temporary values for each component as it saves.  it will then combine the contents into one string that it will return and then clear the list.
	public bool BlockingPlaceable = false;
	public GameObject deathFirePrefab;
	public bool walkableInteractive = false;//Closet and lockers you walk in and are not visible.
	
	private bool inited;

	private void Awake()
	{
		serializationStrings = new List<string>();
	}

	private void Start()
	{
		if(!inited) SetupObject();
	}
	
	private void SetupObject()
	{
		gameObject.AddComponent<Deletetk2dMaterial>();
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		map.AddPlaceableObject(this);
		sprite = GetComponent<tk2dSprite>();
		
		// No shadow is created on the HUB map or when one is already assigned; a new shadow is
		// offset 5 units down and 0.2 along z.
		if(shadow == null && !GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().HUBMap)
		{
			GameObject newShadow = (GameObject) Instantiate(Resources.Load("PlaceableObjects/PlaceableObject Prefabs/ShadowSprite"));
			newShadow.transform.parent = transform;
			newShadow.transform.localPosition = new Vector3(0, -5, 0.2f);
			shadow = newShadow.GetComponent<tk2dSprite>();
		}
		inited = true;
	}
	
	public IEnumerator DeathTeleport()
	{		
		Vector3 startPos = transform.localPosition;
		float t = 0;
		float xScale = 1;
		float yScale = 1;
		float duration = 0.4f;
		// Each Lerp clamps its factor to 0..1, so the parts finish at different times. At t = 0.2,
		// yScale is already 0.01 and xScale 1.5, but the final scale blends toward them by
		// t/duration, giving (1.25, 0.505, 0.5). The 30-unit drop is complete by then, alpha
		// reaches 0 near t = 0.27, and xScale stays 1 until t = 0.1.
		while(t < duration)
		{	
			xScale = Mathf.Lerp(1, 2, t/duration*2 - 0.5f);
			yScale = Mathf.Lerp(1, 0.01f, t/duration*2);
			transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(xScale, yScale, 0), t / duration);
			transform.localPosition = Vector3.Lerp(startPos, startPos - new Vector3(0, 30, 0), t*2 / duration);
			sprite.color = Color.Lerp(Color.white, new Color(1,1,1, 0), t*1.5f / duration);
			t+= Time.deltaTime;
			yield return null;
		}
		Destroy(gameObject);
	}
	
	public IEnumerator DeathFire(){
		GameObject deathFireAnim = (GameObject) Instantiate(deathFirePrefab);
		deathFireAnim.transform.parent = transform;
		deathFireAnim.transform.localScale = Vector3.one;
		deathFireAnim.transform.localPosition = Vector3.zero;
		// The object's own renderer is hidden while the fire child plays, and the loop waits the
		// child's clip length before destroying.
		renderer.enabled = false;
		float t = 0;
		while(t < deathFireAnim.animation.clip.length){ //wait for the animation to finish
			t+= Time.deltaTime;
			yield return null;
		}
		Destroy(gameObject);
	}
	
	// this function collects all the new information from each
	public string SerializeToString()
	{
		// Clearing first keeps parts from an earlier save out of the result; SendMessage calls
		// receivers synchronously, so their entries are in the list before it is read below.
		serializationStrings.Clear();
		SendMessage("SerializeComponentToString", this, SendMessageOptions.DontRequireReceiver);
		
		string str = "{";
		str += "refID : " + refID + ", ";
		str += "location : " + GetComponent<LocatableObject>().location + ", ";
		str += "movementMask : " + (int) movementMask + ", ";
		str += "components : [";
		// this is the current array
		for(int i = 0; i < serializationStrings.Count; ++i)
			str += serializationStrings[i] + ", ";
		// For example, refID X with components A and B gives {refID : X, location : ...,
		// movementMask : 3, components : [A, B]}. TrimEnd also strips any trailing commas or
		// spaces that belong to the last component.
		str = str.TrimEnd(new char[]{',', ' '});//remove the last comma & space
		str += "]";
		// this is the end of the string
		str += "}";
		return str;
	}
	
	public static PlaceableObjectInstance DeserializeFromString(string serializedPlaceable)
	{
		Dictionary<string, string> dict = JSONHelper.ConvertStringToDict(serializedPlaceable);
		// refID picks the prefab to clone; the tile field is left unset here.
		GameObject prefab = ResourceCache.GetPlaceablePrefab(dict["refID"]);
		GameObject placeable = Instantiate(prefab) as GameObject;
		PlaceableObjectInstance instance = placeable.GetComponent<PlaceableObjectInstance>();
		instance.GetComponent<LocatableObject>().location = MapCoordinate.FromString(dict["location"]);
		instance.movementMask = (MovementMode) System.Convert.ToInt32(dict["movementMask"]);
		List<string> components = JSONHelper.ConvertStringToList(dict["components"]);
		foreach(string str in components)
		{
			Dictionary<string, string> componentDict = JSONHelper.ConvertStringToDict(str);
			// Each component entry is parsed into a dictionary and sent to every component on the
			// object; components without DeserializeComponent are skipped.
			instance.SendMessage("DeserializeComponent", componentDict, SendMessageOptions.DontRequireReceiver);
		}
		return instance;
	}

	public void OnClicked(HeroInstance hero)
	{
			hero.SetInteractAction(this);
	}

	void OnDestroy() {
		StopAllCoroutines();

		// The tile link is cleared only if it still points here, so a tile already taken by
		// another placeable keeps its occupant.
		if (tile != null && tile.placeableObjectInstance == this) { tile.placeableObjectInstance = null;}

		GameObject map = GameObject.FindGameObjectWithTag ("Map");
		// The map may already be gone, for example during scene teardown, hence the null check.
		if (map != null) {
			map.GetComponent<MapInstance> ().placeableObjects.Remove (this);
		}
		tile = null;
		sprite = null;
		shadow = null;
		serializationStrings.Clear ();
		serializationStrings = null;
		deathFirePrefab = null;
	}
}
