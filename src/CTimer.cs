/*
 * Countdown timer. Initialize sets the total seconds and StartCountDown records the start moment.
 * While the timer is active, each Update recomputes the seconds left from elapsed game time,
 * formats them and, when a GUIText is attached, shows them in green, yellow or red. While paused,
 * the start moment is pushed forward each frame so that paused time is not counted. ended becomes
 * true when the count reaches zero unpaused, or when StopCountDown is called.
 */
using UnityEngine;

public class CTimer : MonoBehaviour {
	public bool isTimerActive = false;
	public float startTime;
	public float timeLeft;
	public GUIText display;
	public string text = "";
	private float baseTime;
	public bool ended = false;
	private bool paused = false;
	//Time in days
	public int days = 0;
	
	//Time in hours
	public int hours = 0;
	
	//Time in minutes
	public int minutes = 0;
	
	//Time in seconds
	public int seconds = 0;

	// Use this for initialization
	void Start () {}

	public void Initialize(float totalTime){
		startTime = totalTime;
		timeLeft = totalTime;
		
		text = GetReadableTime();
	}



	/// <summary>
	/// Adds seconds to the total; because timeLeft is derived from startTime every frame, this also
	/// extends a countdown that is already running.
	/// </summary>
	public void UpdateTimer(float time){
		startTime += time;
	}

	public void StartCountDown(){
		isTimerActive = true;
		baseTime = Time.time;
		ended = false;
	}
	public void PauseCountDown(){paused = true;}
	public void ReanudeCountDown(){paused = false;}
	public void StopCountDown(){isTimerActive = false;ended = true;}
	
	// Update is called once per frame
	void Update () {
		// The display is cleared every frame, so it stays blank whenever the countdown is
		// inactive.
		if(display != null)
			display.text = "";

		if(!isTimerActive)
			return;
		else
			DoCountDown();
	}

	private void DoCountDown(){
		
		if(!paused){
			// One second is taken off the elapsed time, so the count starts one above the total:
			// with 60 s total and 10 s elapsed, timeLeft is 51. It is then clamped so it never
			// goes below 0.
			timeLeft = startTime - (Time.time - baseTime - 1);
			timeLeft = Mathf.Max(0,timeLeft);
		}
		else
			baseTime += Time.deltaTime;
		
		text = GetReadableTime();
		
		
		if(display != null){
			// Thresholds are fractions of the current total: with 60 s, the text is red at 19.8 s
			// or less, yellow at 30 s or less, and green above that.
			if(timeLeft <= startTime*0.33f)
				display.material.color = Color.red;
			else if(timeLeft <= startTime*0.5f)
				display.material.color = Color.yellow;
			else
				display.material.color = Color.green;
			
			display.text = text;
		}
		
		if(timeLeft == 0 && !paused)
			ended = true;
		
		
	}

	public string GetReadableTime(){
		string humanTime = "";
		
		
		// Fractions are truncated before the split: 3725.7 s gives 0 d, 1 h, 2 m, 5 s and is shown
		// as "1h 2m 5s", starting from the largest unit that is non-zero.
		int timeLeftInt = (int)timeLeft;
		//Calculate time units
		days = timeLeftInt/86400; //Number of seconds in a day
		timeLeftInt %= 86400;
		hours = timeLeftInt/3600; //Number of seconds in an hour
		timeLeftInt %= 3600;
		minutes = timeLeftInt/60; //Number of seconds in a minute
		seconds = timeLeftInt%60; //The remaining seconds from minutes
		
		
		
		
		if (days != 0) {
			
			humanTime = days + "d " + hours + "h " + minutes + "m " + seconds + "s";
			
		} else if (hours != 0) {
			
			humanTime = hours + "h " + minutes + "m " + seconds + "s";
			
		} else if (minutes != 0) {
			
			humanTime = minutes + "m " + seconds + "s";
			
		} else {
			
			humanTime = seconds + "s";
			
		}
		
		return humanTime;
	}
	/// <summary>
	/// Reuses the minutes and seconds last computed by GetReadableTime and ignores hours and days;
	/// for example, 5 min 7 s gives "05:07".
	/// </summary>
	public string GetReadableTimeLikeClock(){
		string humanTime = "";
		
		if (minutes < 10)
			humanTime +="0";
		
		humanTime +=minutes.ToString();
		
		humanTime +=":";
		
		if (seconds < 10)
			humanTime +="0";
		
		humanTime +=seconds.ToString();

		return humanTime;
	}

}
