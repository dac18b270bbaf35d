/*
 * Moves an opponent horse along a race track. Initialize places a pole sprite carrying the horse
 * sprite, and it derives the finish x and the stride length from the screen width. In timed and
 * demo games the pole glides left over the timer's duration while a wobble coroutine runs.
 * Otherwise AddSprint queues strides for each accepted word, and DoNextSprint and AnimateSprint
 * play them one at a time. Update compares the pole's x with the finish and, outside timed games,
 * calls ReachDestiny to end the round as a loss.
 */
using UnityEngine;
using System.Collections;

public class CEnemyHorse : MonoBehaviour 
{
	public UIToolkit atlas_1;
	public CTimer enemyTimer;
	
	public string imageName;
	
	public Vector2 positionFromTopRight;
	
	private UIStateSprite palo;
	private UIStateSprite caballo;
	
	private float time;
	private bool reached;
	
	public float time5x;
	public float time4x;
	public float time3x;
	public float time2x;
	private bool sprinting;
	private float timeSingleSprint;
	
	private float zancada;
	
	private float velocity = 1.0f;
	private float velocityBase = 1.0f;
	private bool destinyReached = false;
	
	private float final_pos;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	/// <summary>
	/// Can run again each round: the pole is created once and reused, while the horse sprite is
	/// destroyed and rebuilt on every call.
	/// </summary>
	public void Initialize()
	{
		StopCoroutine("AnimateHorse");
	
		if(caballo != null)
			caballo.destroy();
		
		if(palo == null)
			palo = UIStateSprite.create( atlas_1, "palo_caballo.png", 0, 0 );
		
		
		palo.hidden = false;
		palo.positionFromTopLeft(positionFromTopRight.y, positionFromTopRight.x);
		
		// The branches differ in the pole's vertical offset, which is 1.83, 1.0 or 1.45 track
		// heights scaled by positionFromTopRight.y; the first branch also nudges x right by 1%.
		if(GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
		{
			palo.position = new Vector3(palo.position.x + palo.position.x * 0.01f, (-TextureManager.Instance.pista_carreras.height - TextureManager.Instance.pista_carreras.height * 0.83f) * positionFromTopRight.y, palo.position.z);
		}
		else if(!GlobalData.Instance.IS_SINGLE_PLAYER)
		{
			palo.position = new Vector3(palo.position.x, (-TextureManager.Instance.pista_carreras.height) * positionFromTopRight.y, palo.position.z);
		}
		else
		{
			palo.position = new Vector3(palo.position.x, (-TextureManager.Instance.pista_carreras.height - TextureManager.Instance.pista_carreras.height * 0.45f) * positionFromTopRight.y, palo.position.z);
		}
		
		caballo = UIStateSprite.create( atlas_1, imageName + ".png", 0, 0 );
		caballo.parentUIObject = palo;
		caballo.centerize();
		caballo.positionFromTop(-1.25f);
		
		// The glide covers 77.2% of the screen width over the timer's start time plus one second,
		// and StopAnimation ends the wobble after that same time.
		if(GlobalData.Instance.gameType == GameType.GAMETYPE_TIME || GlobalData.Instance.IS_DEMO)
		{
			Vector3 random_pos = new Vector3(palo.position.x - Screen.width * 0.772f, palo.position.y, palo.position.z);
			
			time = enemyTimer.startTime + 1;
			palo.positionTo(time, random_pos, Easing.Linear.easeIn);
				
			StartCoroutine("StopAnimation");
				
			caballo.centerize();
			StartCoroutine("AnimateHorse");
			reached = false;
			
		}
		
		if(GlobalData.Instance.IS_SINGLE_PLAYER)
			final_pos = Screen.width * 0.76f;
		else
			final_pos = Screen.width * 0.77f;
		
		// The finish lies left of the pole's start. On a 1000 px single-player screen it is 760 px
		// left, and a stride is 1000 × 0.74 / 30 ≈ 24.7 px.
		final_pos = palo.position.x - final_pos;
			
		if(GlobalData.Instance.IS_SINGLE_PLAYER)
			zancada = Screen.width * 0.74f/30;
		else
			zancada = Screen.width * 0.772f/30;
		

	}
	
	public void Destroy()
	{		
		// A stride still running would turn the horse after it is gone.
		StopCoroutine("AnimateSprint");
		sprinting = false;
		
		if(palo != null)
			palo.hidden = true;

		if(caballo != null)
		{
			caballo.destroy();
			caballo = null;
		}
	}
	
	IEnumerator StopAnimation()
	{
		yield return new WaitForSeconds(time);
		StopCoroutine("AnimateHorse");
	}
	
	public void Stop()
	{
		if(palo != null)
			palo.positionTo(0.01f, palo.position, Easing.Linear.easeIn);
		StopCoroutine("AnimateHorse");
		StopCoroutine("StopAnimation");
	}
	
	/// <summary>
	/// Runs until it is stopped by name. Each 1.3 s cycle tilts to 10°, back to 0, then eases from
	/// -10° and from 0.
	/// </summary>
	IEnumerator AnimateHorse()
	{
		
		while(true)
		{
			caballo.eulerAnglesTo(0.3f,new Vector3(0,0,10),Easing.Linear.easeIn);
			yield return new WaitForSeconds(0.3f);
			
			caballo.eulerAnglesTo(0.3f,new Vector3(0,0,0),Easing.Linear.easeIn);
			yield return new WaitForSeconds(0.3f);
			
			caballo.eulerAnglesFrom(0.3f,new Vector3(0,0,-10),Easing.Linear.easeIn);
			yield return new WaitForSeconds(0.3f);
			
			caballo.eulerAnglesFrom(0.3f,new Vector3(0,0,0),Easing.Linear.easeIn);
			yield return new WaitForSeconds(0.4f);
		}
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(palo == null)
			return;
		
		if(!TrainsTablero.Instance.playing)
		{
			if(TrainsTablero.Instance.Tablero.playerHorse != null && TrainsTablero.Instance.Tablero.playerHorse.pararCaballo == false)
				TrainsTablero.Instance.Tablero.playerHorse.stopMovement();
			
			Stop();
			return;
		}

		// destinyReached makes ReachDestiny fire once per crossing. It clears when the pole is
		// back right of the finish, for instance after UndoSprint.
		if(palo.position.x <= final_pos && !destinyReached && GlobalData.Instance.gameType != GameType.GAMETYPE_TIME)
		{
			ReachDestiny();
		}
		else if(palo.position.x > final_pos)
		{
			destinyReached = false;
		}
	}
	
	public void ReachDestiny()
	{
		TrainsTablero.Instance.playing = false;
		TrainsTablero.Instance.Tablero.win = false;

		Debug.Log("Enemy player reach destttttt");

		TrainsTablero.Instance.Tablero.info.ShowAllWords();
		
		StopCoroutine("AnimateHorse");
		StopCoroutine("StopAnimation");
		
		destinyReached = true;

	}
	
	/// <summary>
	/// Moves the pole right by length strides over 0.3 s, undoing that many MoveHorse calls.
	/// </summary>
	public void UndoSprint(int length)
	{
		Vector3 pos = palo.position;
		
		pos = new Vector3(pos.x + zancada * length, pos.y, pos.z);
		palo.positionTo(0.3f, pos, Easing.Linear.easeIn);
	}
	
	/// <summary>
	/// A word of length n queues n strides in the counter for its length. Other lengths queue
	/// nothing, and the DoNextSprint call then only starts strides already pending.
	/// </summary>
	public void AddSprint(int lenght)
	{
		if(lenght == 6)
		{
			time5x += 6;
		}
		else if(lenght == 5)
		{
			time4x += 5;
		}
		else if(lenght == 4)
		{
			time3x += 4;
		}
		else if(lenght == 3)
		{
			time2x += 3;
		}
		
		DoNextSprint();
	}
	
	/// <summary>
	/// Longer words are consumed first and with a shorter wobble time; with nothing pending, or
	/// once Destroy has removed the horse, the chain stops.
	/// </summary>
	private void DoNextSprint()
	{
		if(sprinting || caballo == null)
			return;
		
		velocity = velocityBase * 2.5f;
		
		if(time5x > 0) 
		{
			time5x--;
			// Longer words give shorter tilt tweens, for example thirds of 1/6 s for six letters;
			// the 0.4 s of waits per stride stays fixed.
			timeSingleSprint = 1.0f/6.0f;
		}
		else if(time4x > 0)
		{
			time4x--;
			timeSingleSprint = 1.0f/5.0f;
		}
		else if(time3x > 0)
		{
			time3x--;
			timeSingleSprint = 1.0f/4.0f;
		}
		else if(time2x > 0)
		{
			time2x--;
			timeSingleSprint = 1.0f/3.0f;
		}
		else
		{
			velocity = 0;
		}
		
		if(velocity != 0)
			StartCoroutine("AnimateSprint");
	}
	
	/// <summary>
	/// sprinting blocks a second concurrent chain, and the closing DoNextSprint call takes the next
	/// pending stride.
	/// </summary>
	IEnumerator AnimateSprint()
	{
		sprinting = true;
		MoveHorse();
		
		caballo.eulerAnglesTo(timeSingleSprint/3,new Vector3(0,0,10),Easing.Linear.easeIn);
		yield return new WaitForSeconds(0.1f);
		
		caballo.eulerAnglesTo(timeSingleSprint/3,new Vector3(0,0,0),Easing.Linear.easeIn);
		yield return new WaitForSeconds(0.1f);
		
		caballo.eulerAnglesFrom(timeSingleSprint/3,new Vector3(0,0,-10),Easing.Linear.easeIn);
		yield return new WaitForSeconds(0.2f);
		
		caballo.eulerAngles = new Vector3(0,0,0);
		sprinting = false;
		DoNextSprint();
	}
	
	
	
	private void MoveHorse()
	{		
		if(palo == null)
			return;
		
		Vector3 pos = palo.position;
		
		pos = new Vector3(pos.x - zancada, pos.y, pos.z);
		palo.positionTo(0.3f, pos, Easing.Linear.easeIn);
	}
}
