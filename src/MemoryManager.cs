/*
 * Keeps one persistent instance that survives scene loads, while later copies remove only their
 * own component. When ReceivedMemoryWarning is invoked, it forces a garbage collection and unloads
 * unused assets; the message text is ignored.
 */
using UnityEngine;

public class MemoryManager : MonoBehaviour {

    private static MemoryManager instance;

    // Use this for initialization
    void Start() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(this);
            gameObject.name = "MemoryManager";
            Debug.Log("Don't forget to add memory manager to the UnityAppController.mm");
        }
        else {
            GameObject.Destroy(this);
        }
    }

    public void ReceivedMemoryWarning(string message) {
        Debug.Log("Memory Manager: RECEIVED LOW MEMORY WARNING");
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
