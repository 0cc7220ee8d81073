using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Placeholder recognizer with no behaviour.
/// </summary>
public class DoubleTapGestureRecognizer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


}
