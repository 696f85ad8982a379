/*
 * Moves the hands of a clock from GameStats' time left over the total time. During last call, it
 * also pulses a face material between red and its starting colour.
 */
using UnityEngine;

public class Clock : MonoBehaviour {

   GameStats gameStats;
   GoalTarget goalTarget;
   public float percentage;
   public Transform minuteHand;
   public Transform hourHand;
   public MeshRenderer myRenderer;

   public Color clockFaceColor;

	// Use this for initialization
	void Start () {
      goalTarget = FindObjectOfType<GoalTarget>();
      gameStats = FindObjectOfType<GameStats>();
      clockFaceColor = myRenderer.materials[2].color;
	}
	
	// Update is called once per frame
	void Update () {

      if (gameStats.isLastCall) {
         // Because timeLeft steps by whole seconds, this alternates each tick and the face flashes
         // red every other second.
         if (gameStats.timeLeft % 2 == 0) {
            myRenderer.materials[2].color = Color.Lerp(myRenderer.materials[2].color, Color.red, Time.deltaTime * 10);
         } else {
            myRenderer.materials[2].color = Color.Lerp(myRenderer.materials[2].color, clockFaceColor, Time.deltaTime * 10);
         }
      }

      // Falls from 1 at the start to 0 at closing; for example, 30 of 60 seconds left gives 0.5.
      percentage = gameStats.timeLeft / gameStats.timeUntilClose;

      //0 un-percent = 90 is 12, -360 = back to 12
      Vector3 localTarget = minuteHand.transform.localEulerAngles;
      // At 0.5 this gives -180 + 90 = -90, half a turn, so the minute hand makes one full turn
      // over the game.
      localTarget.y = (percentage * -360f) + 90f;
      minuteHand.transform.localEulerAngles = localTarget;

      //0 un-percent = 17 is 12, -360*0.05 = back to 12
      localTarget = hourHand.transform.localEulerAngles;
      // The hour hand covers only 5% of a turn, 18 degrees, across the whole game.
      localTarget.y = (percentage * -360 * 0.05f) + 17;
      hourHand.transform.localEulerAngles = localTarget;

      
	}
}
