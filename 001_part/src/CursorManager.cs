/*
 * Swaps the hardware cursor texture through the static icon property, with a top-left hotspot. The
 * setter reads instance, which Start assigns, so icon must not be set before this component has
 * started.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour {
	
	public Texture2D normalCursor;
	public Texture2D attackCursor;
	public Texture2D waitCursor;
	
	public static CursorIcons _icon;
	public static CursorIcons icon {
		get {
			return _icon;
		}
		set {
			
			_icon = value;
			switch(_icon) {
				
				case CursorIcons.normal:
					Cursor.SetCursor(instance.normalCursor, Vector2.zero, CursorMode.Auto);
					break;
				
				case CursorIcons.attack:
					Cursor.SetCursor(instance.attackCursor, Vector2.zero, CursorMode.Auto);
					break;
				
				case CursorIcons.wait:
					Cursor.SetCursor(instance.waitCursor, Vector2.zero, CursorMode.Auto);
					break;	
			}
			
		}
	}
	
	public static CursorManager instance;
	
	// Use this for initialization
	void Start () {
		instance = this;
	}
}
