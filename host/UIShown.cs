using System;
using System.Globalization;
using System.Linq;

namespace Host
{
	/// <summary>What the UIToolkit and alert stand-ins show, for the host's commands.</summary>
	static class UIShown
	{
		static string F(float v) { return v.ToString("0", CultureInfo.InvariantCulture); }

		public static string[] Sprites()
		{
			return UISprite.All.Where(s => !s.hidden).Select(s => (s.isButton ? "button " : "sprite ") + s.fileName
				+ " at (" + F(s.position.x) + ", " + F(s.position.y) + ") " + F(s.width) + "x" + F(s.height)).ToArray();
		}

		/// <summary>The n-th shown button of that file name, as an action that touches it.</summary>
		public static Action Button(string file, int n)
		{
			UIButton b = UISprite.All.OfType<UIButton>().Where(s => !s.hidden && s.fileName == file).Skip(n - 1).FirstOrDefault();
			if (b == null) return null;
			return () => b.Tap();
		}

		/// <summary>The screen point (y up) at the middle of that button.</summary>
		public static UnityEngine.Vector3 Centre(string file, int n)
		{
			UnityEngine.Rect r = UISprite.All.OfType<UIButton>().Where(s => !s.hidden && s.fileName == file).Skip(n - 1).First().screenRect;
			return new UnityEngine.Vector3(r.x + r.width / 2, UnityEngine.Screen.height - r.y - r.height / 2, 0);
		}

		public static string Alert()
		{
			EtceteraAndroid.Alert a = EtceteraAndroid.Pending;
			return a == null ? null : "alert: " + a;
		}

		public static bool Answer(string button) { return EtceteraAndroid.Answer(button); }
	}
}
