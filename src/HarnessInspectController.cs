/*
 * Runs an inspection step in which the player scrolls a harness, lifeline or connector model and
 * taps the defects shown on it before the result is scored. GenerateIssues first loads a prefab
 * through the LoadHarness coroutine, which collects its HarnessIssue children and calls
 * SelectIssues to switch on a random subset; later calls re-roll issues on the same model.
 * SelectIssue records taps and scrolls to the tapped issue. Analyze compares the taps with the
 * active issues, writes the matching damage flag into GameStateData and reports points to
 * FallProtectionController. Update moves the model along its local z axis from touch drags or from
 * an eased jump to a tapped issue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Update run in the editor as well, so setting test moves the model by
/// testSliderValue without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class HarnessInspectController : MonoBehaviour
{
    /// <summary>
    /// Current slider value from 0 to 1, built up from touch drags and clamped in DragScene.
    /// </summary>
    public float mouseDragFactor;
    public float mouseDragSpeed;
    public float touchDragSpeed;

    private Vector3 prevMousePosition;

    public Transform draggableObject;

    /// <summary>
    /// Half the z travel for harness and lifeline models: slider value 0 puts them at +slideRange
    /// and 1 at -slideRange. PickObject overwrites it with the lifeline ranges.
    /// </summary>
    public float slideRange;

    private bool lerping;
    private float currentLerpTime;
    public float lerpTime = 1;
    private float startPos;

    private float endPos;

    public bool test;

    public float testSliderValue;

    /// <summary>
    /// Starting z for connector models, which travel from sliderOffset toward sliderOffset - 2 *
    /// slideRange.
    /// </summary>
    public float sliderOffset;

    public UIDragObject uiDragObject;

    public string harnessObject_PrefabName;

    public string _6FootWebShockAbsorb_PrefabName;

    public string _5FootSelfRetracting_PrefabName;

    public string _6FootRope_PrefabName;

    public string _Two6FootLanyards_PrefabName;

    public string steelLifeline_PrefabName;
    public float steelLifelineSlideRange;

    public string lifelinePost_PrefabName;
    public float lifelinePostSlideRange;

    public string concreteLifeline_PrefabName;
    public float concreteLifelineSlideRange;

    public string deviceToLoadName;

    public GameObject currentDevice;

    public List<GameObject> possibleIssues = new List<GameObject>();
    public List<GameObject> activeIssues;
    public List<GameObject> selectedIssues;
    /// <summary>
    /// numIssues indexes into possibleIssues, so maxIssues must not exceed the number of issue
    /// children on the loaded device.
    /// </summary>
    public int minIssues;
    public int maxIssues;
    public int issuesMissed;

    public FallProtectionController game;

    public Vector3 harnessLeaveTargetPos;
    public Vector3 harnessComeInStartPos;
    public Vector3 harnessMiddlePos;

    public TweenPosition harnessTween;

    /// <summary>
    /// Counts swaps within one step: 0 draws between minIssues and maxIssues, 1 draws fewer, and 2
    /// or more shows no issues. Analyze sets it back to 0.
    /// </summary>
    private int currentHarness;

    public TweenAlpha discardButtonTween;

    public ToggleEnabled safeButtonToggle;

    public string swapMessage;

    public bool isLifelineStep;
    public bool isHarnessStep;

    public bool canDrag;

    public UILabel issueLabel;

    void Start()
    {
        game = GameObject.Find("FallProtectionController").GetComponent<FallProtectionController>();
        discardButtonTween.PlayReverse();
        canDrag = false;
        safeButtonToggle.Disable();
    }

    private bool sceneStarted;

    /// <summary>
    /// The first call in a step loads a device. While sceneStarted stays true, which lasts until
    /// Analyze, later calls such as the one from SwapHarness only re-roll issues on the device
    /// already loaded.
    /// </summary>
    public void GenerateIssues()
    {
        if (!sceneStarted)
        {
            PickObject();
            sceneStarted = true;
        }
        else
        {
            SelectIssues();
        }
    }

    void SelectIssues()
    {
        // Reset hides every issue and clears both lists, so each pass starts from an empty
        // activeIssues.
        Reset();
        possibleIssues.Shuffle();
        int numIssues;

        if (currentHarness == 0)
        {
            // Integer Random.Range excludes its upper bound, hence maxIssues + 1; with min 1 and
            // max 3 this draws 1, 2 or 3.
            numIssues = Random.Range(minIssues, maxIssues + 1);
        }
        else if (currentHarness == 1)
        {
            // The upper bound excludes minIssues itself, so with minIssues 2 the second pass draws
            // 0 or 1.
            numIssues = Random.Range(0, minIssues);
        }
        else
        {
            // From the third pass on, every issue stays hidden and its exclusiveObject is shown
            // instead.
            for (int i = 0; i < possibleIssues.Count; i++)
            {
                possibleIssues[i].SetActive(false);

                if (possibleIssues[i].GetComponent<HarnessIssue>().exclusiveObject != null)
                {
                    possibleIssues[i].GetComponent<HarnessIssue>().exclusiveObject.SetActive(true);
                }
            }

            ShowHarness();
            return;
        }

        // The first shuffled issue is always added to activeIssues, even when numIssues is 0.
        activeIssues.Add(possibleIssues[0]);

        List<HarnessIssue> exclusiveIssues = new List<HarnessIssue>();

        // Takes the first numIssues shuffled entries and skips any entry that is the
        // exclusiveIssue of one already taken. A skipped slot is not refilled, so the pass can end
        // up with fewer than numIssues.
        for (int i = 0; i < numIssues; i++)
        {
            if (!exclusiveIssues.Contains(possibleIssues[i].GetComponent<HarnessIssue>()))
            {
                activeIssues.Add(possibleIssues[i]);
                if (possibleIssues[i].GetComponent<HarnessIssue>().exclusiveIssue != null)
                {
                    exclusiveIssues.Add(possibleIssues[i].GetComponent<HarnessIssue>().exclusiveIssue);
                }
            }
        }

        // Every issue is hidden and its exclusiveObject shown, so exclusiveObject is visible
        // exactly when its issue is not; the chosen issues are switched back on below.
        for (int i = 0; i < possibleIssues.Count; i++)
        {
            possibleIssues[i].SetActive(false);

            if (possibleIssues[i].GetComponent<HarnessIssue>().exclusiveObject != null)
            {
                possibleIssues[i].GetComponent<HarnessIssue>().exclusiveObject.SetActive(true);
            }
        }

        for (int i = 0; i < activeIssues.Count; i++)
        {
            // Skips an issue whose exclusiveIssue is already active, so of such a pair the one
            // switched on earlier in this loop wins.
            if (activeIssues[i].GetComponent<HarnessIssue>().exclusiveIssue != null
                && activeIssues[i].GetComponent<HarnessIssue>().exclusiveIssue.gameObject.activeInHierarchy)
            {
                continue;
            }

            activeIssues[i].SetActive(true);

            // Only issues that are actually shown get the click callback; HarnessIssue.Reset
            // clears it again.
            activeIssues[i].GetComponent<HarnessIssue>().onClick = SelectIssue;

            if (activeIssues[i].GetComponent<HarnessIssue>().exclusiveObject != null)
            {
                activeIssues[i].GetComponent<HarnessIssue>().exclusiveObject.SetActive(false);
            }
        }

        ShowHarness();
    }

    /// <summary>
    /// Chooses the prefab name and scale for the current step from GameStateData's selections, then
    /// starts LoadHarness with a path inside a Resources folder.
    /// </summary>
    private void PickObject()
    {
        if (isHarnessStep)
        {
            deviceToLoadName = harnessObject_PrefabName;
            StartCoroutine(LoadHarness("InspectionPrefabs/" + deviceToLoadName, new Vector3(0.72f, 0.85f, 0.68f)));
        }
        else if (isLifelineStep)
        {
            // Ground-level lifeline anchors pick the concrete or the steel lifeline with equal
            // odds, elevated ones pick the post or steel version, and any other anchor uses steel.
            // slideRange then comes from the chosen prefab's range.
            if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.AtGradeHorizontalLifeline ||
                GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline ||
                GameStateData.instance.selectedAnchorPointType == AnchorPointType.SaggyLifeLine)
            {
                deviceToLoadName = Random.value < 0.5f ? concreteLifeline_PrefabName : steelLifeline_PrefabName;
            }
            else if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline)
            {
                deviceToLoadName = Random.value < 0.5f ? lifelinePost_PrefabName : steelLifeline_PrefabName;
            }
            else
            {
                deviceToLoadName = steelLifeline_PrefabName;
            }

            if (deviceToLoadName == concreteLifeline_PrefabName)
            {
                slideRange = concreteLifelineSlideRange;
            }
            else if (deviceToLoadName == steelLifeline_PrefabName)
            {
                slideRange = steelLifelineSlideRange;
            }
            else if (deviceToLoadName == lifelinePost_PrefabName)
            {
                slideRange = lifelinePostSlideRange;
            }
            StartCoroutine(LoadHarness("InspectionPrefabs/" + deviceToLoadName, new Vector3(0.72f, 1.46f, 0.68f)));
        }
        else
        {
            // harnessTween still refers to the previous device's tween. Unity's null check treats
            // a destroyed object as null, so this branch runs only while the old model still
            // exists.
            if (harnessTween != null)
            {
                HideHarness(false);
            }

            // WebLanyard6 and None have no branch, so in those cases deviceToLoadName keeps its
            // previous value.
            if (GameStateData.instance.selectedConnectorDevice == ConnectorDevice.SelfRetractingLanyard5)
            {
                deviceToLoadName = _5FootSelfRetracting_PrefabName;
            }
            else if (GameStateData.instance.selectedConnectorDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5)
            {
                deviceToLoadName = _6FootWebShockAbsorb_PrefabName;
            }
            else if (GameStateData.instance.selectedConnectorDevice == ConnectorDevice.RopeLanyard6)
            {
                deviceToLoadName = _6FootRope_PrefabName;
            }
            else if (GameStateData.instance.selectedConnectorDevice == ConnectorDevice.TwoWebLaynards12)
            {
                deviceToLoadName = _Two6FootLanyards_PrefabName;
            }

            StartCoroutine(LoadHarness("InspectionPrefabs/" + deviceToLoadName, new Vector3(0.5f, 0.5f, 0.5f)));
        }
    }

    private bool loadingHarness = false;

    /// <summary>
    /// Instantiates the prefab under this transform with its local pose, applies a fixed rotation
    /// and the given scale, and records its tween and entry positions. GetComponentsInChildren
    /// returns only active components by default, so possibleIssues holds the issues active in the
    /// prefab. After a 0.1 second pause it calls SelectIssues, which is how a freshly loaded device
    /// gets its issues.
    /// </summary>
    IEnumerator LoadHarness(string path, Vector3 scale)
    {
        loadingHarness = true;

        yield return null;

        var prefabObj = Resources.Load(path);

        while (prefabObj == null)
        {
            yield return null;
        }

        currentDevice = (GameObject)Instantiate(prefabObj, transform, false);
        currentDevice.transform.localRotation = Quaternion.Euler(90, 180, 0);
        currentDevice.transform.localScale = scale;
        draggableObject = currentDevice.transform;
        // The entry tween starts from the prefab's position shifted to x = -5.62 and ends at
        // harnessMiddlePos. Its z is matched to the start, so the slide-in changes only x and y.
        harnessComeInStartPos = currentDevice.transform.localPosition;
        harnessComeInStartPos.x = -5.62f;
        harnessMiddlePos.z = harnessComeInStartPos.z;
        harnessTween = draggableObject.GetComponent<TweenPosition>();

        possibleIssues.Clear();

        var allChildIssues = currentDevice.GetComponentsInChildren<HarnessIssue>();

        for (int i = 0; i < allChildIssues.Length; i++)
        {
            possibleIssues.Add(allChildIssues[i].gameObject);
        }

        loadingHarness = false;

        yield return new WaitForSeconds(0.1f);

        SelectIssues();

    }

    /// <summary>
    /// Dragging and the safe button are enabled only after the tween's duration, so neither is live
    /// while the model slides in.
    /// </summary>
    public void ShowHarness()
    {
        harnessTween.from = harnessComeInStartPos;
        harnessTween.to = harnessMiddlePos;
        harnessTween.PlayForward_FromBeginning();

        Task.DeferredCall(harnessTween.duration, () =>
        {
            canDrag = true;
        });

        Task.DeferredCall(harnessTween.duration, safeButtonToggle.Enable);
    }

    /// <summary>
    /// Stops dragging at once but waits 1 second before playing the exit tween from the model's
    /// current position. The target z is copied from the model, so leaving does not also scroll it.
    /// </summary>
    public void HideHarness(bool showSwapMessage)
    {
        canDrag = false;
        if (showSwapMessage)
        {
            game.feedback.Show(swapMessage, Feedback.Goodness.Good);
        }
        harnessTween.from = draggableObject.localPosition;
        harnessLeaveTargetPos.z = draggableObject.localPosition.z;
        harnessTween.to = harnessLeaveTargetPos;

        Task.DeferredCall(1, () =>
        {
            harnessTween.PlayForward_FromBeginning();
            mouseDragFactor = 0;
        });
    }

    /// <summary>
    /// currentHarness rises first, so the re-roll draws the smaller issue count. The delay of 1.2
    /// plus the tween duration outlasts HideHarness's 1 second wait and the exit tween.
    /// </summary>
    public void SwapHarness()
    {
        currentHarness++;

        HideHarness(true);

        Task.DeferredCall(1.2f + harnessTween.duration, () =>
        {
            Reset();
            GenerateIssues();
        });
    }

    /// <summary>
    /// Tapping an issue again does not add a duplicate. Every tap shows the discard button,
    /// disables the safe button until the next ShowHarness, and eases the model to the issue's
    /// sliderPosition using the harness/lifeline or the connector mapping.
    /// </summary>
    public void SelectIssue(GameObject target)
    {
        if (!selectedIssues.Contains(target))
        {
            selectedIssues.Add(target);
        }

        discardButtonTween.PlayForward_FromBeginning();
        safeButtonToggle.Disable();

        if (isHarnessStep || isLifelineStep)
        {
            GotToSliderPos(target.GetComponent<HarnessIssue>().sliderPosition);
        }
        else
        {
            GoToSiderPosLanyard(target.GetComponent<HarnessIssue>().sliderPosition);
        }

        // name is HarnessIssue's own public field, which hides UnityEngine.Object.name, so the
        // label shows that field's text rather than the GameObject's name.
        issueLabel.text = target.GetComponent<HarnessIssue>().name;
    }

    /// <summary>
    /// issuesMissed counts the activeIssues entries that were never tapped. Any miss marks this
    /// step's item as damaged in GameStateData, where GetFailureState turns it into a failure, and
    /// it also decides between bad and good points.
    /// </summary>
    public void Analyze()
    {
        issuesMissed = activeIssues.Count;

        for (int i = 0; i < activeIssues.Count; i++)
        {
            if (selectedIssues.Contains(activeIssues[i]))
            {
                issuesMissed--;
            }
        }

        if (isHarnessStep)
        {
            GameStateData.instance.harnessIsDamaged = issuesMissed > 0;
        }
        else if (isLifelineStep)
        {
            GameStateData.instance.lifelineIsDamaged = issuesMissed > 0;
        }
        else
        {
            GameStateData.instance.connectorIsDamaged = issuesMissed > 0;
        }

        if (issuesMissed > 0)
        {
            game.AddBadPoints();
        }
        else
        {
            game.AddGoodPoints();
        }

        // Resetting the swap count and sceneStarted makes the next GenerateIssues load a fresh
        // device with a full issue draw.
        currentHarness = 0;
        game.EndCurrentStep();

        sceneStarted = false;
        canDrag = false;
        HideHarness(false);

        // After a delay of 4, the issues are reset and reactivated, the model is destroyed and
        // unreferenced assets are unloaded.
        Task.DeferredCall(4, () =>
        {
            Reset();

            for (int i = 0; i < possibleIssues.Count; i++)
            {
                possibleIssues[i].SetActive(true);
            }

            Destroy(currentDevice.gameObject);
            Resources.UnloadUnusedAssets();
        });
    }

    /// <summary>
    /// Requires a loaded device, since it moves draggableObject. Connector models are parked at z =
    /// 4.5, and harness or lifeline models at z = slideRange, which is slider value 0. Every issue
    /// is reset and hidden.
    /// </summary>
    public void Reset()
    {
        activeIssues.Clear();
        selectedIssues.Clear();

        if (!isHarnessStep && !isLifelineStep)
        {
            draggableObject.localPosition = new Vector3(5f, 0, 4.5f);
        }
        else
        {
            draggableObject.localPosition = new Vector3(5f, 0, slideRange);
        }

        prevMousePosition = Input.mousePosition;
        mouseDragFactor = 0;

        for (int i = 0; i < possibleIssues.Count; i++)
        {
            possibleIssues[i].GetComponent<HarnessIssue>().Reset();
            possibleIssues[i].SetActive(false);
        }

    }

    void Update()
    {
        if (canDrag)
        {
            DragScene();
        }

        if (lerping)
        {
            float t = currentLerpTime / lerpTime;

            // Smootherstep, 6t^5 - 15t^4 + 10t^3, eases in and out: t = 0.5 gives 0.125 * (0.5 *
            // -12 + 10) = 0.5, and t = 0.25 gives about 0.10.
            t = t * t * t * (t * (6f * t - 15f) + 10f);

            // Runs after DragScene in the same Update, so while a jump plays it overrides any
            // drag; x and y are forced to 0.
            draggableObject.localPosition = new Vector3(0, 0, Mathf.Lerp(startPos, endPos, t));
            currentLerpTime += Time.deltaTime;

            // Once the elapsed time passes lerpTime the jump stops, and the timer returns to 0 for
            // the next one.
            if (currentLerpTime > lerpTime)
            {
                currentLerpTime = lerpTime;
                lerping = false;
                currentLerpTime = 0;
            }
        }

        if (test)
        {
            if (isHarnessStep || isLifelineStep)
            {
                SlideHarness(testSliderValue);
            }
            else
            {
                SlideLanyard(testSliderValue);
            }
        }
    }

    /// <summary>
    /// Reads only the first touch. Its vertical delta times touchDragSpeed is added to
    /// mouseDragFactor, clamped to 0..1 and applied through the step's slide mapping. Touches that
    /// UICamera reports as over UI are ignored, so pressing buttons does not scroll the model.
    /// </summary>
    public void DragScene()
    {
        if (Input.touchCount > 0)
        {

            if (!UICamera.GetTouch(0).isOverUI)
            {
                mouseDragFactor = Mathf.Clamp(mouseDragFactor + (Input.GetTouch(0).deltaPosition.y * touchDragSpeed), 0, 1);
                if (isHarnessStep || isLifelineStep)
                {
                    SlideHarness(mouseDragFactor);
                }
                else
                {
                    SlideLanyard(mouseDragFactor);
                }
            }

        }
    }

    /// <summary>
    /// Animated counterpart of SlideHarness: stores the current z and the target z for Update's
    /// eased lerp.
    /// </summary>
    private void GotToSliderPos(float targetPos)
    {
        float y = slideRange * -2 * targetPos;
        startPos = draggableObject.transform.localPosition.z;
        endPos = y + slideRange;
        lerping = true;
    }

    /// <summary>
    /// Maps a 0..1 value to z = slideRange - 2 * slideRange * value: with slideRange 3, a value of
    /// 0 gives 3, 0.5 gives 0 and 1 gives -3.
    /// </summary>
    public void SlideHarness(float value)
    {
        float y = slideRange * -2 * value;
        draggableObject.localPosition = new Vector3(0, 0, y + slideRange);
    }

    /// <summary>
    /// Animated counterpart of SlideLanyard, using sliderOffset as the zero point.
    /// </summary>
    private void GoToSiderPosLanyard(float targetPos)
    {
        float y = slideRange * -2 * targetPos;
        startPos = draggableObject.transform.localPosition.z;
        endPos = y + sliderOffset;
        lerping = true;
    }

    /// <summary>
    /// With sliderOffset 4.5 and slideRange 3, a value of 0 sits at 4.5 and a value of 1 reaches
    /// -1.5.
    /// </summary>
    public void SlideLanyard(float value)
    {
        float y = slideRange * -2 * value;
        draggableObject.localPosition = new Vector3(0, 0, y + sliderOffset);
    }
}
