/*
 * Moves a bird sideways between x = -1.2 and 1.2 while Flying is set; at each edge it stops,
 * turns, snaps to the edge and reports its index to CreateBirds.Instance.
 */
using UnityEngine;

public class BirdMovement : MonoBehaviour {
	private bool flying;
	private static BirdMovement instance;
	/// <summary>
	/// Starts at -1, so Update moves nothing until Rotation is set to 0 or 180.
	/// </summary>
	private int rotation = -1;
	private float speed = 0.7f;

	void Awake(){
		if(instance == null){
			instance = this; 
		}
	}

	public static BirdMovement Instance {
		get { return instance; }
	}

	// Update is called once per frame
	void Update () {
		if(flying){
			if(rotation==0){
				if(transform.position.x > -1.2f){
					MoveLeft();
				}else{
					flying = false;
					rotation = 180;
					transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
					transform.position = new Vector3(-1.2f, transform.position.y, 0);
					// The name's fifth character must be a digit; a bird named "bird3" reports 3.
					CreateBirds.Instance.CollectBird(int.Parse(name.Substring(4,1)));
				}
			}else if(rotation == 180){
				if(transform.position.x < 1.2f){
					MoveRight();
				}else{
					flying = false;
					rotation = 0;
					transform.rotation = Quaternion.AngleAxis(0, Vector3.zero);
					transform.position = new Vector3(1.2f, transform.position.y, 0);
					CreateBirds.Instance.CollectBird(int.Parse(name.Substring(4,1)));
				}
			}
		}
	}

	void MoveLeft(){
		// At 0.7 units per second, crossing the 2.4-unit span takes about 3.4 seconds.
		transform.position += Vector3.left * speed * Time.deltaTime;
	}

	void MoveRight(){
		transform.position += Vector3.right * speed * Time.deltaTime;
	}

	// getters & setters
	public bool Flying{
		get {return flying;}
		set {flying = value;}
	}

	public int Rotation{
		get {return rotation;}
		set {rotation = value;}
	}
}
