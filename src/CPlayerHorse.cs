/*
 * Moves a horse sprite, parented to a pole sprite, leftward toward a finish x in fixed strides,
 * and ends the round when the pole gets there. Initialize builds both sprites and derives the
 * finish and stride from the screen width. AddSprint queues strides by word length, and
 * DoNextSprint starts the AnimateSprint coroutine, which moves one stride, rocks the horse and
 * calls DoNextSprint again until the queues are empty. Update polls the pole each frame and calls
 * ReachDestiny once per arrival. The pararCaballo flag, set by Stop or stopMovement and cleared
 * only by Reset, halts the chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CPlayerHorse : MonoBehaviour
{
    public UIToolkit atlas_1;

    private UIStateSprite palo;
    private UIStateSprite caballo;

    public float time5x = 0, time4x = 0, time3x = 0, time2x = 0;

    /// <summary>
    /// Pole x at which the round is won; the pole moves toward smaller x, so arrival means
    /// palo.position.x &lt;= final_pos.
    /// </summary>
    private float final_pos;
    private bool destinyReached;

    private float velocity = 1;
    private float velocityBase = 1;

    private bool sprinting = false;
    private float timeSingleSprint;

	// Use this for initialization
	void Start ()
	{
	}

    public void Initialize()
    {
		Reset();

        if (null != palo)
        {     
            palo.endUpdates();
            palo.destroy();
        }

        if (null != caballo)
        {
            caballo.endUpdates();
            caballo.destroy();
        }

        palo = UIStateSprite.create(atlas_1, "palo_caballo.png", 0, 0);
        palo.positionFromTopLeft(0.167f, 0.837f);
        if (GlobalData.Instance.IS_PUBLIC_GAME)
        {
            palo.position = new Vector3(palo.position.x, -(TextureManager.Instance.pista_carreras.height * 0.955f), palo.position.z);
        }
        else
        {
            palo.position = new Vector3(palo.position.x, -(TextureManager.Instance.pista_carreras.height * 0.615f), palo.position.z);
        }       

        caballo = UIStateSprite.create(atlas_1, "caballo_1.png", 0, 0);
        caballo.parentUIObject = palo;
        caballo.centerize();
        caballo.positionFromTop(-1.25f);
        caballo.centerize();

        if (GlobalData.Instance.IS_SINGLE_PLAYER) {
            this.final_pos = Screen.width * 0.76f;
        }
        else {
            this.final_pos = Screen.width * 0.77f;
        }

        // The finish lies that fraction of the screen width to the left of the pole's start.
        // Example, single player at 1000 px wide: 760 px to cover with a 25.06 px stride (772 /
        // 30.8), so the 31st stride crosses it.
        this.final_pos = palo.position.x - final_pos;  
        float dif = (palo.position.x) - final_pos;
        this.velocityBase = dif / 60;

        this.destinyReached = false;

        zancada = Screen.width * 0.772f / 30.8f;
    }

    public void Destroy()
    {
        // A burst still running would turn the horse after it is gone.
        StopCoroutine("AnimateSprint");
        this.sprinting = false;

        if (null != palo)
        {
            palo.destroy();
            palo = null;
        }

        if (null != caballo)
        {
            caballo.destroy();
            caballo = null;
        }
    }

    public void Stop()
    {
        this.destinyReached = false;            
        this.pararCaballo = true;
    }

	// Update is called once per frame
	void Update ()
    {
        if (null == palo)
        {
            return;
        }

        if (!TrainsTablero.Instance.playing)
        {
            Stop();
            return;
        }

        // destinyReached makes arrival fire once, and it is cleared if the pole is ever back to
        // the right of the finish.
        if(palo.position.x <= final_pos && !destinyReached)
        {
            ReachDestiny();
        }
        else if (palo.position.x > final_pos)
        {
            destinyReached = false;
        }
	}

    public bool pararCaballo = false;

    public void stopMovement()
    {
        Debug.Log("Parrrrrrrrrrrrrrrrrrrar");
        this.pararCaballo = true;
    }

    public void ReachDestiny()
    {
        TrainsTablero.Instance.playing = false;
        TrainsTablero.Instance.Tablero.win = true;
        TrainsTablero.Instance.Tablero.playSoundVictory();
        TrainsTablero.Instance.Tablero.info.ShowAllWords();

        //Victoria publica deteam
        if (GlobalData.Instance.IS_SINGLE_PLAYER && GlobalData.Instance.IS_PUBLIC_GAME)
        {
            Debug.Log("Player horse enviado final");
            TrainsTablero.Instance.Tablero.pulling.SendPublicInput(string.Empty, true);
        }
        
        this.destinyReached = true;
    }

    /// <summary>
    /// Each word of 3 to 6 letters queues one stride per letter; for example, a 5-letter word adds
    /// 5 to time4x, giving 5 strides whose rocks last 0.2 / 3 s each. Other lengths queue nothing
    /// but still try to start any pending stride.
    /// </summary>
    public void AddSprint(int lenght)
    {        
        if (lenght == 6) {
            time5x += 6;
        }
        else if (lenght == 5) {
            time4x += 5;
        }
        else if (lenght == 4) {
            time3x += 4;
        }
        else if (lenght == 3) {
            time2x += 3;
        }
        DoNextSprint();
    }

    private void DoNextSprint()
    {
        // The sprinting check keeps a single AnimateSprint chain alive, and units queued
        // mid-stride are picked up when that stride ends and calls back here.
        if (this.sprinting || this.pararCaballo)
        {
            return;
        }
        
        this.velocity = this.velocityBase * 2.5f;

        if (time5x > 0)
        {
            time5x--;
            timeSingleSprint = 0.166666666666666f;
        }
        else if (time4x > 0)
        {
            time4x--;
            timeSingleSprint = 0.2f;
        }
        else if (time3x > 0)
        {
            time3x--;
            timeSingleSprint = 0.25f;
        }
        else if (time2x > 0)
        {
            time2x--;
            timeSingleSprint = 0.333333333333333f;
        }
        else {
            this.velocity = 0;
        }

        if (this.velocity != 0)
        {
            // Started by name because Destroy stops it with StopCoroutine("AnimateSprint"), which
            // only reaches coroutines started by name.
            StartCoroutine("AnimateSprint");
        }        
    }

    /// <summary>
    /// One stride: a 0.3 s pole tween starts at once while the horse tilts to 10°, back to 0 and
    /// from -10°, each rock lasting a third of timeSingleSprint. The fixed waits total 0.4 s,
    /// longer than the tween, so the next stride starts from where this one came to rest. A stop
    /// requested mid-stride lets this stride finish, and the following DoNextSprint then returns.
    /// </summary>
    private IEnumerator AnimateSprint()
    {
        if (!pararCaballo)
        {
            this.sprinting = true;

            MoveHorse();
            caballo.eulerAnglesTo(timeSingleSprint / 3, new Vector3(0, 0, 10), Easing.Linear.easeIn);
            yield return new WaitForSeconds(0.1f);
            caballo.eulerAnglesTo(timeSingleSprint / 3, new Vector3(0, 0, 0), Easing.Linear.easeIn);
            yield return new WaitForSeconds(0.1f);
            caballo.eulerAnglesFrom(timeSingleSprint / 3, new Vector3(0, 0, -10), Easing.Linear.easeIn);
            yield return new WaitForSeconds(0.2f);

            this.sprinting = false;
            DoNextSprint();
        }
    }

    private float zancada;
    
    private void MoveHorse()
    {
        if (pararCaballo)
        {
            return;
        }
        Vector3 dest = this.palo.position;
        dest = new Vector3(dest.x - zancada, dest.y, dest.z);
        this.palo.positionTo(0.3f, dest, Easing.Linear.easeIn);
        TrainsTablero.Instance.Tablero.playSoundMovimiento();
    }

    public void Reset() {
        this.sprinting = false;
        this.pararCaballo = false;
        this.velocity = 1;
        this.time5x = this.time4x = this.time3x = this.time2x = 0;
        this.destinyReached = false;
    }
}
