// Stand-in for the Prime31 UIToolkit: the relative positioning extension methods, written from
// their callers here. Percentages are of the frame a sprite is placed in: its parentUIObject's
// rectangle when it has one, else the screen. Top/bottom offsets are fractions of the frame's
// height, left/right ones of its width; a helper that names one side only centres the other.
// Example: positionFromTop(0.1f) on a 640x960 screen puts the top edge at y == -96, centred in x.
using UnityEngine;

public static class UIPositioning
{
	// The frame as left, top, width, height in pixels, y down.
	static Rect Frame(UISprite s)
	{
		UIObject p = s.parentUIObject;
		if (p == null) return new Rect(0, 0, Screen.width, Screen.height);
		UISprite ps = p as UISprite;
		return ps != null ? new Rect(ps.position.x, -ps.position.y, ps.width, ps.height) : new Rect(p.position.x, -p.position.y, 0, 0);
	}
	static void Place(UISprite s, float left, float top) { s.position = new Vector3(left, -top, s.position.z); }
	static float CentreX(UISprite s, Rect f) { return f.x + (f.width - s.width) / 2f; }
	static float CentreY(UISprite s, Rect f) { return f.y + (f.height - s.height) / 2f; }
	static float FromRight(UISprite s, Rect f, float right) { return f.x + f.width * (1f - right) - s.width; }
	static float FromBottom(UISprite s, Rect f, float bottom) { return f.y + f.height * (1f - bottom) - s.height; }

	public static void positionFromTop(this UISprite s, float top) { Rect f = Frame(s); Place(s, CentreX(s, f), f.y + f.height * top); }
	public static void positionFromBottom(this UISprite s, float bottom) { Rect f = Frame(s); Place(s, CentreX(s, f), FromBottom(s, f, bottom)); }
	public static void positionFromLeft(this UISprite s, float left) { Rect f = Frame(s); Place(s, f.x + f.width * left, CentreY(s, f)); }
	public static void positionFromRight(this UISprite s, float right) { Rect f = Frame(s); Place(s, FromRight(s, f, right), CentreY(s, f)); }
	public static void positionFromTopLeft(this UISprite s, float top, float left) { Rect f = Frame(s); Place(s, f.x + f.width * left, f.y + f.height * top); }
	public static void positionFromTopRight(this UISprite s, float top, float right) { Rect f = Frame(s); Place(s, FromRight(s, f, right), f.y + f.height * top); }
	public static void positionFromBottomLeft(this UISprite s, float bottom, float left) { Rect f = Frame(s); Place(s, f.x + f.width * left, FromBottom(s, f, bottom)); }
	public static void positionFromBottomRight(this UISprite s, float bottom, float right) { Rect f = Frame(s); Place(s, FromRight(s, f, right), FromBottom(s, f, bottom)); }
	/// <summary>Centred in the frame, then moved down by top and right by left (fractions of the frame).</summary>
	public static void positionFromCenter(this UISprite s, float top, float left) { Rect f = Frame(s); Place(s, CentreX(s, f) + f.width * left, CentreY(s, f) + f.height * top); }
	public static void positionCenter(this UISprite s) { s.positionFromCenter(0f, 0f); }
}
