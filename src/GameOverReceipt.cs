/*
 * Fills the game-over summary labels from the final stats passed to SetInfo. Money values are
 * shown with two decimals. The fired object is shown only when the total score is negative.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverReceipt : MonoBehaviour 
{
	public Text l_totalScore;
	public Text l_beersServed;
	public Text l_beersWasted;
	public Text l_accuracy;
	public Text l_fastestServe;
	public Text l_brokenGlasses;
	public Text l_spilledDrinks;
	public Text l_unserved;
	public GameObject fired;
	
	public void SetInfo(float totalScore, 
	                               int beersServed,
	                               float beersWasted,
	                               float accuracy,
	                               float fastestServe,
	                               int brokenGlasses,
	                               int spilledDrinks,
	                               int unserved)
	{
		l_totalScore.text = "$" + totalScore.ToString("0.00");
		l_beersServed.text = beersServed.ToString();
		l_beersWasted.text = "$" + beersWasted.ToString("0.00");
		// Accuracy arrives as a fraction and is scaled to a whole percent, so 0.856 becomes "86%".
		l_accuracy.text = (accuracy*100f).ToString("0") + "%";
		// A fastest serve of 10000 or more prints "Nope." instead of a time in seconds.
		if(fastestServe < 10000f)
		{
			l_fastestServe.text = fastestServe.ToString("0.00") + "s";
		}
		else
		{
			l_fastestServe.text = "Nope.";
		}
		
		l_brokenGlasses.text = brokenGlasses.ToString();
		l_spilledDrinks.text = spilledDrinks.ToString();
		l_unserved.text = unserved.ToString();
		// Because the flag is set on every call, showing a non-negative score hides the fired
		// object again.
		fired.SetActive(totalScore < 0f);
	}
}
