/*
 * Reveals a bridge tile by sliding its Ground child in from a neighbouring tile while fading it
 * in. Start finds the child and begins the slide at once. Turns stay locked for the half second
 * the slide takes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlyphBridgeFXHandler : MonoBehaviour 
{
	public bool isRevealed = false;
	public bool slideFromRight = true;
    public MapCoordinate direction;
	
	public GameObject target;
    tk2dSprite sprite;
	
	void Start () 
	{

        target = transform.Find("Ground").gameObject;
		sprite = target.GetComponent<tk2dSprite>();

        PlaySlideAnim();
	}

    void PlaySlideAnim()
    {
        isRevealed = true;
        sprite.color = new Color(1,1,1,0);

        MapRenderer map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapRenderer>();
        MapCoordinate coords = GetComponent<TileInstance>().coordinates;

        // The offset is perpendicular to direction. For an x direction the offset is along y and
        // the tile is flipped horizontally; for a y direction it is along x. Example: direction
        // (1,0) gives (0,-1), and slideFromRight false reverses it to (0,1).
        MapCoordinate moveVector = new MapCoordinate(0,0);
        if (direction.x > 0) {
            moveVector = new MapCoordinate(0, -1);
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (direction.x < 0) {
            moveVector = new MapCoordinate(0, 1);
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (direction.y > 0) moveVector = new MapCoordinate(1, 0);
        else if (direction.y < 0) moveVector = new MapCoordinate(-1, 0);

        if (!slideFromRight) moveVector = new MapCoordinate(moveVector.x * -1, moveVector.y * -1);

        // The sprite starts at the neighbouring tile's world position.
        target.transform.position = map.ConvertToRealPosition(coords + moveVector);

        StartCoroutine("SlideToCenter");
    }

    IEnumerator SlideToCenter()
    {
		SceneLoader sl = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>();
		// stop interactions while the animation plays
		sl.TurnHandler.lockTurn = true;
        float t = 0;
        while (t < 0.5f)
        {
            // Yielding first lets one frame draw the sprite at its offset start, fully
            // transparent.
            yield return 0;
            // Each frame covers fraction t of the remaining gap, so the motion slows as it nears
            // the centre.
            target.transform.localPosition = Vector3.Lerp(target.transform.localPosition, Vector3.zero, t);
            // Alpha rises from 0 toward 1 as t nears 0.5.
            sprite.color = new Color(1, 1, 1, t / 0.5f);
            t += Time.deltaTime;
        }

		// reenable interactions
		sl.TurnHandler.lockTurn = false;
    }
}
