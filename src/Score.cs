/*
 * Drives the score labels each frame. Update steps the shown score toward GameController's score,
 * refreshes the best and stage scores, and then lets exactly one of three display routines write
 * the labels for the intro, pause or play state. The shown values climb by scoreStep per frame, so
 * big jumps count up quickly instead of ticking by one.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {
	/// <summary>
	/// currentScore is the score shown on screen. It trails GameController.instance.score and
	/// catches up by scoreStep each frame.
	/// </summary>
	public int currentScore;
	public int currentBestScore;
	public int currentStageScore;
	public int maxStageScore;
	public int stageScore;
	public int bestScore;

	public Text scoreText;
	public Text bestScoreText;

	public int scoreStep;

	public void Start () {
		currentScore = 0;
		// This reads GameController.instance with no null check, so the controller must exist
		// before Start runs.
		currentBestScore = (int) GameController.instance.bestScore;
	}

	/// <summary>
	/// Picks the step from the ratio of real to shown score. While currentScore is 0 (as after
	/// Start) the float ratio is infinite or NaN, passing neither of the first two tests, and the
	/// largest step is taken; a ratio of 500 or more keeps the previous step.
	/// </summary>
	public void ScoreStepCalculation () {
		if (GameController.instance.score / currentScore < 20) {
			scoreStep = 1;
		}
		else if (GameController.instance.score / currentScore < 100) {
			scoreStep = 5;
		}
		else if (currentScore == 0 || GameController.instance.score / currentScore < 500) {
			scoreStep = 25;
		}
	}
	public void CurrentScoreCalc() {
		// Example: with a score of 100, currentScore 3 and step 5, the shown value becomes 8. Once
		// the gap is at most the step, or negative, it snaps straight to the real score.
		if (GameController.instance.score - currentScore > scoreStep) {
			currentScore = currentScore + scoreStep;
		}
	else {
			currentScore = (int)GameController.instance.score;
		}
	}
	public void CurrentBestScoreCalc() {
		bestScore = (int) GameController.instance.bestScore;
	}
	public void StageScoreCalculation() {
		maxStageScore = (int) GameController.instance.maxStageScore;
		stageScore = 0;
		// Any stage other than 1 reads stageTwoScore.
		if (GameController.instance.stage == 1) {
			stageScore = (int)GameController.instance.stageOneScore;
		}
		else {
			stageScore = (int)GameController.instance.stageTwoScore;
		}	
		// currentStageScore counts up with the same step, but the display compares the raw
		// stageScore against maxStageScore.
		if (stageScore - currentStageScore > scoreStep) {
			currentStageScore = currentStageScore + scoreStep;
		}
		else {
			currentStageScore = stageScore;
		}
	}

	private void IntroShowBestScore () {
		if (GameController.instance.isIntro) {
			bestScoreText.color = Color.white;
			bestScoreText.text = "Best score: " + bestScore.ToString();
			scoreText.text = string.Empty;
		}
	}
	private void PauseShowBestScore () {
		if (GamePause.instance.paused) {
			scoreText.color = Color.white;
			bestScoreText.color = Color.white;
			scoreText.text = "Best score: " + bestScore.ToString();
			bestScoreText.text = currentScore.ToString();
		}
	}
	private void GameShowScore () {
		if (!GamePause.instance.paused && !GameController.instance.isIntro) {
			bestScoreText.text = currentScore.ToString();
			// Once the stage score reaches its maximum, the score turns red and a direction hint
			// appears: "Fly down" on stage 2, otherwise "Fly up".
			if (stageScore < maxStageScore) {
				bestScoreText.color = Color.white;
				scoreText.text = string.Empty;
			}
			else {
				bestScoreText.color = Color.red;
				scoreText.color = Color.white;
				bestScoreText.text = currentScore.ToString();
				if (GameController.instance.stage == 2) {
					scoreText.text = "Fly down";
				}
				else {
					scoreText.text = "Fly up";
				}
			}
		}
	}

	public void Update () {
		// Calculations run before the display routines so that each frame's labels use the updated
		// values.
		if (GameController.instance != null) {
			ScoreStepCalculation();
			CurrentScoreCalc();
			CurrentBestScoreCalc();
			StageScoreCalculation();
			IntroShowBestScore();
			PauseShowBestScore();
			GameShowScore();
		}
	}
}
