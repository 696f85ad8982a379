using UnityEngine;

public class StayLevel : MonoBehaviour {

	// Update is called once per frame
	void Update () {
      // Eases back to upright each frame at a rate set by Time.deltaTime*10.
      transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * 10);
	}
}
