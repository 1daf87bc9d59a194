// Stand-in for NGUI's UICamera: the event system of the UI. There is no ray casting here; instead a
// caller names the object that was touched: UICamera.Press(go, pressed) and UICamera.Tap(go) send
// OnPress(true), OnPress(false) and OnClick() to the object's components (SendMessage, as NGUI's
// Notify does), with currentTouch, lastTouchPosition, current and selectedObject set as NGUI sets them.
// A null object stands for a touch on nothing, which goes to fallThrough; so does an object whose collider is
// disabled, which a touch passes.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }
	public enum ClickNotification { None, Always, BasedOnDelta }
	public enum EventType { World_3D, UI_3D, World_2D, UI_2D }

	/// <summary>One touch (or mouse button): where it is and what it pressed.</summary>
	public class MouseOrTouch
	{
		public KeyCode key = KeyCode.None;
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public Camera pressedCam;
		public GameObject last;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float pressTime = 0f;
		public float clickTime = 0f;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool touchBegan = true;
		public bool pressStarted = false;
		public bool dragStarted = false;
		public int ignoreDelta = 0;

		public float deltaTime { get { return RealTime.time - pressTime; } }
		public bool isOverUI { get { return current != null && current != fallThrough; } }
	}

	public delegate void OnScreenResize();
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	/// <summary>Every enabled UICamera.</summary>
	public static BetterList<UICamera> list = new BetterList<UICamera>();

	public static UICamera current;
	public static Camera currentCamera;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static int currentTouchID = -100;
	public static KeyCode currentKey = KeyCode.None;
	public static MouseOrTouch currentTouch;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static Vector3 lastWorldPosition = Vector3.zero;
	public static bool inputHasFocus = false;
	public static bool isDragging = false;
	public static GameObject hoveredObject;
	public static GameObject fallThrough;
	public static GameObject genericEventHandler;
	public static VoidDelegate onClick;
	public static BoolDelegate onPress;
	public static BoolDelegate onSelect;

	public EventType eventType = EventType.UI_3D;
	public bool eventsGoToColliders = false;
	public LayerMask eventReceiverMask = -1;
	public bool debug = false;
	public bool useMouse = true;
	public bool useTouch = true;
	public bool allowMultiTouch = true;
	public bool useKeyboard = true;
	public bool useController = true;
	public bool stickyTooltip = true;
	public float tooltipDelay = 1f;
	public float mouseDragThreshold = 4f;
	public float mouseClickThreshold = 10f;
	public float touchDragThreshold = 40f;
	public float touchClickThreshold = 40f;
	public float rangeDistance = -1f;

	static MouseOrTouch[] mMouse = new MouseOrTouch[] { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
	static GameObject mSelected;
	static int mNotifying = 0;

	/// <summary>The touch with that id (made when it is first asked for).</summary>
	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch touch;
		if (id < 0) return GetMouse(-id - 1);
		if (!mTouches.TryGetValue(id, out touch))
		{
			touch = new MouseOrTouch();
			touch.pressTime = RealTime.time;
			touch.touchBegan = true;
			mTouches.Add(id, touch);
		}
		return touch;
	}

	public static void RemoveTouch(int id) { mTouches.Remove(id); }

	/// <summary>The mouse button (0 left, 1 right, 2 middle).</summary>
	public static MouseOrTouch GetMouse(int button) { return mMouse[button]; }

	/// <summary>How many touches and mouse buttons are down.</summary>
	public static int CountInputSources()
	{
		int count = 0;
		foreach (MouseOrTouch touch in mTouches.Values)
			if (touch.pressed != null) ++count;
		for (int i = 0; i < mMouse.Length; ++i)
			if (mMouse[i].pressed != null) ++count;
		return count;
	}

	public static int touchCount { get { return CountInputSources(); } }

	/// <summary>The object that has the focus (an input being typed into, for example).</summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			if (mSelected != null)
			{
				GameObject old = mSelected;
				mSelected = null;
				if (onSelect != null) onSelect(old, false);
				Notify(old, "OnSelect", false);
			}
			mSelected = value;
			UIInput input = null;
			inputHasFocus = mSelected != null && mSelected.TryGetComponent(out input);
			if (mSelected != null)
			{
				if (onSelect != null) onSelect(mSelected, true);
				Notify(mSelected, "OnSelect", true);
			}
		}
	}

	public static bool IsPressed(GameObject go)
	{
		for (int i = 0; i < 3; ++i) if (mMouse[i].pressed == go) return true;
		foreach (MouseOrTouch touch in mTouches.Values) if (touch.pressed == go) return true;
		return false;
	}

	/// <summary>Sends funcName(obj) to the components of go (if active), and to the generic event handler.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (mNotifying > 10) return;
		if (go != null && go.activeInHierarchy)
		{
			++mNotifying;
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			if (genericEventHandler != null && genericEventHandler != go)
				genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
			--mNotifying;
		}
	}

	/// <summary>A touch on go goes down (pressed) or up: OnPress(true/false) to go, as NGUI sends it.</summary>
	public static void Press(GameObject go, bool pressed)
	{
		Press(go, pressed, ScreenPosition(go));
	}

	public static void Press(GameObject go, bool pressed, Vector2 screenPos)
	{
		go = Touched(go);
		GameObject target = go != null ? go : fallThrough;
		currentTouchID = 0;
		currentTouch = GetTouch(0);
		currentScheme = ControlScheme.Touch;
		current = list.size > 0 ? list[0] : null;
		currentCamera = null;
		if (current != null) current.TryGetComponent(out currentCamera);

		MouseOrTouch touch = currentTouch;
		touch.lastPos = touch.pos;
		touch.pos = screenPos;
		touch.delta = touch.pos - touch.lastPos;
		lastTouchPosition = screenPos;
		touch.current = target;
		touch.last = target;
		hoveredObject = target;

		if (pressed)
		{
			touch.pressStarted = true;
			touch.touchBegan = true;
			touch.dragStarted = false;
			touch.totalDelta = Vector2.zero;
			touch.delta = Vector2.zero;
			touch.pressTime = RealTime.time;
			touch.pressed = target;
			touch.dragged = target;
			touch.clickNotification = ClickNotification.Always;
			if (onPress != null && target != null) onPress(target, true);
			Notify(target, "OnPress", true);
			if (mSelected != target) selectedObject = target;
		}
		else
		{
			GameObject was = touch.pressed;
			touch.pressStarted = false;
			touch.touchBegan = false;
			touch.pressed = null;
			touch.dragged = null;
			if (was != null)
			{
				if (onPress != null) onPress(was, false);
				Notify(was, "OnPress", false);
			}
			isDragging = false;
		}
	}

	/// <summary>A tap on go: OnPress(true), OnPress(false), then OnClick(), as NGUI sends them for a touch.</summary>
	public static void Tap(GameObject go)
	{
		Tap(go, ScreenPosition(go));
	}

	public static void Tap(GameObject go, Vector2 screenPos)
	{
		go = Touched(go);
		GameObject target = go != null ? go : fallThrough;
		Press(go, true, screenPos);
		Press(go, false, screenPos);
		if (target != null && currentTouch.clickNotification != ClickNotification.None)
		{
			currentTouch.clickTime = RealTime.time;
			if (onClick != null) onClick(target);
			Notify(target, "OnClick", null);
		}
		currentTouch = null;
		currentTouchID = -100;
	}

	// The object a touch on go reaches: none (null) if the game has disabled go's collider.
	static GameObject Touched(GameObject go)
	{
		Collider col;
		return go != null && go.TryGetComponent(out col) && !col.enabled ? null : go;
	}

	/// <summary>A drag on go by delta screen pixels while it is pressed: OnDrag(delta).</summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		MouseOrTouch touch = GetTouch(0);
		currentTouch = touch;
		currentTouchID = 0;
		touch.lastPos = touch.pos;
		touch.pos += delta;
		touch.delta = delta;
		touch.totalDelta += delta;
		lastTouchPosition = touch.pos;
		GameObject target = go != null ? go : fallThrough;
		if (!touch.dragStarted)
		{
			touch.dragStarted = true;
			Notify(target, "OnDragStart", null);
		}
		isDragging = true;
		touch.clickNotification = ClickNotification.None;
		Notify(target, "OnDrag", delta);
	}

	// Where go is on the screen, from its position under its UI root (the screen centre if unknown).
	static Vector2 ScreenPosition(GameObject go)
	{
		Vector2 center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		if (go == null) return center;
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		if (root == null) return center;
		Vector3 local = root.transform.InverseTransformPoint(go.transform.position);
		float ratio = (float)root.activeHeight / Mathf.Max(1, Screen.height);
		if (ratio <= 0f) ratio = 1f;
		return new Vector2(local.x / ratio + center.x, local.y / ratio + center.y);
	}

	/// <summary>The camera's Camera component, if any.</summary>
	public Camera cachedCamera
	{
		get
		{
			Camera cam;
			TryGetComponent(out cam);
			return cam;
		}
	}

	/// <summary>The first UICamera that draws the layer.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		for (int i = 0; i < list.size; ++i)
		{
			UICamera cam = list[i];
			if (cam != null && (cam.eventReceiverMask.value & (1 << layer)) != 0) return cam;
		}
		return null;
	}

	public static UICamera mainCamera { get { return list.size > 0 ? list[0] : null; } }

	protected virtual void Awake()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	protected virtual void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}
}
