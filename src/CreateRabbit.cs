/*
 * Places four rabbits into slots when the object is enabled. While the game menu object is active,
 * it sets them moving one at a time at random intervals. It uses the same slot bookkeeping as the
 * bird spawner: object_list marks idle rabbits, moving_object_list marks moving ones, and rotation
 * holds each slot's side as 0 or 180. Update starts a release coroutine only while ready_to_create
 * is set and busy is clear, and that coroutine clears busy after a random delay. CollectRabbit
 * puts a slot back to idle and flips its side.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class CreateRabbit : MonoBehaviour {
    /// <summary>
    /// Slot count.
    /// </summary>
    private const int list_length = 4;
    public GameObject rabbit_prefab;
    private static CreateRabbit instance;
    private ObscuredBool ready_to_create = false;
    private ObscuredBool busy = false;
    /// <summary>
    /// Holds the slot index while its rabbit is idle, or -1 otherwise; moving_object_list uses the
    /// same convention for moving rabbits.
    /// </summary>
    private int[] object_list;
    private int[] moving_object_list;
    private int[] rotation;
    public GameObject game_menu;

    /// <summary>
    /// Every slot shares the same coordinates. Only the side differs: rotation 180 negates x,
    /// giving (-1, -0.8).
    /// </summary>
    float[,] rabbit_positions = new float[,]{
        { 1, -0.8f },
        { 1, -0.8f },
        { 1.0f, -0.8f },
        { 1.0f, -0.8f }
    };

	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}

    /// <summary>
    /// Resets all slots with random sides and creates the rabbits. Wait(20) holds busy, so no
    /// rabbit moves for the first 20 seconds.
    /// </summary>
    void OnEnable() {
        ready_to_create = false;
        busy = false;
        object_list = new int[list_length];
        moving_object_list = new int[list_length];
        rotation = new int[list_length];

        for (int a = 0; a < list_length; a++) {
            object_list[a] = -1;
            moving_object_list[a] = -1;
            int random_rotation = Random.Range(0, 2);
            if (random_rotation == 0) {
                rotation[a] = 0;
            } else {
                rotation[a] = 180;
            }
        }

        CreateObjects();

        StartCoroutine(Wait(20f));
    }

    /// <summary>
    /// Finds clones by the name "Rabbit" plus the slot, followed by "(Clone)", as set in
    /// CreateObjects and Instantiate.
    /// </summary>
    public void DisableFunction() {
        for (int a = 0; a < list_length; a++) {
            if (object_list[a] != -1) {
                Destroy(GameObject.Find("Rabbit" + a + "(Clone)"));
            }

            if (moving_object_list[a] != -1) {
                Destroy(GameObject.Find("Rabbit" + a + "(Clone)"));
            }
        }
    }

    public static CreateRabbit Instance {
        get {
            return instance;
        }
    }
	
	void Update () {
        if (game_menu.activeInHierarchy) {
            if(ready_to_create && !busy) {
                ReleaseRabbit();
            }
        }
	}

    void CreateObjects() {
        for (int a = 0; a < list_length; a++) {
            // This refers to the prefab asset. Each pass sets its position, name and rotation,
            // then Instantiate copies it with those values.
            GameObject rabbit = rabbit_prefab;

            if (rotation[a] == 0) {
                rabbit.transform.position = new Vector3(rabbit_positions[a, 0], rabbit_positions[a, 1], 0);
            } else {
                rabbit.transform.position = new Vector3(-rabbit_positions[a, 0], rabbit_positions[a, 1], 0);
            }

            // The release coroutine locates each clone by this name.
            rabbit.gameObject.name = "Rabbit" + a.ToString();

            object_list[a] = a;

            rabbit.GetComponent<RabbitMovement>().Rotation = rotation[a];

            if (rotation[a] == 180) {
                rabbit.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
            } else {
                rabbit.transform.rotation = Quaternion.AngleAxis(0, Vector3.zero);
            }

            Instantiate(rabbit);
        }

        ready_to_create = true;
    }


    public void ReleaseRabbit() {
        StartCoroutine(ReleaseRabbit_());
    }

    /// <summary>
    /// Marks busy for its whole run, so Update waits for the delay at the end before starting
    /// another.
    /// </summary>
    IEnumerator ReleaseRabbit_() {
        busy = true;
        int random = Random.Range(0, list_length);

        // If the picked slot is idle and not moving, its rabbit starts moving. If the slot is idle
        // but already moving, this round releases nothing but still waits.
        if (object_list[random] != -1) { // free
            if (moving_object_list[random] == -1) {
                moving_object_list[random] = object_list[random]; // set to moving
                object_list[random] = -1;

                GameObject temp = GameObject.Find("Rabbit" + random + "(Clone)");
                if (temp) {                    
                    temp.GetComponent<RabbitMovement>().Moving = true;
                    temp.GetComponent<RabbitMovement>().Rotation = rotation[random];
                }
            }
        } else {
            // Draws further slots until one differs from the first pick and is not moving. That
            // slot's value moves into moving_object_list.
            bool exit = false;

            while (!exit) {
                int random2 = Random.Range(0, list_length);

                if (random2 != random && moving_object_list[random2] == -1) {
                    moving_object_list[random2] = object_list[random2]; // set to moving
                    object_list[random2] = -1;

                    GameObject temp = GameObject.Find("Rabbit" + random2 + "(Clone)");
                    if (temp) {                        
                        temp.GetComponent<RabbitMovement>().Moving = true;
                        temp.GetComponent<RabbitMovement>().Rotation = rotation[random2];
                    }
                    exit = true;
                    break;
                }
            }

        }

        // The delay shortens with game time. For example, a game time of 30 gives 5 to 13 seconds,
        // while 150 gives 3 to 10 seconds.
        float game_time = TouchController.Instance.GameTime;
        float delay = 0;
        if(game_time < 60) {
            delay = Random.Range(5.0f, 13.0f);
        } else if (game_time < 120) {
            delay = Random.Range(4.0f, 12.0f);
        } else {
            delay = Random.Range(3.0f, 10.0f);
        }

        yield return new WaitForSeconds(delay);
        busy = false;
    }

    /// <summary>
    /// Only a slot that is not idle changes: it returns to idle and its side flips. The next
    /// release then sends the rabbit the other way. value must be 0 to 3.
    /// </summary>
    public void CollectRabbit(int value) {
        if (object_list[value] == -1) {
            object_list[value] = moving_object_list[value];
            moving_object_list[value] = -1;
            if (rotation[value] == 0) {
                rotation[value] = 180;
            } else {
                rotation[value] = 0;
            }
        }
    }

    /// <summary>
    /// Other code can set this false to stop Update from starting releases.
    /// </summary>
    public bool Ready {
        set {
            ready_to_create = value;
        }
        get {
            return ready_to_create;
        }
    }

    /// <summary>
    /// Keeps busy set for the given seconds and then clears it.
    /// </summary>
    IEnumerator Wait(float delay) {
        busy = true;

        yield return new WaitForSeconds(delay);

        busy = false;
    }

}
