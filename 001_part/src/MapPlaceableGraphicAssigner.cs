/*
 * Gives a placeable a randomly weighted look when it starts. The asset type only holds an array of
 * elements. On Start, each element picks one PlaceableGraphicInfo through getGraphic, which draws
 * from SceneLoader.Rnd. It then either spawns that entry's animation prefab as a child and blanks
 * the sprite, or shows the entry's static sprite.
 */
using UnityEngine;

public class MapPlaceableGraphicAssigner : ScriptableObject
{
	public MapPlaceableGraphicAssignerElement[] tileTypes;
}

public class MapPlaceableGraphicAssignerElement : MonoBehaviour
{
	public PlaceableGraphicInfo[] placeableGraphicInfo;
	private GameObject aniSpawner;

	private void Start()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if(sprite == null)
		{
			// Falls back to a child named Sprite when the object itself has no tk2dSprite.
			sprite = transform.Find("Sprite").GetComponent<tk2dSprite>();
		}
		
		PlaceableGraphicInfo tempGraphic = getGraphic();
		transform.localPosition = new Vector3(0, 20, -0.1f);
		if(tempGraphic.animated)
		{
			aniSpawner = (GameObject) Instantiate(tempGraphic.animationPrefab, transform.position, Quaternion.identity);
			aniSpawner.transform.parent = transform;
			aniSpawner.GetComponent<SmoothMoves.BoneAnimation>().Play();
			sprite.SetSprite(tempGraphic.collection, "empty");
		}
		else
		{
			sprite.SetSprite(tempGraphic.collection, tempGraphic.sprite);
		}	
		
	}
	
	public PlaceableGraphicInfo getGraphic()
	{ //Determine which graphic to use based on weights
		int i=0;
		float totalWeight=0.0f;
		for(int x=0;x<placeableGraphicInfo.Length;x++)
			totalWeight += placeableGraphicInfo[x].weight;
		float rndWeight = (float) (SceneLoader.Rnd.NextDouble()*totalWeight);
		float currentWeight=0.0f;
		// Walks the running total: with weights 0.2, 0.5 and 0.3, a draw of 0.65 passes 0.2, falls
		// under 0.7 and picks the second entry. If no entry is reached, as when every weight is 0,
		// index 0 is kept.
		for(int x=0;x<placeableGraphicInfo.Length;x++){
			currentWeight += placeableGraphicInfo[x].weight;
			if(rndWeight < currentWeight){
				i = x;
				break;
			}
		}
		// Returns a fresh copy without the weight, so changing the returned object leaves the
		// array entry as it was.
		return new PlaceableGraphicInfo{collection = placeableGraphicInfo[i].collection, sprite = placeableGraphicInfo[i].sprite, animationPrefab = placeableGraphicInfo[i].animationPrefab, animated = placeableGraphicInfo[i].animated};
	}
}

// This class holds the info needed for a placeable graphic.
[System.Serializable]
public class PlaceableGraphicInfo
{
	public bool animated;
	public tk2dSpriteCollectionData collection;
	public string sprite;
	public GameObject animationPrefab;
	[Range(0,1)]
	public float weight;
}
