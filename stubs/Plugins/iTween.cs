// Stand-in for iTween (tweening of GameObjects), written from its callers here. Like the real
// plug-in, a tween is a component on the object it moves, so it ends with that object. It runs
// over game time, linearly, and ends exactly on its target. A new move on an object replaces the
// move running on it; Stop ends every tween on the object at once (a shake puts the rotation
// back). The begin state is read on the tween's first frame.
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Move, Shake }
	Kind kind;
	bool relative, begun, stopped;
	Vector3 amount, from, to;
	Quaternion rotation;
	float time, elapsed;

	/// <summary>Moves to a world position in time seconds.</summary>
	public static void MoveTo(GameObject target, Vector3 position, float time) { Launch(target, Kind.Move, false, position, time); }
	/// <summary>Moves by amount, along the object's own axes, in time seconds.</summary>
	public static void MoveBy(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Move, true, amount, time); }
	/// <summary>Shakes the rotation by up to amount degrees a side, fading out, then restores it.</summary>
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Shake, false, amount, time); }
	public static void Stop(GameObject target)
	{
		if (!target) return;
		foreach (iTween t in target.GetComponents<iTween>()) t.End();
	}

	static void Launch(GameObject target, Kind kind, bool relative, Vector3 amount, float time)
	{
		if (!target) return;
		foreach (iTween t in target.GetComponents<iTween>()) if (t.kind == kind) t.End();
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind; tw.relative = relative; tw.amount = amount; tw.time = time;
	}

	void Update()
	{
		if (stopped) return;
		if (!begun)
		{
			begun = true;
			from = transform.position;
			to = !relative ? amount : from + transform.rotation * amount;
			rotation = transform.localRotation;
		}
		elapsed += Time.deltaTime;
		if (elapsed >= time) { if (kind == Kind.Move) transform.position = to; End(); return; }
		float k = elapsed / time;
		if (kind == Kind.Move) transform.position = from + (to - from) * k;
		else
		{
			float fade = 1f - k;
			transform.localRotation = rotation * Quaternion.Euler(Random.Range(-amount.x, amount.x) * fade, Random.Range(-amount.y, amount.y) * fade, Random.Range(-amount.z, amount.z) * fade);
		}
	}

	void End()
	{
		if (stopped) return;
		stopped = true;
		if (kind == Kind.Shake && begun) transform.localRotation = rotation;
		Destroy(this);
	}
}
