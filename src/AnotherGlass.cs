/*
 * Keeps one glass ready at this object's spot. When there is no current glass, it spawns one 8
 * units back on z. After a half-second wait, it eases the glass forward for about half a second
 * and then marks it loaded. A glass that leaves the throw area is let go, so the next frame spawns
 * another.
 */
using UnityEngine;
using System.Collections;

public class AnotherGlass : MonoBehaviour {

   public GameObject anotherGlass;
   public GameObject currentGlass;

	// Update is called once per frame
	void Update () {
      if (currentGlass) {
         if (currentGlass.GetComponent<ThrowGlass>().OutOfThrowArea()) {
            //Remove current glass.
            currentGlass = null;
         }
      } else {
         //Make a new glass here
         currentGlass = Instantiate(anotherGlass, transform.position - new Vector3(0, 0, 8), Quaternion.identity) as GameObject;
         StartCoroutine(ReadyGlass());
      }

	}

   IEnumerator ReadyGlass() {
      yield return new WaitForSeconds(0.5f);
      float t = 0.5f;
      while (t > 0) {

         // Each frame closes a share of the remaining gap, so the glass slows as it nears this
         // spot.
         currentGlass.transform.position = Vector3.Lerp(currentGlass.transform.position, transform.position, Time.deltaTime*6);
         yield return null;
         t -= Time.deltaTime;
      }

      currentGlass.GetComponent<ThrowGlass>().Loaded();
   }


}
