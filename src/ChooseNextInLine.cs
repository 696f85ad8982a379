/*
 * Passes a chosen seat index to the scene's GoalTarget, which uses it for its next move.
 */
using UnityEngine;

public class ChooseNextInLine : MonoBehaviour {

   GoalTarget goalTarget;

	// Use this for initialization
	void Start () {
      goalTarget = FindObjectOfType<GoalTarget>();
	}
	
	public void ChooseNext(int next) {
      goalTarget.NextInLine(next);
   }

}
