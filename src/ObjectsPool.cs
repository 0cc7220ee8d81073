/*
 * Keeps a fixed pool of 20 falling objects, tracked by integer id in two arrays where -1 marks an
 * empty slot: object_list holds ids parked at the spawn height, and moving_object_list holds ids
 * released to fall. OnEnable clears both arrays and instantiates every object. After that, Update
 * releases one object at a time while the game menu is active. Each release sets the object's
 * gravity from TouchController's game time and then blocks further releases for one second.
 * CollectObject and ResetValues move ids back to the parked list, stop the objects and return them
 * to the spawn height, finding each object by the name "<id>(Clone)".
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class ObjectsPool : MonoBehaviour {

	/// <summary>
	/// Both id arrays use this size, so the pool never tracks more than 20 objects.
	/// </summary>
	private const int list_length = 20;
	public GameObject object_prefab;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredBool ready_to_create = false;
	int[] object_list;
	int[] moving_object_list;
	public GameObject game_menu;
	/// <summary>
	/// Set for the whole one-second release coroutine, so Update starts no new release until it
	/// ends.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredBool busy = false;

	private static ObjectsPool instance;

	void Awake()
	{
		// Only the first instance registers; any later one leaves Instance unchanged.
		if (instance == null) {
			instance = this;
		}
	}

	// Use this for initialization
	void Start () {
		
	}

	void OnEnable()
	{
		ready_to_create = false;
		busy = false;
		object_list = new int[list_length];
		moving_object_list = new int[list_length];
		for (int i = 0; i < list_length; i++) {
			object_list [i] = -1;
			moving_object_list [i] = -1;
		}
		CreateObjects ();
	}

	/// <summary>
	/// Each tracked clone is looked up by name and destroyed, but the id arrays keep their values.
	/// </summary>
	public void DisableFunction()
	{
		for (int i = 0; i < list_length; i++) {
			if (object_list [i] != -1) {
				Destroy (GameObject.Find (object_list [i] + "(Clone)"));
			}
			if (moving_object_list [i] != -1) {
				Destroy (GameObject.Find (moving_object_list [i] + "(Clone)"));
			}
		}
	}

	public void ResetValues()
	{
		busy = false;
		// Each falling id moves into the first free parked slot and is stopped there; the loop
		// after this one then clears every moving slot.
		for (int i = 0; i < object_list.Length; i++) {
			if (moving_object_list [i] != -1) {
				for (int j = 0; j < object_list.Length; j++) {
					if (object_list [j] == -1) {
						object_list [j] = moving_object_list [i];
						moving_object_list [i] = -1;
						GameObject go = GameObject.Find (object_list [j] + "(Clone)");
						if (go) {
							go.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
							go.GetComponent<Rigidbody2D> ().gravityScale = 0;
							go.transform.position = new Vector3 (UnityEngine.Random.Range(-0.7f, 0.7f), 1.5f, -3);
						}
						break;
					}
				}
			}
		}
		for (int i = 0; i < moving_object_list.Length; i++) {
			moving_object_list [i] = -1;
		}
	}

	public static ObjectsPool Instance
	{
		get{ return instance; }
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (game_menu.activeInHierarchy) {
			if (ready_to_create) {
				if (!busy) {
					ReleaseObjects ();
				}
			}
		}
	}

	void CreateObjects()
	{
		for (int i = 0; i < object_list.Length; i++) {
			GameObject ob = object_prefab;
			ob.transform.position = new Vector3 (UnityEngine.Random.Range (-0.7f, 0.7f), 1.5f, -3);
			ob.GetComponent<Rigidbody2D> ().gravityScale = 0f;
			// Naming the prefab by index gives its clone the name "i(Clone)", for example
			// "3(Clone)", which is the key every later lookup uses.
			ob.gameObject.name = i.ToString ();
			object_list [i] = i;
			Instantiate (ob);
		}
		ready_to_create = true;
	}

	public void ReleaseObjects()
	{
		StartCoroutine (ReleaseObject_ ());
	}

	/// <summary>
	/// Moves only the first parked id into the first free moving slot, with break_loop ending the
	/// outer loop. At a game time of 130 seconds its gravity becomes 0.3. If nothing is parked, no
	/// object moves, but the one-second wait still applies.
	/// </summary>
	IEnumerator ReleaseObject_()
	{
		busy = true;

		bool break_loop = false;
		for (int i = 0; i < object_list.Length; i++) {
			if (object_list [i] != -1) {
				for (int j = 0; j < moving_object_list.Length; j++) {
					if (moving_object_list [j] == -1) {
						float gt = TouchController.Instance.GameTime;

						if (gt < 60f) {
							GameObject.Find (object_list [i] + "(Clone)").GetComponent<Rigidbody2D> ().gravityScale = 0.1f;
						} else if (gt < 120f) {
							GameObject.Find (object_list [i] + "(Clone)").GetComponent<Rigidbody2D> ().gravityScale = 0.2f;
						} else if (gt < 180f) {
							GameObject.Find (object_list [i] + "(Clone)").GetComponent<Rigidbody2D> ().gravityScale = 0.3f;
						} else if (gt < 240f) {
							GameObject.Find (object_list [i] + "(Clone)").GetComponent<Rigidbody2D> ().gravityScale = 0.4f;
						} else {
							GameObject.Find (object_list [i] + "(Clone)").GetComponent<Rigidbody2D> ().gravityScale = 0.5f;
						}

						moving_object_list [j] = object_list [i];
						object_list [i] = -1;
						break_loop = true;
						break;
					}
				}
				if (break_loop) {
					break;
				}
			}
		}

		yield return new WaitForSeconds (1f);

		busy = false;
	}

	public void CollectObject(int value)
	{
		for (int i = 0; i < object_list.Length; i++) {
			if (object_list [i] == -1) {
				object_list [i] = value;
				// Precondition: value must be in moving_object_list, otherwise IndexOf returns -1
				// and the index throws.
				moving_object_list [Array.IndexOf (moving_object_list, value)] = -1;
				GameObject go = GameObject.Find (value + "(Clone)");
				if (go) {
					go.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
					go.GetComponent<Rigidbody2D> ().gravityScale = 0;
					go.transform.position = new Vector3 (UnityEngine.Random.Range(-0.7f, 0.7f), 1.5f, -3);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Clearing this flag stops Update from releasing objects.
	/// </summary>
	public bool Ready
	{
		get{ return ready_to_create; }
		set{ ready_to_create = value; }
	}
}
