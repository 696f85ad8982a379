using UnityEngine;

public class Ammo : TriggerByDistance
{
	//Settings
	public int amountOfAmmo = 1;
	
	// Use this for initialization
	void Start ()
	{
		useDistanceToPlayer = true;//make the object only call the trigger when the player is close enough
	}
	
	/// <summary>
	/// The player needs a ControlBase. Every ranged attack gets amountOfAmmo, with sound and FX
	/// once per ranged attack. The pickup is destroyed even when none match.
	/// </summary>
	public override void DoTrigger ()
	{
		ControlBase control = player.gameObject.GetComponent<ControlBase>();
		foreach (AttackBase attack in control.attacks)
		{
			if(attack.GetComponent<AttackRanged>())
			{
				SafeAudioPlay(soundFX);
				triggerFX.Emit();
				attack.GetComponent<AttackRanged>().GetAmmo(amountOfAmmo);
			}
		}
		Destroy(gameObject);
	}
}
