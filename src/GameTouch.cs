/*
 * While enabled, subscribes to EasyTouch swipe-end events and passes each swipe's direction name
 * to GameMain.MoveCubeTouch.
 */
using UnityEngine;

public class GameTouch : MonoBehaviour
{
	public GameMain Main;
	public dfLabel DebugLog;
	Vector2 PointOld;

	public void OnEnable () 
	{
		// Each enable adds the handler; OnDisable removes it again.
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
	}

	void OnDisable () 
	{
		UnsubscribeEvent();
	}

	void UnsubscribeEvent() 
	{
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
	}
	
	void On_SwipeEnd (Gesture gesture)
	{
		Debug.Log (gesture.swipe.ToString()+" : "+gesture.swipeVector.normalized);
		// The move is chosen from the enum's name, not from the swipe vector.
		Main.MoveCubeTouch(gesture.swipe.ToString());
	}


}
