/*
 * Caps the frame rate and goes fullscreen on start, then loads the scene named in levelname when
 * LoadIt is called.
 */
using UnityEngine;

public class LoadGame : MonoBehaviour 
{

	public string levelname;

	void Start()
	{
		Application.targetFrameRate = 60;
		// Uses the last entry of Screen.resolutions for both width and height.
		Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length-1].width,
		                     Screen.resolutions[Screen.resolutions.Length-1].height,
		                     true);
	}
	public void LoadIt()
	{
		Application.LoadLevel(levelname);
	}
}
