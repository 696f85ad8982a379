/*
 * On trigger, rewinds the legacy Animation and plays the chosen clip by name, skipping when either
 * is unset.
 */
using UnityEngine;

public class PlayLegacyAnimation : CGBehaviour, ICGAction
{
	public Animation legacyAnim;
	public AnimationClip animClipName;

	public void OnTrigger () {
		if( legacyAnim && animClipName ){
			legacyAnim.Rewind();
			legacyAnim.Play( animClipName.name );
		}
	}
}
