// Stand-in for EasyTouch, the touch-gesture library: a swipe's end is handed to On_SwipeEnd with
// its direction, taken from the swipe's longer axis. It is not EasyTouch's code.
using UnityEngine;

public class Gesture
{
	public EasyTouch.SwipeType swipe;
	public Vector2 swipeVector;
}

public class EasyTouch
{
	public enum SwipeType { None, Left, Right, Up, Down }

	public delegate void SwipeEndHandler(Gesture gesture);

	public static SwipeEndHandler On_SwipeEnd;

	/// <summary>
	/// The touch screen: a finger has swiped by _SwipeVector (y up) and lifted.
	/// </summary>
	public static void SwipeEnd(Vector2 _SwipeVector){
		Gesture gesture = new Gesture();
		gesture.swipeVector = _SwipeVector;
		if(System.Math.Abs(_SwipeVector.x) >= System.Math.Abs(_SwipeVector.y)){
			gesture.swipe = _SwipeVector.x < 0 ? SwipeType.Left : SwipeType.Right;
		}else{
			gesture.swipe = _SwipeVector.y < 0 ? SwipeType.Down : SwipeType.Up;
		}
		if(On_SwipeEnd != null){
			On_SwipeEnd(gesture);
		}
	}
}
