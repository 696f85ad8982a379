/*
 * Moves one target between seats, activates that seat's Goal and gives the player timePerGoal
 * seconds before it hops elsewhere. Each move stamps the time, plays an order sound and regrows
 * the collider before it scores again. A scored glass updates the fastest serve, goes to the
 * seat's Goal and triggers a move. At last call the target copies itself onto every seat and
 * hides. Each copy sets up its own seat and stops moving on the timer.
 */
using UnityEngine;
using System.Collections;

public class GoalTarget : MonoBehaviour {

   [Header("References")]
   public Transform[] possiblePositions;
   GameStats gameStats;
   public Goal currentGoal;
   SphereCollider myCollider;
   float myColliderSize;
   public Animation spotLight;

   /// <summary>
   /// The seat last used; random picks avoid it, and FinalRound gives each copy its own seat here.
   /// </summary>
   int lastPosition;
   public bool finalRound;

   [Header("Time")]
   public float timePerGoal = 10;
   public float timeRemaining = 10;
   public float timeWarningAt = 2;
   float timeThisGoal;

   [Header("Sound")]
   public AudioSource audioSource;
   public AudioClip[] sound_order;

   /// <summary>
   /// -1 means no seat has been requested; a value of 0 or more is used for one move and then
   /// reset.
   /// </summary>
   public int nextInLine = -1; 

	// Use this for initialization
	IEnumerator Start () {
      gameStats = FindObjectOfType<GameStats>();
      myCollider = GetComponent<SphereCollider>();
      myColliderSize = myCollider.radius;
      // Stays off until EnableCollider turns it on for the first seat.
      myCollider.enabled = false;
      if (!finalRound) {
         yield return new WaitForSeconds(1);
         GoToRandomPosition();
      } else {
         // A copy is already in place, so it keeps its position and uses the seat index FinalRound
         // gave it.
         yield return new WaitForSeconds(0.1f);
         SetupGoal(transform.position, transform.eulerAngles, lastPosition);
      }

	}
	
	// Update is called once per frame
	void Update () {
      if (!finalRound) {
         // With lastCall 10 this fires at 10 left, one tick before GameStats raises last call.
         if (gameStats.timeLeft <= gameStats.lastCall && !finalRound) {
            FinalRound();
         } else {
            // With timePerGoal 10 and setup at Time.time 20, this reaches 0 at 30 and the target
            // moves.
            timeRemaining = (timeThisGoal + timePerGoal) - Time.time;
            if (timeRemaining <= 0) {
               GoToRandomPosition();
            } else {
               // The check keeps the warning animation from restarting on every frame of the last
               // timeWarningAt seconds.
               if (timeRemaining <= timeWarningAt && !spotLight.IsPlaying("SpotLight_AlmostGone")) {
                  spotLight.Play("SpotLight_AlmostGone");
               }
            }
         }
      }
	}

   public void NextInLine(int next) {
      nextInLine = next;
   }

   void GoToRandomPosition() {
      // Tag and collider are reset before the move, and EnableCollider restores them once the new
      // spot has grown in.
      gameObject.tag = "DontBreakGlass";
      myCollider.enabled = false;
      int posChoice;
      Vector3 newPosition = Vector3.zero;
      Vector3 newRotation = Vector3.zero;
      // A requested seat wins over a random pick, even if it repeats the last seat or is inactive.
      if (nextInLine >= 0) {
         posChoice = nextInLine;
         newPosition = possiblePositions[nextInLine].position;
         newRotation = possiblePositions[nextInLine].eulerAngles;
         nextInLine = -1;
      } else {
         posChoice = Random.Range(0, possiblePositions.Length);
         newPosition = possiblePositions[posChoice].position;
         newRotation = possiblePositions[posChoice].eulerAngles;
         if (possiblePositions.Length > 1) {
            // Re-rolls until the seat differs from the last one and is active in the hierarchy.
            do {
               posChoice = Random.Range(0, possiblePositions.Length);
               newPosition = possiblePositions[posChoice].position;
               newRotation = possiblePositions[posChoice].eulerAngles;
            } while (lastPosition == posChoice || !possiblePositions[posChoice].gameObject.activeInHierarchy);
         } //else we only have one position here
      }     
      lastPosition = posChoice;
      SetupGoal(newPosition, newRotation, posChoice);
   }

   public void SetupGoal(Vector3 newPosition, Vector3 newRotation, int posChoice) {
      // The timestamp feeds both the countdown in Update and the serve time in ScoredGoal.
      timeThisGoal = Time.time;
      //assign values
      transform.position = newPosition;
      transform.eulerAngles = newRotation;
      currentGoal = possiblePositions[posChoice].GetComponent<Goal>();
      currentGoal.GoalActive();
      // Clears any pending Invoke calls on this component before the spotlight restarts.
      CancelInvoke();
      spotLight.Stop();
      spotLight.Play("SpotLight_Normal");
      PlaySound(sound_order[Random.Range(0, sound_order.Length)], 0.2f);

      StartCoroutine(EnableCollider());
   }

   void PlaySound(AudioClip audioClip, float pitchVariance) {
      if (pitchVariance == 0) {
         audioSource.pitch = 1;
      } else {
         audioSource.pitch = 1 + Random.Range(-pitchVariance, pitchVariance);
      }

      audioSource.PlayOneShot(audioClip);
   }
   
   /// <summary>
   /// For one second the radius grows from 0.01 toward its saved size as a solid body tagged
   /// DontBreakGlass. It then becomes a trigger at full size with the GoalTarget tag.
   /// </summary>
   IEnumerator EnableCollider() {
      gameObject.tag = "DontBreakGlass";
      myCollider.enabled = true;
      myCollider.isTrigger = false;
      myCollider.radius = 0.01f;
      float t = 1;
      while (t > 0) {
         myCollider.radius = Mathf.Lerp(myCollider.radius, myColliderSize, Time.deltaTime * 3);
         yield return null;
         t -= Time.deltaTime;
      }
      // The lerp only approaches the target, so the exact size is set at the end.
      myCollider.radius = myColliderSize;
      myCollider.isTrigger = true;
      gameObject.tag = "GoalTarget";
   }

   void FinalRound() {
      finalRound = true;
      GameObject[] newTargets = new GameObject[possiblePositions.Length];
      // Copies take the full size, even while this collider is still growing.
      myCollider.radius = myColliderSize;
      for (int i = 0; i < newTargets.Length; i++) {
         // Every seat starts ordering at once.
         possiblePositions[i].GetComponent<Goal>().GoalActive();
         newTargets[i] = Instantiate(gameObject, possiblePositions[i].position, transform.rotation) as GameObject;
         newTargets[i].transform.parent = transform.parent;
         newTargets[i].name = "GoalTarget_" + i;
         // Each copy serves its own seat, set up in its Start.
         newTargets[i].GetComponent<GoalTarget>().lastPosition = i;
      }
      // Only the copies take part after this.
      gameObject.SetActive(false);
   }

   public void ScoredGoal(GameObject goalGlass) {
      float scoreTime = Time.time - timeThisGoal;
      // The copies share one GameStats value, so this keeps the quickest serve across every
      // target.
      if (scoreTime < gameStats.fastestServe) {
         gameStats.fastestServe = scoreTime;
      }
      currentGoal.GoalScored();
      currentGoal.GiveGlass(goalGlass);
      GoToRandomPosition();
   }
}
