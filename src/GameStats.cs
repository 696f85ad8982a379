/*
 * Holds the round's countdown, money and glass counts, and runs the start, last-call and closing
 * sequence. Start freezes time until GameStart begins a once-a-second tick. The tick counts down,
 * raises last call and, at zero, schedules GameOver three seconds later. Other scripts report
 * tips, spills and breaks through the public methods, and each one updates money and its label.
 * GameOver counts glasses left waiting and fills the receipt.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStats : MonoBehaviour {

   [Header("Config Params")]
   public float timeUntilClose = 60f;
   public float lastCall = 10f; //at this point left change to last call mode
   public float costPerSpill = 1f;
   public float costPerSmash = 2f;
   public float tipMultiplier = 2f;
   public int maxFrameRate = 30;

   [Header("References")]
   public Text moneyLabel;
   public Text timeLabel;
   public GameObject gameOverScreen; 
   public GameObject gameStartScreen; 
   public Text gameOverText; 
   public GameObject coin;
   public Transform coinOrigin;
   public Animation tipJar;

   public GameOverReceipt gameOverReceipt;
   public GameObject closingTimeTitle;
   public GameObject lastCallTitle;

   public Light sceneLight;

   [Header("Sounds")]
   public AudioSource audioSource;
   public AudioSource clockAudio;
   public AudioClip sound_coinClink;
   public AudioClip sound_clockTick;
   public AudioClip sound_lastCall;

   [Header("Game Stats")]
   public float timeLeft;
   public int glassesServed;
   public int spilledGlasses;
   public int brokenGlasses;
   public int scoredGlasses;
   public int abandonedGlasses;
   public float totalTips;
   public float money = 10f; 
   /// <summary>
   /// Starts far above any real serve time, so the first score GoalTarget reports becomes the
   /// fastest.
   /// </summary>
   public float fastestServe = 10000000;
   public bool isLastCall;

	void Start () {
      Application.targetFrameRate = maxFrameRate;
      timeLeft = timeUntilClose;
      gameStartScreen.SetActive(true);
      // A zero time scale holds scaled waits and frame-time motion until GameStart sets it back to
      // 1.
      Time.timeScale = 0;
	}

   public void GameStart() {
      Time.timeScale = 1;
      // The first tick comes after one second and then repeats each second until it is cancelled
      // at zero.
      InvokeRepeating("TimerTick", 1f, 1f);

   }

   void TimerTick() {
      clockAudio.PlayOneShot(sound_clockTick);
      timeLeft--;
      timeLabel.text = timeLeft.ToString("0") + "s until closing!";
      
      // The banner shows two ticks before the mode starts; with lastCall 10 it appears at 11 left,
      // and last call begins at 9.
      if (!isLastCall && timeLeft < lastCall + 2) {
         lastCallTitle.SetActive(true);
      }

      if (!isLastCall && timeLeft < lastCall) {
         isLastCall = true;
         clockAudio.volume = 1;
         PlaySound(sound_lastCall, 0f);
      }

      // Exact equality holds because timeLeft moves in whole steps from a whole start such as 60.
      if (timeLeft == 0) {
         lastCallTitle.SetActive(false);
         closingTimeTitle.SetActive(true);
         //finish
         Invoke("GameOver", 3);
         // With the ticks stopped, timeLeft stays at 0, which Update uses to dim the light.
         CancelInvoke("TimerTick");
      }
   }

   void Update() {

      if (Input.GetKeyDown(KeyCode.Escape)) {
         Application.Quit();
      }
      if (timeLeft <= 0) {
         // Eases the light toward darkness each frame once closing time arrives.
         sceneLight.intensity = Mathf.Lerp(sceneLight.intensity, 0, Time.deltaTime * 2);
      }
   }

   void PlaySound(AudioClip audioClip, float pitchVariance) {
      // A variance of 0.2 gives a pitch anywhere from 0.8 to 1.2.
      if (pitchVariance == 0) {
         audioSource.pitch = 1;
      } else {
         audioSource.pitch = 1 + Random.Range(-pitchVariance, pitchVariance);
      }

      audioSource.PlayOneShot(audioClip);
   }

   public void GetMoney(float gotMoney){

      // Counted even when the tip is not positive.
      scoredGlasses++;

      if (gotMoney > 0) {
         PlaySound(sound_coinClink, 0.2f);

         Debug.Log("You got a tip! You're now "+gotMoney+" richer!");
         money += gotMoney;
         totalTips += gotMoney;
         tipJar.Play("TipJar_Wiggle");
         UpdateMoneyText();
         // For example, a tip of 2 spawns 3 coins, while 0.3 rounds 0.45 down to 0 and spawns
         // none.
         int coinsToSpawn = Mathf.RoundToInt(gotMoney * 1.5f);
         for (int i = coinsToSpawn; i > 0; i--) {
            Vector3 randOffset = new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
            GameObject coinClone = Instantiate(coin, coinOrigin.position + randOffset, coinOrigin.rotation) as GameObject;
            coinClone.transform.Rotate(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
            coinClone.GetComponent<Rigidbody>().AddRelativeTorque(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));
            // Each coin gets a random spin and a downward push of 5 to 9.
            coinClone.GetComponent<Rigidbody>().AddForce(Vector3.down * Random.Range(5, 10), ForceMode.Impulse);
         }
      } else {
         Debug.LogWarning("Somehow you got a negative tip. CALL SAM!");
      }

   }

   void UpdateMoneyText() {
      // Zero is not positive, so it shows in red as -$0.00.
      if (money > 0) {
         moneyLabel.color = Color.green;
         moneyLabel.text = "$"+money.ToString("0.00");
      } else {
         moneyLabel.color = Color.red;
         moneyLabel.text = "-$" + Mathf.Abs(money).ToString("0.00");
      }
   }

   public void SpillBeer(){
      spilledGlasses++;
      money -= costPerSpill;
      UpdateMoneyText();
   }

   public void BreakGlass(){
      brokenGlasses++;
      money -= costPerSmash;
      UpdateMoneyText();
   }

   /// <summary>
   /// Glasses still waiting on the bar at closing count as abandoned.
   /// </summary>
   void GameOver() {
      ThrowGlass[] myGlasses = FindObjectsOfType<ThrowGlass>();
      foreach (ThrowGlass tg in myGlasses) {
         if (tg.myState == ThrowGlass.GlassState.WaitingOnBar) {
            abandonedGlasses++;
         }
      }
      // The third value is total losses; for example, 2 smashes and 3 spills at default costs give
      // 2*2 + 3*1 = 7. The fourth is scored glasses over served glasses.
      gameOverReceipt.SetInfo(money, scoredGlasses, brokenGlasses * costPerSmash + spilledGlasses * costPerSpill, (float)scoredGlasses / glassesServed, fastestServe, brokenGlasses, spilledGlasses, abandonedGlasses);
      gameOverScreen.SetActive(true);
   }

   public void ReloadLevel() {
      // Reloading the Game scene resets every value here to its starting setting.
      Application.LoadLevel("Game");
   }

}
