using UnityEngine;


public class Ground : MonoBehaviour {

    void OnCollisionEnter2D (Collision2D col) {

        //If collison, calls the scripts Grounded-function when jumping is done. Ignores "side" collision.
		
            if (col.contacts.Length > 0 )
            { 
                ContactPoint2D contact = col.contacts[0];

                // The normal points from the ground toward the player, so a negative dot with up
                // means the player is on top; side hits give about zero and are ignored.
                if (Vector3.Dot(contact.normal, Vector3.up) < 0 && col.gameObject.tag == "Player")
                {
                    TouchController.Instance.Grounded();
                }
            }
	}

    void OnCollisionStay2D (Collision2D col)
    {
        //If still collision after contact, fx running platform.
       if(col.gameObject.tag =="Player" && TouchController.Instance.OnGround == false)
       {
             if (col.contacts.Length > 0)
             {
                 ContactPoint2D contact = col.contacts[0];

                 if (Vector3.Dot(contact.normal, Vector3.up) < 0)
                 {
                     TouchController.Instance.Grounded();
                 }
             }
        }
    }
	

	void OnCollisionExit2D(Collision2D col){

        // Calls script for jumping when the player leaves the collision.
        if (col.gameObject.tag == "Player")
        {
            // Any Player exit marks not grounded, including leaving through a side contact.
            TouchController.Instance.NotGrounded();
        }
    }
}
