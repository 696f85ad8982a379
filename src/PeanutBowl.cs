/*
 * After the first hit by a collider tagged Glass, waits one second and then sets the bowl's mass
 * to 0.5. Later hits change nothing.
 */
using UnityEngine;

public class PeanutBowl : MonoBehaviour {

   bool wasHit;  

   
   void OnCollisionEnter(Collision who) {

      if (!wasHit && who.collider.tag == "Glass") {
         wasHit = true;
         Invoke("ReduceMass", 1f);
      }
   }

   void ReduceMass() { 
      GetComponent<Rigidbody>().mass = 0.5f;
   }
}
