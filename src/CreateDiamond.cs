/*
 * Spawns diamonds at five fixed points, one at a time, with a random 1–3 second pause between
 * spawns, and records which points are occupied. Update calls Create only when no pause is
 * running, and Create always starts the next pause, so Wait sets the pace. The created flags are
 * shared through the static Instance: a pickup clears its slot with SetCreatedDiamond so that
 * point can be filled again. DisableFunction removes every object tagged Diamond but leaves the
 * flags alone, and OnEnable resets them.
 */
using UnityEngine;
using System.Collections;

public class CreateDiamond : MonoBehaviour {

    private bool busy;
    /// <summary>
    /// The first component to run Start is kept here, and later ones don't replace it.
    /// </summary>
    private static CreateDiamond instance;

    public GameObject obj_diamond;

    /// <summary>
    /// Each row is an x, y spawn point, and the row number is the digit put into the spawned
    /// object's name.
    /// </summary>
    private float[,] coords = new float[5, 2] { { 0.1f, 0.165f }, { -0.375f, 0.5f }, { -0.35f, -0.175f }, { 0.275f, -0.425f }, { 0.5f, 0.65f } };
    private bool[] created = new bool[5];

    
    void Start()
    {
        if(instance == null)
        {
            instance = this;
        }

        //Initalize created array
        for (int z = 0; z < created.Length; z++)
        {
            created[z] = false;
        }
    }

    public static CreateDiamond Instance
    {
        get { return instance; }
    }

    public void SetCreatedDiamond(int array_number, bool value)
    {
        created[array_number]= value;
    }

    public bool GetCreatedDiamond(int array_number)
    {
       return created[array_number];
    }

    void OnEnable () {

        busy = false;

        //Initalize created array
        for (int z = 0; z < created.Length; z++)
        {
            created[z] = false;
        }

        // Spawning begins with a pause, so the first diamond appears 1–3 seconds after enabling.
        StartCoroutine(Wait());

	}

    public void DisableFunction()
    {
        //Destroys the diamonds when the current game is over.
        GameObject[] diamonds = GameObject.FindGameObjectsWithTag("Diamond");

        foreach (GameObject diamond in diamonds)
        {
            Destroy(diamond.gameObject);
        }
    }
	
	void Update () {

        if (busy == false)
        {
            Create();
        }

    }

    void Create () {

        // The prefab's own position and name are set before Instantiate so the clone copies them.
        // A clone named Diamond3(Clone) has the digit 3 at index 7.
        GameObject go_diamond = obj_diamond;

        if (DiamondsFull() == false)
        {
            int r = Random.Range(0, 5);

            if (created[r] == false)
            {
                go_diamond.transform.position = new Vector3(coords[r, 0], coords[r, 1], 0);
                go_diamond.gameObject.name = "Diamond" + r;
                Instantiate(go_diamond);
                created[r] = true;
            }
            else
            {
                bool flag = false;

                // DiamondsFull was false and slot r is taken, so a free slot other than r exists,
                // and this loop ends once it draws that slot.
                while (flag == false)
                {
                    int ran = Random.Range(0, 5);

                    if (ran != r && created[ran] == false)
                    {
                        go_diamond.transform.position = new Vector3(coords[ran, 0], coords[ran, 1], 0);
                        go_diamond.gameObject.name = "Diamond" + ran;
                        Instantiate(go_diamond);
                        created[ran] = true;

                        flag = true;
                    }

                    if (DiamondsFull() == true && flag == false)
                    {
                        flag = true;
                        break;
                    }
                    
                }
                
            }
            
        }

        StartCoroutine(Wait());

    }

    bool DiamondsFull()
    {
        bool value = false;

        int count = 0;

        //Checks if diamond variables in created array are true. Is used to check if there are no diamonds left to spawn.
        for (int x = 0; x < created.Length; x++)
        {
            if (created[x] == true)
            {
                count++;
            }

            // This is only reached when all five flags are set.
            if(count == created.Length)
            {
                value = true;
                break;
            }
        }
        
        return value;
    }

    IEnumerator Wait()
    {
        // The flag is set before the yield, so it takes effect at once when Create starts this
        // coroutine.
        busy = true;

        yield return new WaitForSeconds(Random.Range(1f, 3f));

        busy = false;
    }
}
