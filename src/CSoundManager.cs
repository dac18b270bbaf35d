/*
 * Persistent sound player that registers on the SoundManager singleton at Start and plays one-shot
 * clips through this object's audio source; it does nothing while GlobalData reports sounds as
 * off.
 */
using UnityEngine;

public class CSoundManager : MonoBehaviour {

	
	
	void Awake(){DontDestroyOnLoad(this.gameObject);}

	// Use this for initialization
	void Start () {
		SoundManager.Instance.SM = this;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void PlaySound(AudioClip clip){

		if(!GlobalData.Instance.isSoundsActive()) return;

		// The volume is reset to 1 so that a custom volume from an earlier call does not carry
		// over.
		audio.volume = 1;
		audio.PlayOneShot(clip);

	}

	public void PlaySound(AudioClip clip, float volume){
		
		if(!GlobalData.Instance.isSoundsActive()) return;
		
		audio.volume = volume;
		audio.PlayOneShot(clip);
		
	}
	
}
