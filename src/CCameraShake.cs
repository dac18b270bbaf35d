using UnityEngine;
using System.Collections;

/// <summary>
/// On the main camera: Shake moves it around where it stands by a random offset that shrinks
/// each frame, then puts it back.
/// </summary>
public class CCameraShake : MonoBehaviour
{
	private Vector3 posicionOriginal;
	private float intensidad = 0f;
	private float caida;

	/// <summary>
	/// The offset starts at intensity and drops by decay per frame, e.g. 0.02 and 0.003 settle
	/// after 7 frames. A shake called during another keeps the first resting position.
	/// </summary>
	public void Shake(float intensity, float decay)
	{
		if(intensidad <= 0f)
			posicionOriginal = transform.position;
		intensidad = intensity;
		caida = decay;
		StopCoroutine("Temblar");
		StartCoroutine("Temblar");
	}

	private IEnumerator Temblar()
	{
		while(intensidad > 0f && caida > 0f)
		{
			transform.position = posicionOriginal + new Vector3(Random.Range(-intensidad, intensidad), Random.Range(-intensidad, intensidad), Random.Range(-intensidad, intensidad));
			intensidad -= caida;
			yield return null;
		}
		intensidad = 0f;
		transform.position = posicionOriginal;
	}
}
