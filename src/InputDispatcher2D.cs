using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 2D twin of InputDispatcher: sends raw touches and Escape to registered responders as
/// InputEvent2Ds carrying the Collider2D under the touch.
/// </summary>
public class InputDispatcher2D : MonoBehaviour
{
	List<IInputResponder2D> recivers;

	static InputDispatcher2D instance;
	public static InputDispatcher2D Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		if (instance == null) {
			recivers = new List<IInputResponder2D> (8);
			instance = this;
		} else {
			Debug.LogError ("duplicate singleton instance detected: InputDispatcher2D");
		}
	}

	void LateUpdate () {
		foreach (var touch in Input.touches) {
			Vector3 wp = Camera.main.ScreenToWorldPoint (touch.position);
			Vector2 pos = new Vector2 (wp.x, wp.y);
			// A zero-direction ray only tests the collider under the touch point.
			Collider2D hit = Physics2D.Raycast (pos, Vector2.zero).collider;
			InputEventState2D state;
			switch (touch.phase) {
			case TouchPhase.Began:
				// A Began touch produces an event only when it lands on a collider; moves and ends
				// are sent even on a miss with a null collider.
				if (hit == null)
					continue;
				state = InputEventState2D.BEGAN;
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				state = InputEventState2D.UPDATE;
				break;
			default:
				state = InputEventState2D.END;
				break;
			}
			var ev = new InputEvent2D (touch.fingerId, touch.deltaPosition, pos, hit, state);
			// Responders run newest first, and one that sets consumed hides the event from older ones.
			for (int i = recivers.Count-1; i >= 0; --i) {
				recivers [i].ProcessInput (ev);
				if (ev.consumed)
					break;
			}
		}

		// Escape goes to responders oldest first, unlike touches.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			var ev = new InputEvent2D (-1, Vector2.zero, Vector2.zero, null, InputEventState2D.BEGAN, KeyCode.Escape);
			for (int i = 0; i < recivers.Count; ++i) {
				recivers [i].ProcessInput (ev);
				if (ev.consumed)
					break;
			}
		}
	}

	public void RegisterResponder (IInputResponder2D r) {
		recivers.Add (r);
	}

	public void DeregisterResponder (IInputResponder2D r) {
		recivers.Remove (r);
	}
}
