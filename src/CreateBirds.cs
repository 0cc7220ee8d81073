/*
 * Spawns four birds into fixed slots when the object is enabled. While the game menu object is
 * active, it releases them one at a time into flight at random intervals. Three parallel arrays
 * indexed by slot hold the shared state: object_list marks idle birds, moving_object_list marks
 * flying ones, and rotation gives each slot's facing side as 0 or 180. Update starts a release
 * only while ready_to_create is set and busy is clear, and each release keeps busy set until its
 * delay ends. CollectBird returns a slot to idle.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class CreateBirds : MonoBehaviour {
    /// <summary>
    /// Slot count.
    /// </summary>
    private const int list_length = 4;
    public GameObject bird_prefab;
    private static CreateBirds instance;
    private ObscuredBool ready_to_create = false;
    private ObscuredBool busy = false;
    /// <summary>
    /// Holds the slot's own index while its bird is idle, or -1 when it is not; moving_object_list
    /// uses the same convention for flying birds.
    /// </summary>
    private int[] object_list;
    private int[] moving_object_list;
    private int[] rotation;
    public GameObject game_menu;

    /// <summary>
    /// Per-slot x and y spawn coordinates. For rotation 180 the x is negated, so slot 1 then spawns
    /// at (-1.2, 0.2).
    /// </summary>
    float[,] bird_positions = new float[,] {
        { 1.2f, 0.75f },
        { 1.2f, 0.2f },
        { 1.2f, -0.13f },
        { 1.2f, -0.38f }
    };

  

	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}

    /// <summary>
    /// Clears every slot and picks a random side for each, then fills all slots. Wait(10) keeps
    /// busy set, so the first release comes at least 10 seconds after enabling.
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

        StartCoroutine(Wait(10f));
    }

    /// <summary>
    /// Finds each clone by the name Instantiate gave it, which is the prefab name "Bird" plus the
    /// slot, followed by "(Clone)".
    /// </summary>
    public void DisableFunction() {
        for (int a = 0; a < list_length; a++) {
            if (object_list[a] != -1) {
                Destroy(GameObject.Find("Bird" + a + "(Clone)"));
            }

            if(moving_object_list[a] != -1) {
                Destroy(GameObject.Find("Bird" + a + "(Clone)"));
            }
        }
    }

    /// <summary>
    /// Stops any running release or wait and restarts the 10-second hold, so Update starts no
    /// release until it ends.
    /// </summary>
    public void ResetValues() {
        StopAllCoroutines();
        StartCoroutine(Wait(10f));
    }

    public static CreateBirds Instance {
        get {
            return instance;
        }
    }
	
	void Update () {
        if (game_menu.activeInHierarchy) {
            if (ready_to_create && !busy) {
                ReleaseBird();
            }
        }

        
	}

    void CreateObjects() {

        for (int a = 0; a < list_length; a++) {
            // This is the prefab itself. Its position, name and rotation are set before each
            // Instantiate, so each copy takes those values.
            GameObject bird = bird_prefab;

            if (rotation[a] == 0) {
                bird.transform.position = new Vector3(bird_positions[a, 0], bird_positions[a, 1], 0);
            } else {
                bird.transform.position = new Vector3(-bird_positions[a, 0], bird_positions[a, 1], 0);
            }
           
            // ReleaseBird_ relies on this name to locate the clone with GameObject.Find.
            bird.gameObject.name = "Bird" + a.ToString();

            object_list[a] = a;

            bird.GetComponent<BirdMovement>().Rotation = rotation[a];

            if (rotation[a] == 180) {
                bird.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
            } else {
                bird.transform.rotation = Quaternion.AngleAxis(0, Vector3.zero);
            }

            Instantiate(bird);
        }

        ready_to_create = true;
    }

    public void ReleaseBird() {        
        StartCoroutine(ReleaseBird_());
    }

    IEnumerator ReleaseBird_() {
        busy = true;
        // The integer overload excludes the upper bound, so random is in the range 0 to 3.
        int random = Random.Range(0, list_length);

        // An idle slot that is not already moving becomes moving. If the slot is idle but already
        // moving, no bird is released this round, yet the delay below still runs.
        if (object_list[random] != -1) { // free
            if (moving_object_list[random] == -1) {
                moving_object_list[random] = object_list[random]; // set to moving
                object_list[random] = -1;

                GameObject temp = GameObject.Find("Bird" + random + "(Clone)");
                if (temp) {                    
                    temp.GetComponent<BirdMovement>().Flying = true;
                    temp.GetComponent<BirdMovement>().Rotation = rotation[random];
                }
            }
        } else {
            // When the first pick is not idle, other slots are drawn until one differs from it and
            // is not moving. That slot is then marked moving.
            bool exit = false;

            while (!exit) {
                int random2 = Random.Range(0, list_length);

                if (random2 != random && moving_object_list[random2] == -1) {
                    moving_object_list[random2] = object_list[random2]; // set to moving
                    object_list[random2] = -1;

                    GameObject temp = GameObject.Find("Bird" + random2 + "(Clone)");
                    if (temp) {                        
                        temp.GetComponent<BirdMovement>().Flying = true;
                        temp.GetComponent<BirdMovement>().Rotation = rotation[random2];
                    }
                    exit = true;
                    break;
                }
            }
        }

        // The delay range narrows as game time grows. For example, a game time of 90 falls in the
        // middle tier and gives 3 to 10 seconds.
        float game_time = TouchController.Instance.GameTime;
        float delay = 0;
        if (game_time < 60) {
            delay = Random.Range(5.0f, 10.0f);
        } else if (game_time < 120) {
            delay = Random.Range(3f, 10f);
        } else {
            delay = Random.Range(3.0f, 5.0f);
        }

        yield return new WaitForSeconds(delay);
        busy = false;
    }

    /// <summary>
    /// Acts only on a slot that is not idle: the bird moves back to idle and its side flips, so the
    /// next release sets the opposite Rotation. value must be 0 to 3.
    /// </summary>
    public void CollectBird(int value) {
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
    /// Lets other code pause or resume releases without touching the slot arrays.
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
    /// Holds busy for the given seconds so that Update starts no release meanwhile.
    /// </summary>
    IEnumerator Wait(float delay) {
        busy = true;

        yield return new WaitForSeconds(delay);

        busy = false;
    }

}
