/*
 * Switches a customer's animator between ordering, drinking and idle. Ordering falls back to idle
 * after 10 seconds, and drinking after 5. Each state call first cancels any pending fallback, so
 * only the latest one runs.
 */
using UnityEngine;

public class Goal : MonoBehaviour {

   public Animator myCustomer;

   public void GoalActive() {
      CancelInvoke();
      myCustomer.SetBool("Idle", false);
      myCustomer.SetBool("Drinking", false);
      myCustomer.SetBool("Ordering", true);
      Invoke("GoalIdle", 10f);
   }

   public void GoalScored() {
      CancelInvoke();
      myCustomer.SetBool("Ordering", false);
      myCustomer.SetBool("Idle", false);
      myCustomer.SetBool("Drinking", true);
      Invoke("GoalIdle", 5f);
   }

   public void GoalIdle() {
      myCustomer.SetBool("Ordering", false);
      myCustomer.SetBool("Idle", true);
      myCustomer.SetBool("Drinking", false);
   }

   public void GiveGlass(GameObject glass) {
      // The delivered glass is removed from the scene.
      Destroy(glass);
   }

}
