using UnityEngine;

/// <summary>
/// Fires DoTrigger when the player comes within triggerDistance (useDistanceToPlayer), when something
/// enters this object's trigger, or when the player interacts with it. DoReset runs when it leaves.
/// </summary>
public class TriggerByDistance : CGBehaviour, ICGTrigger, ICGInteractive
{
	public Transform player;
	public bool useDistanceToPlayer;
	public float triggerDistance = 2f;
	public AudioClip soundFX;
	public FX triggerFX;

	bool playerInRange;

	void Update ()
	{
		if(useDistanceToPlayer)
		{
			player = FindPlayer();
			if(player)
			{
				bool inRange = Vector3.Distance(transform.position, player.position) <= triggerDistance;
				if(inRange && !playerInRange)
				{
					playerInRange = true;
					DoTrigger();
				}
				else if(!inRange && playerInRange)
				{
					playerInRange = false;
					DoReset();
				}
			}
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if(!useDistanceToPlayer)
		{
			player = other.transform;
			DoTrigger();
		}
	}

	void OnTriggerExit (Collider other)
	{
		if(!useDistanceToPlayer)
		{
			DoReset();
		}
	}

	public void OnPlayerInteract ()
	{
		player = FindPlayer();
		DoTrigger();
	}

	/// <summary>
	/// Plays the sound and effect, then calls OnTrigger on every ICGAction on this object.
	/// </summary>
	public virtual void DoTrigger ()
	{
		SafeAudioPlay(soundFX);
		triggerFX.Emit();
		foreach(ICGAction action in GetComponents<ICGAction>())
		{
			action.OnTrigger();
		}
	}

	public virtual void DoReset ()
	{
		SendMessage("OnReset", SendMessageOptions.DontRequireReceiver);
	}
}
