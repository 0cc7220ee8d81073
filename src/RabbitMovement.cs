/*
 * Slides the rabbit sideways at 0.7 units per second while Moving is set: Rotation 0 moves it left
 * to x=-1, and 180 moves it right to x=1. On arrival it stops, turns to face back, snaps to the
 * edge and reports to CreateRabbit, so the next run goes the other way.
 */
using UnityEngine;

public class RabbitMovement : MonoBehaviour {

	bool moving;
	int rotation = -1;
	float speed = 0.7f;

	private static RabbitMovement instance;

	void Awake()
	{
		if(instance == null){
			instance = this;
		}
	}

	public static RabbitMovement Instance
	{
		get{ return instance; }
	}

	void Update()
	{
		if (moving) {
			if (rotation == 0) {
				if (transform.position.x > -1f) {
					MoveLeft ();
				} else {
					moving = false;
					rotation = 180;
					transform.rotation = Quaternion.AngleAxis (180, Vector3.up);
					transform.position = new Vector3 (-1, transform.position.y, 0);
					// Takes the single character at index 6 of the object's name as the rabbit's
					// number, so the name must have a digit there.
					CreateRabbit.Instance.CollectRabbit(int.Parse(name.Substring(6, 1)));
				}
			}else if (rotation == 180) {
				Debug.Log (transform.position.x);
				if (transform.position.x < 1f) {
					MoveRight ();
				} else {
					moving = false;
					rotation = 0;
					transform.rotation = Quaternion.AngleAxis (0, Vector3.zero);
					transform.position = new Vector3 (1, transform.position.y, 0);
					CreateRabbit.Instance.CollectRabbit(int.Parse(name.Substring(6, 1)));
				}
			}
		}
	}

	void MoveLeft()
	{
		// Scaled by deltaTime, so the speed is per second: at 60 fps the rabbit moves about 0.0117
		// units each frame.
		transform.position += Vector3.left * speed * Time.deltaTime;
	}

	void MoveRight()
	{
		transform.position += Vector3.right * speed * Time.deltaTime;
	}

	public bool Moving
	{
		get{ return moving; }
		set{ moving = value; }
	}

	public int Rotation
	{
		get{ return rotation; }
		set{ rotation = value; }
	}
}
