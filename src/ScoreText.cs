/*
 * Animates a floating label: after a short delay it drifts upward while fading out, then destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreText : MonoBehaviour 
{
	public float speed = 0.5f;

	private IEnumerator Start()
	{
		TextMesh myText = GetComponent<TextMesh>();
		yield return new WaitForSeconds(0.1f);
		// t starts at 1 and loses Time.deltaTime each frame, so the fade lasts about one second
		// and the alpha goes from 1 toward 0.
		float t = 1f;
		while(t >= 0f)
		{
			transform.Translate(Vector3.up * Time.deltaTime * speed);
			Color tempColor = myText.color;
			tempColor.a = t;
			myText.color = tempColor;
			yield return null;
			t -= Time.deltaTime;
		}
		yield return new WaitForSeconds(0.1f);
		Destroy(gameObject);
	}
}
