// Stand-in for the Unity engine (UnityEngine.dll): the immediate-mode GUI. Nothing is drawn:
// each OnGUI pass records what it drew (text, texture name, rect) for the host to show, and
// the host can press a button or type into a field in the next pass.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
	}

	public static class GUI
	{
		/// <summary>One thing an OnGUI pass drew.</summary>
		public class Drawn
		{
			public string Kind, Text, Texture;
			public Rect Rect;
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
		public static Color backgroundColor = Color.white;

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
			pass.Add(new Drawn { Kind = kind, Rect = r, Text = text, Texture = tex != null ? tex.name : null });
		}

		public static void Label(Rect r, string text, GUIStyle style) { Record("Label", r, text, null, style); }
		public static void Box(Rect r, string text, GUIStyle style) { Record("Box", r, text, null, style); }
		public static void DrawTexture(Rect r, Texture image) { Record("Texture", r, null, image, null); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { Record("Texture", r, null, image, null); }

		static bool Clicked(string text)
		{
			if (pressNow == null || text != pressNow) return false;
			pressNow = null; LastPressFound = true;
			return true;
		}
		public static bool Button(Rect r, string text) { Record("Button", r, text, null, null); return Clicked(text); }

		static string Field(string kind, Rect r, string text, int maxLength, GUIStyle style)
		{
			fieldCount++;
			if (typeTextNow != null && fieldCount == typeIndexNow)
			{
				text = typeTextNow; typeTextNow = null;
				if (maxLength > 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			}
			Record(kind, r, text, null, style);
			return text;
		}
		public static string TextField(Rect r, string text, GUIStyle style) { return Field("TextField", r, text, -1, style); }
		public static string PasswordField(Rect r, string password, char mask, int maxLength, GUIStyle style) { return Field("PasswordField", r, password, maxLength, style); }
	}
}
