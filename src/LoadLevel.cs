/*
 * Loads the named scene when triggered, either additively or in place of the current one; a name
 * that cannot be loaded does nothing.
 */
using UnityEngine;

public class LoadLevel : CGBehaviour, ICGAction
{
	public string levelName;
	public bool loadAdditively;
	
	public void OnTrigger() {
		if( Application.CanStreamedLevelBeLoaded( levelName ) ){
			if( loadAdditively ){
				Application.LoadLevelAdditive( levelName );
			}else{
				Application.LoadLevel( levelName );
			}
		}
	}
}
