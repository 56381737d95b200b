using UnityEngine;

/// <summary>
/// Turns the player's clicks on the map into the hero's orders (on the hero's child "Map Camera";
/// SceneLoader fills the references). A click arrives as a map coordinate through OnMapClicked:
/// Update converts a left mouse press at Input.mousePosition, seen through the tk2dCamera on this
/// object or a child (its position is the screen's lower-left corner), and the host may call it
/// directly. A click on an enemy or the follower goes to that character's OnClicked, on a placeable
/// to the placeable's OnClicked (also the one the hero stands on, such as a teleporter), on the
/// hero's own tile otherwise it waits a turn, on any other tile it walks
/// there, and off the map it asks the hero about the edge; every order but the edge then advances
/// the turn. While an item is selected, the first click on a tile of the target overlay highlights
/// it, a click on the highlighted tile uses the item (or its ability) on whoever stands there, or
/// on the tile, and a click outside the overlay drops the item. Clicks are ignored while the turn
/// is locked, the hero is dead, hover UI is blocked, the cheat menu is drawn, or within delayAmount
/// seconds of the last accepted click; a click while a turn is still being played stops the hero's
/// order instead. Moving the mouse sets the cursor (attack over an enemy, wait over the hero) and
/// highlights overlay tiles.
/// </summary>
public class InputHandler : MonoBehaviour
{
	public HeroInstance heroInstance;
	public MapInstance map;
	public MapRenderer mapRenderer;
	public TurnHandler turnHandler;
	public EnemyHandler enemyHandler;
	/// <summary>
	/// Seconds after an accepted click during which further clicks are ignored.
	/// </summary>
	public float delayAmount = 0.2f;
	/// <summary>
	/// Set while a window or the target overlay covers the map; the hero's path line stays hidden.
	/// </summary>
	public bool hidePathRenderer;

	private tk2dCamera mapCamera;
	private float nextClickTime;
	private Vector3 lastMousePosition;
	private MapCoordinate highlightedTarget;

	private void Start()
	{
		mapCamera = GetComponentInChildren<tk2dCamera>();
	}

	private void Update()
	{
		if(heroInstance == null)
		{
			return;
		}

		if(hidePathRenderer && heroInstance.pathRenderer != null)
		{
			heroInstance.pathRenderer.DeactivatePath();
		}

		if(mapCamera == null)
		{
			return;
		}

		MapCoordinate mouseCoord = ScreenToMapCoordinate(Input.mousePosition);
		if(Input.mousePosition != lastMousePosition)
		{
			lastMousePosition = Input.mousePosition;
			OnMapHovered(mouseCoord);
		}
		if(Input.GetMouseButtonDown(0))
		{
			OnMapClicked(mouseCoord);
		}
	}

	/// <summary>
	/// The map coordinate under a screen position.
	/// </summary>
	public MapCoordinate ScreenToMapCoordinate(Vector3 screenPosition)
	{
		float unitsPerPixel = mapCamera.ScaledResolution.x / Screen.width;
		Vector3 worldPosition = mapCamera.transform.position + new Vector3(screenPosition.x * unitsPerPixel, screenPosition.y * unitsPerPixel, 0);
		return mapRenderer.ConvertToMapCoordinate(worldPosition);
	}

	/// <summary>
	/// The player clicked the map at coord.
	/// </summary>
	public void OnMapClicked(MapCoordinate coord)
	{
		if(!AcceptsInput() || Time.time < nextClickTime)
		{
			return;
		}
		nextClickTime = Time.time + delayAmount;

		if(turnHandler.turnStillProcessing)
		{
			turnHandler.InterruptTurnHandling();
			return;
		}

		if(heroInstance.SelectedItem != null)
		{
			ClickWithItem(coord);
			return;
		}

		TileInstance tile = map.GetTile(coord);
		if(tile == null)
		{
			heroInstance.OnEdgeClicked(coord);
			return;
		}

		bool hidden = map.fog != null && map.fog.IsTotallyFoggedAtCoordinate(coord);
		EnemyInstance enemy = hidden ? null : CharacterAt(coord);
		bool placeable = !hidden && tile.placeableObjectInstance != null;
		if(coord == heroInstance.GetComponent<LocatableObject>().location && !placeable)
		{
			heroInstance.SetMoveAction(coord);
		}
		else if(enemy != null)
		{
			enemy.OnClicked(heroInstance);
		}
		else if(placeable)
		{
			tile.placeableObjectInstance.OnClicked(heroInstance);
		}
		else
		{
			heroInstance.SetMoveAction(coord);
		}
		turnHandler.AdvanceTurn();
	}

	/// <summary>
	/// The mouse moved over coord.
	/// </summary>
	public void OnMapHovered(MapCoordinate coord)
	{
		if(!AcceptsInput())
		{
			return;
		}

		if(heroInstance.SelectedItem != null)
		{
			UITargetSystem targets = TargetSystem();
			if(targets != null && targets.tileList.ContainsKey(coord) && coord != highlightedTarget)
			{
				targets.HighlightTile(coord);
				highlightedTarget = coord;
			}
		}

		CursorIcons icon = CursorIcons.normal;
		if(coord == heroInstance.GetComponent<LocatableObject>().location)
		{
			icon = CursorIcons.wait;
		}
		else if(map.fog == null || !map.fog.IsTotallyFoggedAtCoordinate(coord))
		{
			EnemyInstance enemy = enemyHandler.GetEnemy(coord, true);
			if(enemy != null && !enemy.hideAttackCursor)
			{
				icon = CursorIcons.attack;
			}
		}
		if(CursorManager.instance != null && CursorManager.icon != icon)
		{
			CursorManager.icon = icon;
		}
	}

	private void ClickWithItem(MapCoordinate coord)
	{
		UITargetSystem targets = TargetSystem();
		if(targets == null || !targets.tileList.ContainsKey(coord))
		{
			heroInstance.SelectedItem = null;
			heroInstance.isUsingItemAbility = false;
			highlightedTarget = null;
			if(targets != null)
			{
				targets.RemoveTargetOverlay();
			}
			return;
		}

		if(coord != highlightedTarget)
		{
			targets.HighlightTile(coord);
			highlightedTarget = coord;
			return;
		}

		TileInstance tile = map.GetTile(coord);
		GameObject target = tile.characterOnTile != null ? tile.characterOnTile.gameObject : tile.gameObject;
		if(heroInstance.isUsingItemAbility)
		{
			heroInstance.SetUseItemAbilityAction(target);
		}
		else
		{
			heroInstance.SetUseItemAction(target);
		}
		highlightedTarget = null;
		targets.RemoveTargetOverlay();
		turnHandler.AdvanceTurn();
	}

	/// <summary>
	/// A living enemy or the follower standing at coord.
	/// </summary>
	private EnemyInstance CharacterAt(MapCoordinate coord)
	{
		EnemyInstance enemy = enemyHandler.GetEnemy(coord, false);
		return enemy != null ? enemy : enemyHandler.GetFollower(coord);
	}

	private bool AcceptsInput()
	{
		return heroInstance != null
			&& !heroInstance.isDead
			&& !turnHandler.lockTurn
			&& !SceneLoader.BlockHoverUI
			&& !CheatMenuShown();
	}

	private bool CheatMenuShown()
	{
		CheatManager cheats = GameObject.FindGameObjectWithTag("SceneLoader").GetComponent<SceneLoader>().CheatManager;
		return CheatManager.MenuOpen || (!BuildInfo.isReleaseBuild && cheats != null && cheats.enabled && cheats.debug);
	}

	private static UITargetSystem TargetSystem()
	{
		GameObject targetSystem = GameObject.Find("TargetSystem");
		return targetSystem != null ? targetSystem.GetComponent<UITargetSystem>() : null;
	}
}
