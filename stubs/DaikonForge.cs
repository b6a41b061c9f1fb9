// Stand-in for the Daikon Forge GUI (df* controls, df tween components, DaikonForge.Tween), with only
// the members the game's scripts, src/DaikonForge/Editor/Type.cs and the example use. Controls keep
// their state; nothing is drawn: the example prints what they show. It is not Daikon Forge's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class dfEventCategoryAttribute : Attribute
{
	public dfEventCategoryAttribute(string _Category){
	}
}

public class dfList<T>
{
}

public class dfRenderData
{
}

public class dfTouchInfo
{
}

public class dfGestureBase
{
}

public class dfTouchEventArgs
{
}

public class dfDragEventArgs
{
}

public class dfFocusEventArgs
{
}

public class dfMouseEventArgs
{
}

public class dfKeyEventArgs
{
	public char Character;
}

public class dfControl : MonoBehaviour
{
	bool isVisible = true;

	/// <summary>
	/// Reads false while the control's object is inactive.
	/// </summary>
	public bool IsVisible {
		get { return isVisible && gameObject.activeInHierarchy; }
		set { isVisible = value; }
	}
	public Vector3 RelativePosition { get; set; }
	public float Opacity { get; set; }
	public float Width { get; set; }
	public float Height { get; set; }
	public int ZOrder { get; set; }

	public IEnumerable<dfControl> Controls {
		get { return transform.children.Select(t => t.gameObject.GetComponent<dfControl>()).Where(c => c != null); }
	}

	public T AddControl<T>() where T : dfControl, new(){
		GameObject go = new GameObject(typeof(T).Name);
		T control = go.AddComponent<T>();
		AddControl(control);
		return control;
	}

	/// <summary>
	/// Puts the control under this one, on top of the controls already here.
	/// </summary>
	public void AddControl(dfControl _Child){
		_Child.ZOrder = Controls.Select(c => c.ZOrder + 1).DefaultIfEmpty(0).Max();
		_Child.transform.SetParent(transform);
		PlayerLoop.Refresh(_Child.gameObject);
	}

	public dfControl AddPrefab(GameObject _Prefab){
		dfControl control = UnityEngine.Object.Instantiate(_Prefab).GetComponent<dfControl>();
		AddControl(control);
		return control;
	}
}

public class dfPanel : dfControl
{
}

public class dfLabel : dfControl
{
	public string Text { get; set; }
	public Color32 BackgroundColor { get; set; }
	public float TextScale { get; set; }
}

public class dfButton : dfControl
{
	public string Text { get; set; }
}

public class dfSlicedSprite : dfControl
{
	public Color32 Color { get; set; } = new Color32(255, 255, 255, 255);
}

public class dfProgressBar : dfControl
{
	public float Value { get; set; }
	public float MaxValue { get; set; }
}

public class dfTextbox : dfControl
{
	string text = string.Empty;
	int cursorIndex;
	public int MaxLength { get; set; }
	public event PropertyChangedEventHandler<string> TextChanged;

	public string Text {
		get { return text; }
		set {
			if(value != text){
				text = value;
				CursorIndex = cursorIndex;
				if(TextChanged != null){
					TextChanged(this, value);
				}
			}
		}
	}

	public int CursorIndex {
		get { return cursorIndex; }
		set { cursorIndex = Math.Max(0, Math.Min(value, text.Length)); }
	}

	/// <summary>
	/// A typed character goes in at the cursor while the text is shorter than MaxLength.
	/// </summary>
	public void OnKeyPress(dfKeyEventArgs _Args){
		if(text.Length < MaxLength){
			int index = cursorIndex;
			cursorIndex++;
			Text = text.Insert(index, _Args.Character.ToString());
		}
	}
}

public abstract class dfTweenPlayableBase : MonoBehaviour
{
	public abstract bool IsPlaying { get; }
	public abstract void Play();
	public abstract void Stop();
}

/// <summary>
/// A tween plays for Length seconds of game time; nothing is animated here.
/// </summary>
public class dfTweenComponent<T> : dfTweenPlayableBase
{
	public T EndValue;
	public float Length = .5f;
	float StartTime = float.NaN;

	public override bool IsPlaying {
		get { return Time.time < StartTime + Length; }
	}

	public override void Play(){
		StartTime = Time.time;
	}

	public override void Stop(){
		StartTime = float.NaN;
	}
}

public class dfTweenVector2 : dfTweenComponent<Vector2>
{
}

public class dfTweenVector3 : dfTweenComponent<Vector3>
{
}

public class dfTweenColor32 : dfTweenComponent<Color32>
{
}

public class dfTweenFloat : dfTweenComponent<float>
{
}

public class dfTweenGroup : dfTweenPlayableBase
{
	public List<dfTweenPlayableBase> Tweens = new List<dfTweenPlayableBase>();

	public override bool IsPlaying {
		get { return Tweens.Any(t => t.IsPlaying); }
	}

	public override void Play(){
		Tweens.ForEach(t => t.Play());
	}

	public override void Stop(){
		Tweens.ForEach(t => t.Stop());
	}
}

namespace DaikonForge.Tween
{
	/// <summary>
	/// A tween of one property of an object, by name. Play sets the property to the end value at
	/// once and then runs the completed callback.
	/// </summary>
	public class Tween<T>
	{
		readonly object Target;
		readonly string Property;
		T EndValue;
		Action<Tween<T>> Completed;

		public Tween(object _Target, string _Property){
			Target = _Target;
			Property = _Property;
		}

		public Tween<T> SetAutoCleanup(bool _AutoCleanup){
			return this;
		}

		public Tween<T> SetStartValue(T _Value){
			return this;
		}

		public Tween<T> SetEndValue(T _Value){
			EndValue = _Value;
			return this;
		}

		public Tween<T> SetDuration(float _Duration){
			return this;
		}

		public Tween<T> OnCompleted(Action<Tween<T>> _Callback){
			Completed = _Callback;
			return this;
		}

		public Tween<T> Play(){
			Target.GetType().GetProperty(Property).SetValue(Target, EndValue);
			if(Completed != null){
				Completed(this);
			}
			return this;
		}
	}

	public static class TweenExtensions
	{
		public static Tween<T> TweenProperty<T>(this object _Target, string _Property){
			return new Tween<T>(_Target, _Property);
		}
	}
}
