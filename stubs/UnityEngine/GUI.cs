// Stand-in for the Unity engine (UnityEngine.dll): the immediate-mode GUI. Nothing is drawn:
// each OnGUI pass records what it drew (text, texture name, rect) for the host to show, and
// the host can press a button or type into a field in the next pass.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap, richText = true;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
		}
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), textField = new GUIStyle();
	}

	public static class GUI
	{
		/// <summary>One thing an OnGUI pass drew.</summary>
		public class Drawn
		{
			public string Kind, Text, Texture;
			public Rect Rect;
			public int FontSize;
			public override string ToString()
			{
				return Kind + (Text != null ? " \"" + Text.Replace("\n", "\\n") + "\"" : "") + (Texture != null ? " [" + Texture + "]" : "") + " " + Rect;
			}
		}

		static List<Drawn> pass = new List<Drawn>();
		static string pressNext, pressNow;
		static int typeIndexNext, typeIndexNow, fieldCount;
		static string typeTextNext, typeTextNow;
		/// <summary>What the last whole OnGUI pass drew.</summary>
		public static List<Drawn> LastPass { get; private set; } = new List<Drawn>();
		public static bool LastPressFound { get; private set; }

		public static int depth;
		public static bool enabled = true, changed;
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static GUISkin skin = new GUISkin();

		/// <summary>The next pass's GUI.Button with this label returns true.</summary>
		public static void Press(string label) { pressNext = label; }
		/// <summary>The n-th (1-based) text or password field of the next pass returns this text.</summary>
		public static void Type(int n, string text) { typeIndexNext = n; typeTextNext = text; }

		internal static void BeginPass()
		{
			pass = new List<Drawn>();
			pressNow = pressNext; pressNext = null; LastPressFound = false;
			typeIndexNow = typeIndexNext; typeTextNow = typeTextNext; typeIndexNext = 0; typeTextNext = null;
			fieldCount = 0;
		}
		internal static void EndPass() { LastPass = pass; }
		internal static void Reset() { pass = new List<Drawn>(); LastPass = pass; pressNext = pressNow = typeTextNext = typeTextNow = null; depth = 0; }

		static void Record(string kind, Rect r, string text, Texture tex, GUIStyle style)
		{
			pass.Add(new Drawn { Kind = kind, Rect = r, Text = text, Texture = tex != null ? tex.name : null, FontSize = style != null ? style.fontSize : 0 });
		}

		public static void Label(Rect r, string text) { Record("Label", r, text, null, null); }
		public static void Label(Rect r, string text, GUIStyle style) { Record("Label", r, text, null, style); }
		public static void Label(Rect r, Texture image) { Record("Label", r, null, image, null); }
		public static void Label(Rect r, Texture image, GUIStyle style) { Record("Label", r, null, image, style); }
		public static void Label(Rect r, GUIContent c) { Record("Label", r, c.text, c.image, null); }
		public static void Label(Rect r, GUIContent c, GUIStyle style) { Record("Label", r, c.text, c.image, style); }
		public static void Box(Rect r, string text) { Record("Box", r, text, null, null); }
		public static void Box(Rect r, string text, GUIStyle style) { Record("Box", r, text, null, style); }
		public static void Box(Rect r, Texture image) { Record("Box", r, null, image, null); }
		public static void Box(Rect r, Texture image, GUIStyle style) { Record("Box", r, null, image, style); }
		public static void DrawTexture(Rect r, Texture image) { Record("Texture", r, null, image, null); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { Record("Texture", r, null, image, null); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) { Record("Texture", r, null, image, null); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend, float aspect) { Record("Texture", r, null, image, null); }

		static bool Clicked(string text)
		{
			if (pressNow == null || text != pressNow) return false;
			pressNow = null; LastPressFound = true;
			return true;
		}
		public static bool Button(Rect r, string text) { Record("Button", r, text, null, null); return Clicked(text); }
		public static bool Button(Rect r, string text, GUIStyle style) { Record("Button", r, text, null, style); return Clicked(text); }
		public static bool Button(Rect r, Texture image) { Record("Button", r, null, image, null); return Clicked(image != null ? image.name : null); }
		public static bool Button(Rect r, Texture image, GUIStyle style) { Record("Button", r, null, image, style); return Clicked(image != null ? image.name : null); }
		public static bool Button(Rect r, GUIContent c, GUIStyle style) { Record("Button", r, c.text, c.image, style); return Clicked(c.text); }

		static string Field(string kind, Rect r, string text, int maxLength, GUIStyle style)
		{
			fieldCount++;
			if (typeTextNow != null && fieldCount == typeIndexNow)
			{
				text = typeTextNow; typeTextNow = null; changed = true;
				if (maxLength > 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			}
			Record(kind, r, text, null, style);
			return text;
		}
		public static string TextField(Rect r, string text) { return Field("TextField", r, text, -1, null); }
		public static string TextField(Rect r, string text, GUIStyle style) { return Field("TextField", r, text, -1, style); }
		public static string TextField(Rect r, string text, int maxLength) { return Field("TextField", r, text, maxLength, null); }
		public static string TextField(Rect r, string text, int maxLength, GUIStyle style) { return Field("TextField", r, text, maxLength, style); }
		public static string PasswordField(Rect r, string password, char mask) { return Field("PasswordField", r, password, -1, null); }
		public static string PasswordField(Rect r, string password, char mask, GUIStyle style) { return Field("PasswordField", r, password, -1, style); }
		public static string PasswordField(Rect r, string password, char mask, int maxLength) { return Field("PasswordField", r, password, maxLength, null); }
		public static string PasswordField(Rect r, string password, char mask, int maxLength, GUIStyle style) { return Field("PasswordField", r, password, maxLength, style); }
	}
}
