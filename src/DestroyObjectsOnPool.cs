/*
 * Returns pool objects that hit this trigger to ObjectsPool, using the number in the object's name
 * with "(Clone)" removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DestroyObjectsOnPool : MonoBehaviour {

    void OnTriggerEnter2D (Collider2D col) {

        if(col.tag == "PoolObject")
        {
            ObjectsPool.Instance.CollectObject(int.Parse(col.gameObject.name.Replace("(Clone)", string.Empty)));
        }
	}
}
