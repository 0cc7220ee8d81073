/*
 * Routes touch and Escape input each frame. Attached gesture recognizers get first claim on the
 * frame. If none claims it, each touch becomes an InputEvent that is offered to registered
 * responders until one marks it consumed. Each touch ray is cast against colliders and against a
 * plane fixed at this object, giving the collider under the finger and a world point on that
 * plane. GestureRecognizer subclasses attach themselves in Start, so the dispatcher's Awake must
 * run before them.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputDispatcher : MonoBehaviour
{
	public LayerMask collisionMask;

	public Camera UICamera;

	public float range = 100;


	List<GestureRecognizer> recognizers;
	List<IInputResponder> recivers;

	/// <summary>
	/// The plane is built once in Awake from this object's position and facing, so moving the
	/// object later does not move the plane that pos is projected onto.
	/// </summary>
	Plane plane;
	Ray r;
	RaycastHit hit;
	Vector3 pos;
	Camera cam;

	static InputDispatcher instance;
	public static InputDispatcher Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		if (instance == null) {
						recognizers = new List<GestureRecognizer> (3);
						recivers = new List<IInputResponder> (8);
						plane = new Plane (transform.forward, transform.position);
            // Camera precedence is the assigned UICamera, then a Camera on this object, then the
            // main camera.
            if (UICamera != null)
            {
                cam = UICamera;
            } else
            {
                cam = GetComponent<Camera>();

                if (cam == null)
                {
                    cam = Camera.main;
                }
            }


						instance = this;
		} else {
						Debug.LogError ("duplicate singleton instance detected: InputDispatcher");
				}
	}
	void LateUpdate () {
		bool recognized = false;
		// Recognizers run in ascending priority order. The first one to return true ends the loop
		// and suppresses every touch and Escape dispatch for this frame.
		for (int i = 0; i < recognizers.Count; i++) {
			if(recognizers[i].DoRecognition()) {
				recognized = true;
				break;
			}
		}

		if (!recognized) {
			foreach (var touch in Input.touches) {
				switch (touch.phase) {
				case TouchPhase.Began:
				{
					r = cam.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y));
					
					float e = 0;
					// A BEGIN is sent only when the touch starts over a collider in collisionMask
					// within range. pos is where the ray meets the plane, not the collider hit
					// point.
					if(Physics.Raycast(r, out hit, range, collisionMask)) {
							plane.Raycast(r, out e);
							pos = r.GetPoint(e);
							var ev = new InputEvent(touch.fingerId,new Vector3(touch.deltaPosition.x, touch.deltaPosition.y),pos,hit.collider, InputEventState.BEGIN);
						// The newest responder gets the event first, and delivery stops at the
						// first responder that sets consumed.
						for (int i = recivers.Count-1; i>= 0; --i) {
							recivers[i].ProcessInput(ev);
							if(ev.consumed)
								break;

							}
						}
					break;
				}
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
				{
					r = cam.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y));
					float e;
					plane.Raycast(r, out e);
					pos = r.GetPoint(e);
						InputEvent ev;
					// Moves and ends are sent even when no collider is hit, with hit null, so
					// responders still see a finger that has left their object.
					if(Physics.Raycast(r, out hit, range, collisionMask)) 
						 ev = new InputEvent(touch.fingerId,new Vector3(touch.deltaPosition.x, touch.deltaPosition.y),pos,hit.collider,InputEventState.UPDATE);
					else
							ev = new InputEvent(touch.fingerId,new Vector3(touch.deltaPosition.x, touch.deltaPosition.y),pos,null,InputEventState.UPDATE);
						
					for (int i = recivers.Count-1; i>= 0; --i) {
							recivers[i].ProcessInput(ev);
							
							if(ev.consumed)
								break;
					}
					break;
				}
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
				{
					r = cam.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y));
					float e;
					plane.Raycast(r, out e);
					pos = r.GetPoint(e);

						InputEvent ev;
					if(Physics.Raycast(r, out hit, range, collisionMask)) 
						ev = new InputEvent(touch.fingerId,new Vector3(touch.deltaPosition.x, touch.deltaPosition.y),pos,hit.collider,InputEventState.END);
					else
							ev = new InputEvent(touch.fingerId,new Vector3(touch.deltaPosition.x, touch.deltaPosition.y),pos,null,InputEventState.END);

						for (int j = recivers.Count-1; j>= 0; --j) {
							recivers[j].ProcessInput(ev);
							
							if(ev.consumed)
								break;
							
					}
					break;
				}}}

				if (Input.GetKeyDown (KeyCode.Escape)) {
						// Escape goes to responders oldest first, with id -1 and zero vectors, and
						// is only checked when no recognizer fired.
						InputEvent ev = new InputEvent (-1, Vector3.zero, Vector3.zero, null, InputEventState.BEGIN, KeyCode.Escape);
						for (int i = 0; i < recivers.Count; ++i) {
								recivers [i].ProcessInput (ev);
								
								if (ev.consumed)
										break;
						}


				}
		}
	}

	public void RegisterResponder(IInputResponder r) {
		recivers.Add (r);
	}
	public void DeregisterResponder(IInputResponder r) {
		recivers.Remove (r);
	}


	/// <summary>
	/// Sorting after each add keeps the order that CompareTo gives, so a priority of 10 runs before
	/// the default of 100.
	/// </summary>
	public void AttachRecognizer(GestureRecognizer gr) {
		recognizers.Add (gr);
		recognizers.Sort ();

	}
	public void DetachRecognizer(GestureRecognizer gr) {
		recognizers.Remove (gr);
	}
}


public class InputEvent {
	public bool consumed;
	public readonly Vector3 delta;
	public readonly Vector3 pos;
	public readonly Collider hit;
	public readonly int id;
	public readonly InputEventState state;
	public readonly KeyCode symbolicCode;

	public InputEvent(int _id, Vector3 _delta, Vector3 _pos, Collider _hit, InputEventState _state, 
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

/// <summary>
/// Attaches itself to the dispatcher in Start and detaches in OnDestroy, so
/// InputDispatcher.Instance must already exist when Start runs.
/// </summary>
public abstract class GestureRecognizer : MonoBehaviour, System.IComparable<GestureRecognizer> {

	public int priority = 100;

	void Start() {

		InputDispatcher.Instance.AttachRecognizer (this);
	}
	void OnDestroy() {
		if (InputDispatcher.Instance != null)
			InputDispatcher.Instance.DetachRecognizer (this);
	}

	public abstract bool DoRecognition();
	
	public int CompareTo(GestureRecognizer other) {
		return priority.CompareTo (other.priority);
	}
}
