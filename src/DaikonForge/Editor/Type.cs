/// <summary>
/// Declares shared types for the UI library: a struct of four unsigned integers, event delegate
/// signatures each tagged with a dfEventCategory string, interfaces that controls and helpers
/// implement, and the enums used for layout, input, markup, tweens and gestures. None of these
/// types carries behavior. The only logic is in the enum values, where the flag enums combine by
/// bitwise OR and plain enums number their members in declaration order from 0.
/// </summary>
internal struct ABCDStruct
{
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}

/// <summary>
/// The dfEventCategory string groups each delegate by the kind of event it carries, and one string
/// can tag several delegates, as Mouse Input and Properties do here.
/// </summary>
[dfEventCategory("Child Controls")]
public delegate void ChildControlEventHandler(dfControl container, dfControl child);

[dfEventCategory("General")]
public delegate void ControlCallbackHandler(dfControl control);

[dfEventCategory("Mouse Input")]
public delegate void ControlMultiTouchEventHandler(dfControl control, dfTouchEventArgs touchData);

[dfEventCategory("Drag and Drop")]
public delegate void DragEventHandler(dfControl control, dfDragEventArgs dragEvent);

[dfEventCategory("Focus")]
public delegate void FocusEventHandler(dfControl control, dfFocusEventArgs args);

/// <summary>
/// Offers four ways to add a child: by generic type, by runtime Type, by an existing control, or
/// from a prefab. Every form except the one taking a control returns the added control.
/// </summary>
public interface IDFControlHost
{
	T AddControl<T>() where T : dfControl;
	dfControl AddControl(System.Type controlType);
	void AddControl(dfControl child);
	dfControl AddPrefab(UnityEngine.GameObject prefab);
}

public interface IDFMultiRender
{
	dfList<dfRenderData> RenderMultiple();
}

/// <summary>
/// Touches are exposed both as a list and by index through GetTouch, with TouchCount giving their
/// number.
/// </summary>
public interface IDFTouchInputSource
{
	int TouchCount { get; }
	System.Collections.Generic.IList<dfTouchInfo> Touches { get; }
	void Update();
	dfTouchInfo GetTouch(int index);
}

public interface IDFVirtualScrollingTile
{
	int VirtualScrollItemIndex { get; set; }
	void OnScrollPanelItemVirtualize(object backingListItem);
	dfPanel GetDfPanel();
}

public interface IDataBindingComponent
{
	bool IsBound { get; }
	void Bind();
	void Unbind();
}

public interface IInputAdapter
{
	bool GetKeyDown(UnityEngine.KeyCode key);
	bool GetKeyUp(UnityEngine.KeyCode key);
	float GetAxis(string axisName);
	UnityEngine.Vector2 GetMousePosition();
	bool GetMouseButton(int button);
	bool GetMouseButtonDown(int button);
	bool GetMouseButtonUp(int button);
}

public interface IObservableValue
{
	object Value { get; }
	bool HasChanged { get; }
}

public interface IPoolable
{
	void Release();
}

public interface IRendersText
{
	void UpdateFontInfo();
}

[dfEventCategory("Keyboard Input")]
public delegate void KeyPressHandler(dfControl control, dfKeyEventArgs keyEvent);

[dfEventCategory("Mouse Input")]
public delegate void MouseEventHandler(dfControl control, dfMouseEventArgs mouseEvent);

/// <summary>
/// PropertyChangedEventHandler's sender is always a dfControl, while ValueChangedEventHandler's
/// sender is any object; both pass a value of type T.
/// </summary>
[dfEventCategory("Properties")]
public delegate void PropertyChangedEventHandler<T>(dfControl control, T value);

[dfEventCategory("Animation Events")]
public delegate void TweenNotification(dfTweenPlayableBase sender);

[dfEventCategory("Properties")]
public delegate void ValueChangedEventHandler<T>(object sender, T value);

/// <summary>
/// Edges are single bits, so All is 1|2|4|8 = 15. CenterHorizontal, CenterVertical and Proportional
/// are separate bits that OR with the edges, e.g. Left|Top = 5.
/// </summary>
[System.Flags]
public enum dfAnchorStyle : int {
	
	Top = 1,
	
	Bottom = 2,
	
	Left = 4,
	
	Right = 8,
	
	All = Left | Top | Right | Bottom,
	
	CenterHorizontal = 64,
	
	CenterVertical = 128,
	
	Proportional = 256,
	
	/// <summary>
	/// None is 0, and Enum.HasFlag(None) returns true for every value, so test for it with
	/// equality.
	/// </summary>
	None = 0
	
}

public enum dfClippingMethod {

	Software,

	Shader,

}

public enum dfControlOrientation
{

	Horizontal,

	Vertical

}

/// <summary>
/// The explicit int base keeps the members numbered 0 to 5 in declaration order.
/// </summary>
public enum dfDragDropState : int 
{

	None,

	Dragging,

	Dropped,

	Denied,

	Cancelled,
	
	CancelledNoTarget

}

public enum dfFillDirection
{

	Horizontal,

	Vertical

}

/// <summary>
/// The constraint to dfGestureBase gives each gesture type its own typed callback.
/// </summary>
public delegate void dfGestureEventHandler<T>(T gesture) where T : dfGestureBase;

public enum dfGestureState : int
{

	/// <summary>
	/// None is 0, the value of any unset field of this type.
	/// </summary>
	None,

	/// <summary>
	/// The gesture is being tracked and can be transitioned into "Began" state
	/// </summary>
	Possible,
	
	/// <summary>
	/// The gesture has started, but has not completed yet
	/// </summary>
	Began,

	/// <summary>
	/// The gesture has changed from its previous state
	/// </summary>
	Changed,

	/// <summary>
	/// The gesture has completed successfully
	/// </summary>
	Ended,

	/// <summary>
	/// The gesture has been cancelled before completing
	/// </summary>
	Cancelled,

	/// <summary>
	/// The gesture has been abandoned and may no longer complete
	/// </summary>
	Failed

}

public enum dfIntersectionType
{

	None,

	Inside,

	Intersecting

}

/// <summary>
/// None is 0, so the two-letter codes start at 1 and follow this declaration order, not the
/// alphabet. Stored numbers therefore depend on this order.
/// </summary>
public enum dfLanguageCode {

	None, AB, AA, AF, SQ, AM, AR, AN, HY, AS, AE, AY, AZ, BA, EU, BE, BN, BH, BI, BS, BR, 
	BG, MY, CA, CH, CE, ZH, CU, CV, KW, CO, HR, CS, DA, DV, NL, DZ, EN, EO, ET, FO, FJ, 
	FI, FR, GD, GL, KA, DE, EL, GN, GU, HT, HA, HE, HZ, HI, HO, HU, IS, IO, ID, IA, IE, 
	IU, IK, GA, IT, JA, JV, KL, KN, KS, KK, KM, KI, RW, KY, KV, KO, KJ, KU, LO, LA, LV, 
	LI, LN, LT, LB, MK, MG, MS, ML, MT, GV, MI, MR, MH, MO, MN, NA, NV, ND, NR, NG, NE, 
	SE, NO, NB, NN, NY, OC, OR, OM, OS, PI, PA, FA, PL, PT, PS, QU, RM, RO, RN, RU, SM, 
	SG, SA, SC, SH, SR, SN, II, SD, SI, SK, SL, SO, ST, ES, SU, SW, SS, SV, TL, TY, TG, 
	TA, TT, TE, TH, BO, TI, TO, TS, TN, TR, TK, TW, UG, UK, UR, UZ, VI, VO, WA, CY, FY, 
	WO, XH, YI, YO, ZA, ZU
	
}

public enum dfMarkupDisplayType
{

	inline,

	block,

	listItem,

	inlineBlock,

	table,

	inlineTable,

	tableRowGroup,

	tableHeaderGroup,

	tableFooterGroup,

	tableRow,

	tableColumnGroup,

	tableColumn,

	tableCell,

	tableCaption,

	none,

	inherit

}

public enum dfMarkupTextAlign
{

	Left,

	Right,

	Center,

	Justify

}

public enum dfMarkupTextDecoration
{

	None,

	Underline,

	Overline,

	LineThrough

}

public enum dfMarkupTokenType
{

	Invalid,

	Text,

	Whitespace,

	Newline,
	
	StartTag,

	EndTag

}

public enum dfMarkupVerticalAlign
{

	Baseline,

	Top,

	Middle,

	Bottom,

	None

}

public enum dfMobileKeyboardTrigger
{

	Manual,

	ShowOnFocus,

	ShowOnClick

}

/// <summary>
/// Buttons are bits, so Left|Right is 3.
/// </summary>
[System.Flags]
public enum dfMouseButtons
{

	None = 0,

	Left = 1,

	Right = 2,

	Middle = 4

}

/// <summary>
/// Nine points in row-major order from TopLeft = 0 to BottomRight = 8, so value / 3 is the row and
/// value % 3 the column; MiddleCenter = 4 is row 1, column 1.
/// </summary>
public enum dfPivotPoint : int
{

	TopLeft,

	TopCenter,

	TopRight,

	MiddleLeft,

	MiddleCenter,

	MiddleRight,
	
	BottomLeft,
	
	BottomCenter,
	
	BottomRight

}

public enum dfPlayDirection
{

	Forward,

	Reverse

}

public enum dfProgressFillMode
{

	Stretch,

	Fill

}

/// <summary>
/// Both flips together are FlipHorizontal|FlipVertical = 3.
/// </summary>
[System.Flags]
public enum dfSpriteFlip
{

	None = 0,

	FlipHorizontal = 1,

	FlipVertical = 2

}

public enum dfTextScaleMode {

	None,
	
	ControlSize,
	
	ScreenResolution

}

public enum dfTweenLoopType
{

	Once,

	Loop,

	PingPong

}

public enum dfTweenState
{

	Stopped,

	Paused,

	Playing,

	Started

}

public enum dfVerticalAlignment
{

	Top,

	Middle,

	Bottom

}

namespace DaikonForge.Editor
{

	/// <summary>
	/// Receives the inspected object and returns a bool.
	/// </summary>
	public delegate bool InspectorConditionCallback(object target);

}
