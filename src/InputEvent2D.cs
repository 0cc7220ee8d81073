/*
 * Holds one 2D input dispatch: finger id, delta, position, the Collider2D hit and the state.
 * consumed is the only writable field, and symbolicCode defaults to KeyCode.None.
 */
using UnityEngine;

public class InputEvent2D {
	public bool consumed;
	public readonly Vector2 delta;
	public readonly Vector2 pos;
	public readonly Collider2D hit;
	public readonly int id;
	public readonly InputEventState2D state;
	public readonly KeyCode symbolicCode;

	public InputEvent2D(int _id, Vector2 _delta, Vector2 _pos, Collider2D _hit, InputEventState2D _state, 
	                  KeyCode code = KeyCode.None)
	{
		consumed = false;
		delta = _delta;
		pos = _pos;
		hit = _hit;
		id = _id;
		state = _state;
		symbolicCode = code;
	}
}
