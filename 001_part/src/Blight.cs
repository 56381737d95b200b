using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The creeping blight: a ground effect kept in the tile's own blight slot that never wears off.
/// While Blight.Active is on, the origin blight counts turns and every turnsBetweenSpreads turns
/// the whole blight grows by one ring: each blight tile infects its free orthogonal neighbours.
/// depth counts the rings from the origin; when the origin is extinguished, the remaining blight
/// of the lowest depth becomes the origin.
/// </summary>
public class Blight : GroundEffect
{
	/// <summary>
	/// On outside the hub; freeze effects switch it off for the rest of the level.
	/// </summary>
	public static bool Active = false;

	public bool isOrigin;
	public int depth;
	public int turnsBetweenSpreads = 4;

	private int turnsSinceSpread = 0;

	public override void Tick()
	{
		isProcessingTick = true;
		hasBeenEntered = false;

		if(Active && isOrigin)
		{
			turnsSinceSpread++;
			if(turnsSinceSpread >= turnsBetweenSpreads)
			{
				Spread();
				turnsSinceSpread = 0;
			}
		}

		isProcessingTick = false;
	}

	public override void Extinguish()
	{
		GroundEffectManager manager = GameObject.FindGameObjectWithTag("Map").GetComponent<GroundEffectManager>();
		manager.groundEffects.Remove(this);

		TileInstance tile = transform.parent.GetComponent<TileInstance>();
		if(tile.blight == this)
		{
			tile.blight = null;
		}

		if(isOrigin)
		{
			Blight next = null;
			foreach(Blight blight in AllBlight(manager))
			{
				if(next == null || blight.depth < next.depth)
				{
					next = blight;
				}
			}
			if(next != null)
			{
				next.isOrigin = true;
				next.turnsSinceSpread = turnsSinceSpread;
			}
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// Every blight tile infects its orthogonal neighbours that have no blight yet and whose ground
	/// the blight's movement mask allows; the new blight is a copy of this one, one ring deeper than
	/// the tile it came from.
	/// </summary>
	private void Spread()
	{
		MapInstance map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapInstance>();
		GroundEffectManager manager = map.GetComponent<GroundEffectManager>();
		MapCoordinate[] steps = { new MapCoordinate(1, 0), new MapCoordinate(-1, 0), new MapCoordinate(0, 1), new MapCoordinate(0, -1) };

		Dictionary<MapCoordinate, int> targets = new Dictionary<MapCoordinate, int>();
		foreach(Blight blight in AllBlight(manager))
		{
			MapCoordinate from = blight.transform.parent.GetComponent<TileInstance>().coordinates;
			foreach(MapCoordinate step in steps)
			{
				MapCoordinate coord = from + step;
				TileInstance tile = map.GetTile(coord);
				if(tile != null && tile.blight == null && (tile.GetMovementMask(false) & movementMask) != 0 && !targets.ContainsKey(coord))
				{
					targets.Add(coord, blight.depth + 1);
				}
			}
		}

		foreach(KeyValuePair<MapCoordinate, int> target in targets)
		{
			manager.AddGroundEffect(source, gameObject, target.Key, 0, false);
			Blight spawned = map.GetTile(target.Key).blight;
			if(spawned != null && spawned != this)
			{
				spawned.isOrigin = false;
				spawned.depth = target.Value;
			}
		}
	}

	private static List<Blight> AllBlight(GroundEffectManager manager)
	{
		List<Blight> blights = new List<Blight>();
		foreach(GroundEffect effect in manager.groundEffects)
		{
			Blight blight = effect as Blight;
			if(blight != null)
			{
				blights.Add(blight);
			}
		}
		return blights;
	}
}
