/*
 * A read-only copy of a touch's phase, finger id, position, movement and time, built from raw
 * values or a Unity Touch. ToString joins these fields with commas for logging.
 */
using UnityEngine;

public struct tk2dUITouch
{
	public const int MOUSE_POINTER_FINGER_ID = 9999;
	
    public TouchPhase phase { get; private set; }
    public int fingerId { get; private set; }
    public Vector2 position { get; private set; }
    public Vector2 deltaPosition { get; private set; }
    public float deltaTime { get; private set; }

    /// <summary>
    /// Calling this() zeroes the struct first, which C# requires before auto-property setters may
    /// run in a struct constructor.
    /// </summary>
    public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime) : this()
	{
	    this.phase = _phase;
	    this.fingerId = _fingerId;
	    this.position = _position;
		this.deltaPosition = _deltaPosition;
		this.deltaTime = _deltaTime;
	}
	public tk2dUITouch(Touch touch) : this()
	{//creates a tk2d struct from an unity touch struct
		this.phase = touch.phase;
		this.fingerId = touch.fingerId;
		this.position = touch.position;
		this.deltaPosition = touch.deltaPosition;
		this.deltaTime = touch.deltaTime;
	}
	
	public override string ToString ()
	{
	    return phase.ToString()+","+fingerId+","+position+","+deltaPosition+","+deltaTime;
	}
}
