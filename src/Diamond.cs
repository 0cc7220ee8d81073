using UnityEngine;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;

public class Diamond : MonoBehaviour {

    public GameObject txt_anim;
    public TextMeshPro txt_diamond;
    public AudioSource audio_pickup;
    
    void OnTriggerEnter2D (Collider2D col) {

        // This script is on the player, so col is the diamond; the player's height picks the
        // reward band.
        if(col.tag == "Diamond")
        {
            if(Storage.Instance.Sound == "true")
            {
                audio_pickup.Play();
            }
            
            ObscuredInt diamonds = 0;

            //Randomly gives diamonds on pickup based on the Y position. The higher the more.
            if (this.transform.position.y < -0.2f)
            {
                // Int Random.Range excludes the top, so this band gives 1 to 3 and the top band
                // gives 7 to 11.
                diamonds= Random.Range(1, 4);
            }
            else if (this.transform.position.y < 0.0f)
            {
                diamonds= Random.Range(2, 6);
            }
            else if (this.transform.position.y < 0.2f)
            {
                diamonds= Random.Range(3, 8);
            }
            else if (this.transform.position.y < 0.6f)
            {
                diamonds = Random.Range(6, 10);
            }
            else
            {
                diamonds = Random.Range(7, 12);
            }

            // Edits the assigned text prefab's position and text, then clones it at the diamond's
            // x,y.
            GameObject anim_diamonds = txt_anim;
            anim_diamonds.transform.position = new Vector3(col.transform.position.x, col.transform.position.y, anim_diamonds.transform.position.z);
            anim_diamonds.GetComponent<TextMeshPro>().text = "+" + diamonds;
            Instantiate(anim_diamonds);

            Storage.Instance.Diamond += diamonds;

            //Store variable is limited to 9999 to not end up as negative numbers when calculating.
            if (Storage.Instance.Diamond > 9999)
            {
                Storage.Instance.Diamond = 9999;
            }

            txt_diamond.text = "" + Storage.Instance.Diamond;

            // Character 7 is the index digit after "Diamond" set by CreateDiamond; this only works
            // for single-digit indices.
            int array_number = int.Parse(col.name.Substring(7, 1));

            //Changes bool to false in CreateDiamond script so a new diamond can be spawned to the position in the array. Fx Diamond2 spawns at pos 2 in array.
            CreateDiamond.Instance.SetCreatedDiamond(array_number, false);

            // Clear the spot flag before destroying so CreateDiamond can refill that spot.
            Destroy(col.gameObject);
        }
	}
}
