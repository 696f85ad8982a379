/*
 * Keeps exactly one object of a list active and steps through the list with wrap-around. An
 * optional receiver is messaged after each switch.
 */
using UnityEngine;

public class SwitchBetween : MonoBehaviour, ICGAction
{
	public GameObject[] switchBetweenThese;
	public int activeIndex = 0;
	
	public GameObject notifyOnSwitch;
	public string notifyMessage;
	
	public void SwitchTo( int index ){
		// index must lie inside the array; OnNext and OnPrevious wrap it before calling.
		switchBetweenThese[index].SetActive( true );
		
		for( int i = 0; i < switchBetweenThese.Length; i++ ){
			if( i != index ){
				switchBetweenThese[i].SetActive( false );
			}
		}
		
		// Called without options, SendMessage requires a receiver on the target.
		if( notifyOnSwitch && notifyMessage != string.Empty ){
			notifyOnSwitch.SendMessage( notifyMessage );
		}
	}
	
	public void OnTrigger(){ OnNext(); }
	public void OnReset(){ activeIndex = 0; SwitchTo( activeIndex ); }
	public void OnToggle(){ OnNext(); }
	
	public void OnNext(){
		activeIndex++;
		// With 3 entries, index 2 steps to 3 and wraps to 0.
		if( activeIndex >= switchBetweenThese.Length ){
			activeIndex = 0;
		}
		SwitchTo( activeIndex );
	}
	
	public void OnPrevious(){
		activeIndex--;
		if( activeIndex < 0 ){
			// Stepping back from 0 gives -1, which wraps to the last index, 2 for three entries.
			activeIndex = switchBetweenThese.Length - 1;
		}
		SwitchTo( activeIndex );
	}
}
