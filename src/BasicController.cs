/*
 * Runs a timed round: the countdown or time-announcement coroutine ends by firing
 * countdownEndEvents, StartTime sets runTime so Update drains remainingGameTime until timeUp,
 * AddPoints accumulates the score shown in scoreLabel, and EndGame turns the final score and
 * choice ratio into stars, a success flag and end-screen values. Pausing works through runTime,
 * paused and Time.timeScale together. The pause button saves those three values so the resume
 * button can restore them. Results are also written to the static GameStateData fields that
 * ShareController reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class BasicController : MonoBehaviour {

	public enum PassingScore {
		MIN_FOR_3_STARS,
		MIN_FOR_2_STARS,
		MIN_FOR_1_STAR
	}

	// countdown
	public UILabel countdown;
	public TweenGroup countdownTweens;
	public int count;

	public List<EventDelegate> countdownEndEvents;

	// time setup
	public UILabel timeSetup;
	public TweenGroup timeSetupTweens;

	// game time
	public float totalGameTime;
	public float remainingGameTime;
	public bool runTime;
	public bool timeUp;

	public TimeBarController timer;

	public bool paused;
	public bool gameOver;

	// pausing, remembering these values for the unpause option
	private bool pauseStateOnPauseButtonPress;
	private bool runTimeStatOnPauseButtonPress;
	private float timeScaleOnPauseButtonPress;

	//end screen
	public EndScreen endScreen;
	private bool showedEndScreen;
	private string endScreenText;

	// feedback
	public Feedback feedback; //Object called to express feedback to the player

	// scores
	public UILabel scoreLabel; //Should always be at top left of screen, best leave this alone, generic references in update
	public int totalScore; //Total Score of the game
	//Minimum scores required for stars to be awarded - all multiples of 100
	public int minScoreRequired_ThreeStars;
	public int minScoreRequired_TwoStars;
	public int minScoreRequired_OneStar;

	public int numberOfFalls;
	public int totalNumberOfCoices;
	public int correctChoicesMade;

	/// <summary>
	/// Fraction of choices that were correct, recomputed each frame and again in EndGame; with
	/// totalNumberOfCoices at zero the float division gives NaN or infinity rather than throwing.
	/// </summary>
	public float safetyFactor;


	void Start () {
		totalScore = 0;
		scoreLabel.text = "0";
	}

	public float timerFillAnimLength = 3;
	public void StartGame () {
		StartTime();
	}

	public void StartCountdown() {
		EventDelegate.Execute(countdownEndEvents);
	}

	IEnumerator TimeSetup() {
		if (timeSetupTweens != null && timeSetupTweens.Tweens().Length > 0) {
			// Splits the total into whole minutes and leftover seconds, e.g. 90 gives 1 and 30 and
			// the text "You have 1 minute and 30 seconds", while 120 gives "You have 2 minutes".
			int minutes = Mathf.FloorToInt(totalGameTime / 60);
			int seconds = Mathf.FloorToInt(totalGameTime - minutes * 60);
			if (minutes > 0) {
				if (seconds == 0) {
					timeSetup.text = "You have " + minutes + (minutes > 1 ? " minutes" : " minute");
				} else {
					timeSetup.text = "You have " + minutes + (minutes > 1 ? " minutes" : " minute" ) + " and " + seconds + (seconds > 1 ? " seconds" : " second");
				}
			} else {
				timeSetup.text = "You have " + seconds + (seconds > 1 ? " seconds" : " second");
			}
			
			timeSetupTweens.Play();
			float timeToWait = timeSetupTweens.LongestTween;
			// Waits frame by frame for the longest tween; the end events below still fire when the
			// tween group is missing or empty, just without the announcement.
			for(float timeWaited=0; timeWaited<timeToWait; timeWaited+=Time.deltaTime) {
				yield return null;
			}
		}
		EventDelegate.Execute(countdownEndEvents);
	}


	void Update () {
		if (runTime) {
			remainingGameTime = remainingGameTime - Time.deltaTime;
			if (remainingGameTime <= 0) {
				timeUp = true;
				runTime = false;
			}
		}
		safetyFactor = (float)correctChoicesMade/(float)totalNumberOfCoices;
	}

	public void AddPoints (int points) {
		totalScore += points;
		scoreLabel.text = totalScore.ToString ();
	}
		
	public void GameOver(string endText, string feedback) {
		gameOver = true;
		runTime = false;

		endScreenText = endText;
		endScreen.SetMainText(endText);
		endScreen.SetFeedbackText(feedback);
	}

	public void EndGame() {
		// Thresholds are checked from highest down, so the first one met decides; e.g. with
		// 300/200/100 a score of 250 gives two stars and success, while one star still counts as
		// failure.
		if(totalScore >= minScoreRequired_ThreeStars){
			GameStateData.success = true;
			endScreen.SetStars(3);
		} else if(totalScore >= minScoreRequired_TwoStars){
			GameStateData.success = true;
			endScreen.SetStars(2);
		}else if(totalScore >= minScoreRequired_OneStar){
			GameStateData.success = false;
			endScreen.SetStars(1);
		}else{
			GameStateData.success = false;
			endScreen.SetStars(0);
		}

		safetyFactor = (float)correctChoicesMade/(float)totalNumberOfCoices;


		// Converted to a whole percentage, e.g. 7 correct of 10 gives 0.7 and then 70.
		int roundSafetyFactor = Mathf.RoundToInt(safetyFactor * 100);
		endScreen.SetFallsCount(numberOfFalls);
		endScreen.SetScoreString (totalScore.ToString ()); //Update end screen
		endScreen.SetSafetyFactor(roundSafetyFactor.ToString());
		showedEndScreen = true;
		Task.DeferredCall (0, endScreen.Show);

	
		//Set game state data
		GameStateData.totalScore = totalScore;
	}

	public void PauseButton_OnClick() {
		// remember these so that the resume button knows what to revert back to
		pauseStateOnPauseButtonPress = paused;
		runTimeStatOnPauseButtonPress = runTime;
		timeScaleOnPauseButtonPress = Time.timeScale;

		PauseTime();
	}

	public void Unpause_OnClick() {
		paused = pauseStateOnPauseButtonPress;
		runTime = runTimeStatOnPauseButtonPress;
		Time.timeScale = timeScaleOnPauseButtonPress;
	}

	public virtual void PauseTime() {
		paused = true;
		runTime = false;
		Time.timeScale = 0;
	}
	public virtual void PauseTimeDontChangeScale() {
		paused = true;
		runTime = false;
	}
	public virtual float GetRemainingTimeRatio() {
		return remainingGameTime/totalGameTime;
	}
	public void StartTimerFillUp () {
		timer.FillBar (timerFillAnimLength);
	}

	public virtual void StartTime() {
		paused = false;
		runTime = true;
		Time.timeScale = 1;
	}

	/// <summary>
	/// Shows each number for one second, then starts a new coroutine with count - 1; at zero it
	/// shows "Get Ready..." for the longest tween and fires the end events, e.g. 3 shows 3, 2, 1,
	/// then the message.
	/// </summary>
	IEnumerator CountDown(int count) {
		float timeWaited = 0;
		if (count > 0) {
			countdown.text = count.ToString ();
			countdownTweens.Play ();

			while (timeWaited < 1) {
				yield return null;
				timeWaited += Time.deltaTime;
			}

			StartCoroutine (CountDown (count - 1));
		} else {
			countdown.text = "Get Ready...";
			countdownTweens.Play ();

			timeWaited = 0;
			while (timeWaited < countdownTweens.LongestTween) {
				yield return null;
				timeWaited += Time.deltaTime;
			}
			if(null != countdownEndEvents) EventDelegate.Execute (countdownEndEvents);
		}
	}
}
