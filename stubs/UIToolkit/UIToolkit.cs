// Stand-in for the Prime31 UIToolkit: the sprite and button layer the game's screens are built
// from, written from its callers here. Nothing is drawn: a sprite is a rectangle with a file name.
// Coordinates are pixels, x to the right and y negative downwards from the top of the screen
// (a sprite whose top edge is 100 px down has position.y == -100). With no atlas, a sprite's size
// comes from UIToolkit.SpriteSizes (the host may fill it) or a default. Each sprite hangs off a
// GameObject of its own, so it goes away with the scene that created it, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The sprite sheet a scene's sprites are made from (an inspector field of the screens).</summary>
public class UIToolkit : MonoBehaviour
{
	/// <summary>The last toolkit that awoke; sprites created without one name it.</summary>
	public static UIToolkit instance;
	/// <summary>File name → size in pixels; files not listed get DefaultSize().</summary>
	public static readonly Dictionary<string, Vector2> SpriteSizes = new Dictionary<string, Vector2>();

	/// <summary>20% of the screen's width by 6% of its height.</summary>
	public static Vector2 DefaultSize() { return new Vector2(Screen.width * 0.2f, Screen.height * 0.06f); }
	internal static Vector2 SizeOf(string file)
	{
		Vector2 s;
		return file != null && SpriteSizes.TryGetValue(file, out s) ? s : DefaultSize();
	}

	void Awake() { instance = this; }
}

/// <summary>Something placed on the screen: a position that follows its parent's moves.</summary>
public class UIObject
{
	UIObject parent;
	Vector3 local;
	public Vector3 scale = Vector3.one;
	public Vector3 eulerAngles;
	public Color color = Color.white;
	/// <summary>The object this one lives on; destroyed with it or with its scene.</summary>
	public GameObject gameObject { get; private set; }

	protected UIObject(string name) { gameObject = new GameObject(name); }

	/// <summary>Where the object's top-left corner is (y negative downwards).</summary>
	public Vector3 position
	{
		get { return parent == null ? local : parent.position + local; }
		set { local = parent == null ? value : value - parent.position; }
	}
	/// <summary>Setting it keeps the position; from then on the object moves with its parent.</summary>
	public UIObject parentUIObject
	{
		get { return parent; }
		set { Vector3 p = position; parent = value; position = p; }
	}
	public float zIndex
	{
		get { return position.z; }
		set { Vector3 p = position; position = new Vector3(p.x, p.y, value); }
	}
}

/// <summary>An image from the sheet; every live one is listed in All.</summary>
public class UISprite : UIObject
{
	static readonly List<UISprite> created = new List<UISprite>();
	Vector2 size;
	bool destroyed;
	public bool hidden;
	/// <summary>The image shown: the file given to create, or to setSpriteImage.</summary>
	public string fileName { get; private set; }
	public bool isButton { get { return this is UIButton; } }
	internal readonly List<UIAnimation> animations = new List<UIAnimation>();

	protected UISprite(UIToolkit toolkit, string file, int x, int y) : base(file)
	{
		fileName = file;
		size = UIToolkit.SizeOf(file);
		position = new Vector3(x, -y, 0);
		created.Add(this);
	}

	/// <summary>The sprites and buttons not destroyed, nor gone with their scene, in creation order.</summary>
	public static IEnumerable<UISprite> All
	{
		get
		{
			HashSet<GameObject> live = new HashSet<GameObject>(Player.Objects());
			created.RemoveAll(s => s.destroyed || !live.Contains(s.gameObject));
			return created.ToList();
		}
	}

	public virtual float width { get { return size.x * Mathf.Abs(scale.x); } }
	public virtual float height { get { return size.y * Mathf.Abs(scale.y); } }
	/// <summary>Where it shows, in GUI coordinates (y down): a sprite turned 180° about x hangs
	/// above its position, one turned about y lies left of it.</summary>
	public Rect screenRect
	{
		get
		{
			Vector3 p = position;
			bool flipX = Mathf.Abs(Mathf.Abs(eulerAngles.x % 360f) - 180f) < 1f, flipY = Mathf.Abs(Mathf.Abs(eulerAngles.y % 360f) - 180f) < 1f;
			return new Rect(flipY ? p.x - width : p.x, flipX ? -p.y - height : -p.y, width, height);
		}
	}

	public void setSpriteImage(string file)
	{
		fileName = file;
		size = UIToolkit.SizeOf(file);
	}
	/// <summary>Rotations turn about the centre rather than the corner (nothing is drawn here).</summary>
	public void centerize() { }
	/// <summary>Stops the sprite's running animations.</summary>
	public void endUpdates() { animations.Clear(); }
	public void destroy()
	{
		destroyed = true;
		animations.Clear();
		created.Remove(this);
		if (gameObject) UnityEngine.Object.Destroy(gameObject);
	}
	internal bool alive { get { return !destroyed && gameObject; } }
}

public class UITouchableSprite : UISprite
{
	protected UITouchableSprite(UIToolkit toolkit, string file, int x, int y) : base(toolkit, file, x, y) { }
}

/// <summary>A sprite that can be touched; the host's Tap is a touch up inside it.</summary>
public class UIButton : UITouchableSprite
{
	public event Action<UIButton> onTouchUpInside;
	public event Action<UIButton> onTouchUp;
	public UIEdgeOffsets highlightedTouchOffsets;

	UIButton(UIToolkit toolkit, string file, string highlighted, int x, int y) : base(toolkit, file, x, y) { }

	public static UIButton create(UIToolkit toolkit, string file, string highlighted, int x, int y) { return new UIButton(toolkit, file, highlighted, x, y); }
	public static UIButton create(UIToolkit toolkit, string file, string highlighted) { return create(toolkit, file, highlighted, 0, 0); }
	public static UIButton create(string file, string highlighted, int x, int y) { return create(UIToolkit.instance, file, highlighted, x, y); }

	/// <summary>A touch that ends inside the button: raises onTouchUp then onTouchUpInside, unless
	/// the button is hidden or gone. Returns whether it was delivered.</summary>
	public bool Tap()
	{
		if (hidden || !alive) return false;
		if (onTouchUp != null) onTouchUp(this);
		if (onTouchUpInside != null) onTouchUpInside(this);
		return true;
	}
}

public class UIStateSprite : UISprite
{
	UIStateSprite(UIToolkit toolkit, string file, int x, int y) : base(toolkit, file, x, y) { }
	public static UIStateSprite create(UIToolkit toolkit, string file, int x, int y) { return new UIStateSprite(toolkit, file, x, y); }
	public static UIStateSprite create(UIToolkit toolkit, string file) { return create(toolkit, file, 0, 0); }
}

/// <summary>A bar filled to value (0 to 1); with resizeTextureOnChange its width follows the value.</summary>
public class UIProgressBar : UISprite
{
	float _value;
	public bool resizeTextureOnChange;

	UIProgressBar(UIToolkit toolkit, string file, int x, int y) : base(toolkit, file, x, y) { }
	/// <summary>Fills left to right whatever rightToLeft says; depth is not used (nothing is drawn).</summary>
	public static UIProgressBar create(UIToolkit toolkit, string file, int x, int y, bool rightToLeft, int depth) { return new UIProgressBar(toolkit, file, x, y); }
	public static UIProgressBar create(UIToolkit toolkit, string file) { return create(toolkit, file, 0, 0, false, 1); }

	public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
	public override float width { get { return resizeTextureOnChange ? base.width * _value : base.width; } }
}

/// <summary>Margins in pixels (how far outside a button a touch still counts); not kept, since a tap here is always inside.</summary>
public struct UIEdgeOffsets
{
	public UIEdgeOffsets(int offset) { }
}

/// <summary>Easing functions: progress 0..1 → eased 0..1.</summary>
public static class Easing
{
	public static class Linear
	{
		public static float easeIn(float t) { return t; }
	}
}
