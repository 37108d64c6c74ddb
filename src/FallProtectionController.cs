/*
 * Runs the fall-protection game as an ordered list of GameStep objects. Start fades the screen in,
 * restores the stored mute setting and moves the camera to startingStep. StartGame,
 * StartExpertGame or StartHeroicGame then set the static mode and counters, show the matching
 * score bar and start that step. EndCurrentStep either detours to the lifeline inspection step or
 * calls AdvanceStep, which shows a transition, wraps the index and starts the next step after a
 * camera move. The remaining methods pass scoring, feedback and win or loss results to
 * basicController.
 */
using Calnoro.Net;
using Calnoro.SkillArcade;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FallProtectionController : MonoBehaviour
{
    public BasicController basicController;
    public CameraController cameraController;
    public SwapTexture bgSwapTexture;

    public TransitionPanel transitionPanelController;

    public GameStep possibleLifeLineInspection;

    public Texture lifelineIntroTrasitionPanel;
    public Color lifelineIntroColorFrontFront;
    public Color lifelineIntroColorFront;
    public Color lifelineIntroColorBack;

    public List<GameStep> gameSteps = new List<GameStep>();
    public GameStep currentStepObj;
    public int currentStep;
    public bool returnFromLifeLineStep = false;

    [Header("Intro")]
    public Texture introTransitionPanel;
    public Color introColorFrontFront;
    public Color introColorFront;
    public Color introColorBack;

    [Header("End")]
    public Texture returnToMenuTransitionPanel;
    public Color returnColorFrontFront;
    public Color returnColorFront;
    public Color returnColorBack;

    public int startingStep;

    public Feedback feedback;

    [Header("Point Values")]
    public int pointsPerGoodDecision;
    public int pointsPerBadDecision;
    public int pointsPerOKDecision;
    public int pointsForSafe;
    public int pointsForFail;

    [Header("Game Rules")]
    public static GameMode currentGameMode;
    public static int currentLoop;
    public static int currentStreak;
    public static int currentStrikes;

    public int streakNeededToWin_Expert;
    public int streamNeededToWin_Heroic;

    public GameObject scoreBar_Basic;
    public ScoreBar scoreBar_Expert;
    public ScoreBar scoreBar_Heroic;

    public ToggleEnabled expertModeButton;
    public ToggleEnabled heroicModeButton;

    [Header("Badges")]
    public string bronzeBadgeTitle;
    public string bronzeBadgeDesc;
    public Texture2D bronzeBadgeSprite;
    public bool shouldShowBronzeBadge = false;
    public bool shouldShowNagger = false;
    /// <summary>
    /// This is an instance field, so it returns to false when ReplayButton_OnClick reloads the
    /// scene.
    /// </summary>
    private bool showedSignupNaggerThisLevel = false;

    public FaderPanel fader;

    private bool firstStart = true;

    void Start()
    {
        fader.SetToBlack();
        Task.DeferredCall(.5f, () => fader.FadeIn(.3f));

        // The stored value becomes the listener volume directly, so 1 means sound on, and
        // DataSaver.muted is its inverse: a stored 0 gives volume 0 and muted true.
        if (PlayerPrefs.HasKey("Muted"))
        {
            int muteStatus = PlayerPrefs.GetInt("Muted");
            AudioListener.volume = muteStatus;

            int muteValue;
            if (muteStatus != 0)
            {
                muteValue = 0;
            }
            else
            {
                muteValue = 1;
            }

            DataSaver.muted = muteValue != 0;
            Debug.Log("{Controller} Muted: " + DataSaver.muted);
        }

        currentStep = startingStep;
        currentStepObj = gameSteps[currentStep];
        cameraController.MoveCameraToStep(gameSteps[currentStep]);
        ResetButtonStates();
        SkillArcadeUIManager.instance.ShowMainButton();
    }

    private void Update()
    {
        // Holding Left Alt and C deletes every PlayerPrefs key on each frame, which clears the
        // mute setting and the badge flags that ResetButtonStates reads.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.C))
        {
            PlayerPrefs.DeleteAll();
        }
    }

    public void ResetButtonStates()
    {
        // Both modes start locked. When the player is logged in, a stored bronze flag for their
        // skid unlocks Expert, and a silver flag unlocks Heroic.
        expertModeButton.Disable();
        heroicModeButton.Disable();

        if (WebComms.LoggedIn())
        {
            if (PlayerPrefs.GetInt(CurrentSkiller.GetSkid() + GameIdentifiers.bronzeBadgeCompletedTag, 0) == 1)
            {
                expertModeButton.Enable();
            }
            if (PlayerPrefs.GetInt(CurrentSkiller.GetSkid() + GameIdentifiers.silverBadgeCompletedTag, 0) == 1)
            {
                heroicModeButton.Enable();
            }
        }
    }

    /// <summary>
    /// Uses currentStep as it stands, which Start sets to startingStep. The three start methods
    /// differ only in the mode they set and the score bar they show.
    /// </summary>
    public void StartGame()
    {
        currentGameMode = GameMode.Basic;
        currentLoop = 0;
        currentStreak = 0;
        currentStrikes = 0;
        basicController.numberOfFalls = 0;

        transitionPanelController.ShowPanel(introTransitionPanel, introColorBack, introColorFront, introColorFrontFront);
        StartStep(currentStep);

        scoreBar_Basic.SetActive(true);
        scoreBar_Expert.gameObject.SetActive(false);
        scoreBar_Heroic.gameObject.SetActive(false);

        SkillArcadeUIManager.instance.HideMainButton();
    }

    public void StartExpertGame()
    {
        currentGameMode = GameMode.Expert;
        currentLoop = 0;
        currentStreak = 0;
        currentStrikes = 0;
        basicController.numberOfFalls = 0;

        transitionPanelController.ShowPanel(introTransitionPanel, introColorBack, introColorFront, introColorFrontFront);
        StartStep(currentStep);

        scoreBar_Basic.SetActive(false);
        scoreBar_Expert.gameObject.SetActive(true);
        scoreBar_Heroic.gameObject.SetActive(false);

        SkillArcadeUIManager.instance.HideMainButton();
    }

    public void StartHeroicGame()
    {
        currentGameMode = GameMode.Heroic;
        currentLoop = 0;
        currentStreak = 0;
        currentStrikes = 0;
        basicController.numberOfFalls = 0;

        transitionPanelController.ShowPanel(introTransitionPanel, introColorBack, introColorFront, introColorFrontFront);
        StartStep(currentStep);

        scoreBar_Basic.SetActive(false);
        scoreBar_Expert.gameObject.SetActive(false);
        scoreBar_Heroic.gameObject.SetActive(true);

        SkillArcadeUIManager.instance.HideMainButton();
    }

    void StartStep(int stepNum)
    {
        // The background swaps at once, but start events run after a 1-second delay. With
        // autoAdvance, autoStepCoroutine begins after the same delay and ends the step once its
        // wait time passes.
        if (!gameSteps[stepNum].dontSwapBG)
        {
            bgSwapTexture.SwapTexures(gameSteps[stepNum].bgTexture);
        }
        float delay = 1f;
        Task.DeferredCall(delay, () => gameSteps[stepNum].ExecuteStartEvents());

        if (gameSteps[stepNum].autoAdvance)
        {
            Task.DeferredCall(delay, () => StartCoroutine(autoStepCoroutine()));
        }
    }

    /// <summary>
    /// Works like the index overload but takes the step itself, as GoToLifelineStep does for
    /// possibleLifeLineInspection.
    /// </summary>
    void StartStep(GameStep step)
    {
        if (!step.dontSwapBG)
        {
            bgSwapTexture.SwapTexures(step.bgTexture);
        }
        float delay = 1f;
        Task.DeferredCall(delay, () => step.ExecuteStartEvents());

        if (step.autoAdvance)
        {
            Task.DeferredCall(delay, () => StartCoroutine(autoStepCoroutine()));
        }
    }

    public void EndCurrentStep()
    {
        // End events are scheduled for the step that is ending, before currentStepObj may change
        // below.
        Task.DeferredCall(currentStepObj.endEventsDelay, currentStepObj.ExecuteEndEvents);

        // Choosing one of the four lifeline anchor types detours to the lifeline step. currentStep
        // is left on the anchor selection step, so ending the lifeline step later advances to the
        // step after it.
        if (currentStepObj.stepName == "SelectAnchorPoint")
        {
            if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.AtGradeHorizontalLifeline ||
                GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline ||
                GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline ||
                GameStateData.instance.selectedAnchorPointType == AnchorPointType.SaggyLifeLine)
            {
                GoToLifelineStep();
                return;
            }
        }

        AdvanceStep();
    }

    void AdvanceStep()
    {
        basicController.PauseTimeDontChangeScale();

        //If there is a transition for this step
        if (currentStepObj.transitionOutTexture != null)
        {
            //Trigger Transition
            transitionPanelController.ShowPanel(currentStepObj.transitionOutTexture,
                currentStepObj.transitionBackColor,
                currentStepObj.transitionFrontColor,
                currentStepObj.transitionFrontFrontColor);
        }

        // The index wraps around to the first step; with 6 steps, index 5 moves to 0.
        currentStep++;
        if (currentStep >= gameSteps.Count)
        {
            currentStep = 0;
        }
        currentStepObj = gameSteps[currentStep];

        // The camera moves half a second after the transition panel is shown.
        Task.DeferredCall(.5f, () => cameraController.MoveCameraToStep(currentStepObj));

        StartStep(currentStep);
    }

    void GoToLifelineStep()
    {
        // The lifeline transition shows only when the outgoing step has its own transition
        // texture, though the lifeline texture and colours are the ones drawn.
        basicController.PauseTimeDontChangeScale();

        //If there is a transition for this step
        if (currentStepObj.transitionOutTexture != null)
        {
            //Trigger Transition
            transitionPanelController.ShowPanel(lifelineIntroTrasitionPanel,
                lifelineIntroColorBack,
                lifelineIntroColorFront,
                lifelineIntroColorFrontFront);
        }

        currentStepObj = possibleLifeLineInspection;

        Task.DeferredCall(.5f, () => cameraController.MoveCameraToStep(possibleLifeLineInspection));

        StartStep(possibleLifeLineInspection);
    }

    public void PlayReturnToMenuTransition()
    {
        transitionPanelController.ShowPanel(returnToMenuTransitionPanel,
                returnColorBack,
                returnColorFront,
                returnColorFrontFront);
        SkillArcadeUIManager.instance.ShowMainButton();
    }

    public void AddToStreak()
    {
        // Any mode other than Expert, Basic included, updates the Heroic bar.
        if (currentGameMode == GameMode.Expert)
            scoreBar_Expert.AddToStreak(currentStreak);
        else
            scoreBar_Heroic.AddToStreak(currentStreak);
    }

    public void AddToStrike()
    {
        if (currentGameMode == GameMode.Expert)
            scoreBar_Expert.AddToStrike(currentStrikes);
        else
            scoreBar_Heroic.AddToStrike(currentStrikes);
    }

    public void Win()
    {
        // The message depends only on the mode: Expert gets the Expert badge text, and every other
        // mode gets the Harness Hero text.
        var message = (currentGameMode == GameMode.Expert) ? "Win and maintain a Safety Rating of 95% or better to earn your Expert Safety badge and unlock Heroic mode!" : "Win and maintain a Safety Rating of 100% to earn your Harness Hero badge!";
        basicController.GameOver("YOU WON!", message);
        basicController.EndGame();
    }

    public void Lose()
    {
        var message = (currentGameMode == GameMode.Expert) ? "Win and maintain a Safety Rating of 95% or better to earn your Expert Safety badge and unlock Heroic mode!" : "Win and maintain a Safety Rating of 100% to earn your Harness Hero badge!";
        basicController.GameOver("YOU STRUCK OUT!", message);
        basicController.EndGame();
    }

    IEnumerator autoStepCoroutine()
    {
        // Reads currentStepObj when it runs, not the step that scheduled it.
        yield return new WaitForSeconds(currentStepObj.autoAdvanceWaitTime);

        EndCurrentStep();
    }

    public void ShowFeedback(string text, Feedback.Goodness goodness)
    {
        feedback.Show(text, goodness);
    }

    public void ReplayButton_OnClick()
    {
        // When shouldShowNagger is set, a player who is not logged in gets the sign-in prompt on
        // their first replay press in a level; the next press replays.
        if (shouldShowNagger && !showedSignupNaggerThisLevel && !WebComms.LoggedIn())
        {
            showedSignupNaggerThisLevel = true;
            SkillArcadeUIManager.instance.ShowSignInPrompt();
        }
        else
        {
            fader.FadeToBlack(.5f);
            // timeScale is restored to 1 before the reload, and the scene loads 0.6 seconds later,
            // just after the 0.5-second fade.
            Time.timeScale = 1;
            Task.DeferredCall(0.6f, () => SceneManager.LoadScene("FallProtection"));
        }
    }

    public void AddGoodPoints()
    {
        basicController.AddPoints(pointsPerGoodDecision);

        // Good and OK decisions both add to correctChoicesMade and totalNumberOfCoices, while
        // AddBadPoints adds only to the total.
        basicController.correctChoicesMade++;
        basicController.totalNumberOfCoices++;
    }

    public void AddOKPoints()
    {
        basicController.AddPoints(pointsPerOKDecision);

        basicController.correctChoicesMade++;
        basicController.totalNumberOfCoices++;
    }

    public void AddBadPoints()
    {
        basicController.AddPoints(pointsPerBadDecision);

        basicController.totalNumberOfCoices++;
    }

    public void AddSafePoints()
    {
        basicController.AddPoints(pointsForSafe);

        // Safe and fail outcomes both add to numberOfFalls, which each of the three start methods
        // resets to 0.
        basicController.numberOfFalls++;
    }

    public void AddFailPoints()
    {
        basicController.AddPoints(pointsForFail);

        basicController.numberOfFalls++;
    }

}
