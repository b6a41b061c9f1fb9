/*
 * Holds a tile's label and tween references, and removes its own GameObject after a delay by
 * scheduling DestroyNow through Unity's Invoke.
 */
using UnityEngine;

public class CubeMain : MonoBehaviour
{
	public dfLabel CubeLabel;
	public dfTweenVector2 CubeTween_ScaleBig;
	public dfTweenGroup CubeTween_Attack;
	public dfTweenGroup CubeTween_ScaleBig_Reset;
	public dfTweenVector3 CubeTween_MoveReset;
	public dfTweenColor32 CubeTween_Flash;

	public void DestroyDelay(float _DelayTime){
		Invoke ("DestroyNow", _DelayTime);		
	}
	void DestroyNow(){
		Destroy (this.gameObject);
	}
}
