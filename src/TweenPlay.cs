/*
 * Each time the object is enabled, plays whichever of the two tweens is assigned.
 */
using UnityEngine;

public class TweenPlay : MonoBehaviour
{
	public dfTweenColor32 dftColor32;
	public dfTweenFloat dftFloat;

	private void OnEnable() {
		if(dftColor32 != null){
			dftColor32.Play();
		}
		if (dftFloat != null) {
			dftFloat.Play();
		}
	}
}
