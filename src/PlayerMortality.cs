using UnityEngine;

/// <summary>
/// Adds checkpoint respawn or a level reload on death.
/// </summary>
public class PlayerMortality : Mortality
{
	public bool reloadLevelOnDeath;
	
	//these can't be exposed or they will reset everytime you save the script.
	[HideInInspector]
	public Vector3 checkPointPosition;
	[HideInInspector]
	public Quaternion checkPointRotation;
	
	//Settings
	public bool autoRespawn = true;
	public float respawnDelay = 2;//seconds until the player auto respawns after dying

	/// <summary>
	/// Base Start is not called, so aiEnemy stays null. The spawn point becomes the first
	/// checkpoint.
	/// </summary>
	public override void Start()
	{
		controls = GetComponents<ControlBase>();
		SaveCheckpoint();//set the current position as a checkpoint
	}
	
	public override void ChangeHealth(float change)
	{
		//Increase or Decrease the current Health
		//apply change
		currentHealth += change;
		//limit the upper and lower bounds of health from min = 0 to max = maxHealth
		currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
		//Check if health is 0 and call the CheckPoint method to restart the player at a saved location or replay the level
		if (currentHealth <= 0)
		{
			Die();
			// A reload takes precedence over autoRespawn. With neither set, the player stays dead.
			if(reloadLevelOnDeath)
			{
				Application.LoadLevel(Application.loadedLevel);
			}
			else if(autoRespawn)
			{
				Invoke("Respawn",respawnDelay);
			}
		}
	}
	
	public void Respawn()
	{
		// Clears the stun and raises eRecovered. canMove is not reset here.
		Recover();
		if (controls.Length > 0)
		{
		    foreach (ControlBase control in controls)
		    {
		        control.inControl = true;
		    }
		}
		//reset the character back to the last checkpoint
		LoadCheckpoint();	
	}
	
	//this is called everytime the player reaches a checkpoint. may be in player or in the checkpoint
	public void SaveCheckpoint()
	{
		//set the current health to be preserved to saved health
		PlayerPrefs.SetFloat("SavedHealth", currentHealth);
		//set the current position to be preserved
		checkPointPosition = transform.position;
		//set the current Rotation to be preserved
		checkPointRotation = transform.rotation;
	}
	
	//this is called when the player respawns after the players health changes and == 0
	public void LoadCheckpoint()
	{
		//reset health
		currentHealth = 0;
		//we will call restore health and add back the saved health
		RestoreHealth(PlayerPrefs.GetFloat("SavedHealth"));
		//update the players current position and rotation to the preserved ones
		transform.position = checkPointPosition;
		transform.rotation = checkPointRotation;
	}
}
