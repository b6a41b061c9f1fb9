/*
 * Flash plays the assigned tween group at once.
 */
using UnityEngine;

public class TweenFlash : MonoBehaviour
{
	public dfTweenGroup dftGroup;
	public void Flash(float _sec){
		dftGroup.Play ();
	}
}
