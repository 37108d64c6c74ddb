/*
 * Holds the fall-protection choices and inspection results for one attempt in a single scene-wide
 * instance, and turns them into a ranked outcome for the fall. Selection and inspection steps
 * write fields such as the chosen connector, the anchor type, the damage flags and the harness
 * failure points. GetFailureState then appends a FailureState for each problem it finds to
 * failureStates, sorts them by reason and returns the first one. SetDropDudeStats must run after
 * that, because it reads failureStates[0] to configure the DropDude's rope joint and flags. Reset
 * clears the per-attempt fields between runs, and GameStep is a serializable step record whose two
 * event lists are fired through EventDelegate.Execute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStateData : MonoBehaviour
{
    /// <summary>
    /// Set by the first GameStateData to wake and cleared on quit; other code reaches the shared
    /// state through it, for example HarnessInspectController writes the damage flags via
    /// GameStateData.instance.
    /// </summary>
    public static GameStateData instance;

    void Awake()
    {
        // When instance already points to another object, the newcomer destroys its own
        // GameObject, so only the first one stays registered. Destroy does not end the method, so
        // LoadInjuryStrings still runs for the duplicate.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }

        InjuryController.LoadInjuryStrings();
    }

    void OnApplicationQuit()
    {
        // Clearing the static reference on quit leaves no pointer to this component for a later
        // Awake to compare against.
        instance = null;
    }

    /// <summary>
    /// Accumulates outcomes for the current attempt. GetFailureState only appends, except in two
    /// anchor cases that clear it, so Reset must run before a new evaluation or old entries are
    /// ranked again.
    /// </summary>
    public List<FailureState> failureStates = new List<FailureState>();

    public float columnLineHeightLoss = 10f;
    public AnchorPointType selectedAnchorPointType;
    public AnchorPoint selectedAnchorPoint;
    public bool wasIBeamInScene = false;
    public List<HarnessFailurePoint> harnessFailurePoints = new List<HarnessFailurePoint>();

    public int buildingHeight;
    public int bridgeType;
    public BuildingType buildingType;
    /// <summary>
    /// safetyFactor and workerHeight are added to lineLength in GetFailureState to get the
    /// clearance a fall needs.
    /// </summary>
    public float safetyFactor = 3f;
    public float workerHeight = 6f;

    public bool harnessIsDamaged;
    public float fallHeight;
    public float lineLength;
    public float crossArmStrapLengthMod = 1f;
    /// <summary>
    /// Scales lineLength into the rope joint's maxDistance in SetDropDudeStats; a lineLength of 6
    /// gives 6 * 0.24 = 1.44.
    /// </summary>
    public float lineLengthScale = 0.24f;
    public ConnectorDevice selectedConnectorDevice = ConnectorDevice.None;
    public bool connectorIsDamaged;
    public bool lifelineIsDamaged;

    public static int totalScore;
    public static bool success;

    /// <summary>
    /// Returns the per-attempt results to their defaults, with the anchor type set to IBeam and the
    /// connector set to None. Building settings, the scale and clearance values and
    /// selectedAnchorPoint keep their current values.
    /// </summary>
    public void Reset()
    {
        failureStates.Clear();

        selectedAnchorPointType = AnchorPointType.IBeam;
        wasIBeamInScene = false;

        harnessIsDamaged = false;
        harnessFailurePoints.Clear();
        fallHeight = 0;
        lineLength = 0;
        connectorIsDamaged = false;
        lifelineIsDamaged = false;
        selectedConnectorDevice = ConnectorDevice.None;
    }

    /// <summary>
    /// Configures the DropDude from the top-ranked failure only, so GetFailureState must have run
    /// first; an empty failureStates makes the index throw. Reasons with no branch here, such as
    /// LanyardTooLong or WithinSafetyBuffer, set no flag on the dude but still return false.
    /// </summary>
    public bool SetDropDudeStats(DropDude dude)
    {
        // breakForce starts high so the joint holds unless a lanyard failure lowers it below.
        dude.ropeJoint.maxDistance = lineLength * lineLengthScale;
        dude.ropeJoint.breakForce = 100000;

        if (failureStates[0].reason == FailureReason.DamagedHarness || failureStates[0].reason == FailureReason.UnbuckledThighStraps)
        {
            dude.badHarness = true;
        }
        else if (failureStates[0].reason == FailureReason.LooseChestStrap)
        {
            dude.badCheststrap = true;
        }
        else if (failureStates[0].reason == FailureReason.DamagedLanyard || failureStates[0].reason == FailureReason.TwoLanyardsTogether)
        {
            // Dropping breakForce from 100000 to 1 is how the damaged-lanyard and chained-lanyard
            // failures are played out.
            dude.ropeJoint.breakForce = 1;
        }
        else if (failureStates[0].reason == FailureReason.WeakAnchorPoint)
        {
            dude.badAnchorPoint = true;
        }
        else if (failureStates[0].reason == FailureReason.None)
        {
            dude.ropeJoint.breakForce = 100000;
        }

        // True only when the sorted list's first reason is None, which happens only when no check
        // found a problem.
        if (failureStates[0].reason == FailureReason.None)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Appends a FailureState for each problem in the current choices, adds a success entry when
    /// there are none, sorts the entries by their FailureReason value and returns the lowest. The
    /// declaration order of FailureReason therefore decides which failure is reported, while every
    /// entry stays in failureStates.
    /// </summary>
    public FailureState GetFailureState()
    {
        // This is the clearance needed below the anchor. For example, a 6 ft line plus a 3 ft
        // buffer plus a 6 ft worker comes to 15: a fallHeight under 12 reaches the ground, and one
        // from 12 up to 15 ends within the safety buffer.
        float permittedLineLength = lineLength + safetyFactor + workerHeight;

        // A fall that reaches the ground only reports a failure for the five named connectors. Any
        // other device adds nothing here.
        if (fallHeight < permittedLineLength - safetyFactor)
        {
            if (selectedConnectorDevice == ConnectorDevice.WebLanyard6)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                "The 6' lanyard was too long and the worker slammed into the ground.",
                "Choose a connection device that minimizes your fall distance."));
            }
            else if (selectedConnectorDevice == ConnectorDevice.SelfRetractingLanyard5)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                "The self-retracting lanyard was too long and the worker hit the ground.",
                "Choose a connection device that minimizes your fall distance."));
            }
            else if (selectedConnectorDevice == ConnectorDevice.RopeLanyard6)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                "The 6' rope was too long and the worker fell to the ground.",
                "Choose a connection device that minimizes your fall distance."));
            }
            else if (selectedConnectorDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                "With the shock absorber, the 6' lanyard was too long.",
                "Choose a connection device that minimizes your fall distance."));
            }
            else if (selectedConnectorDevice == ConnectorDevice.TwoWebLaynards12)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                "Two 6' lanyards strung together were far too long.",
                "Never string two lanyards together."));
            }
        }
        else if (fallHeight < permittedLineLength)
        {
            failureStates.Add(new FailureState(FailureReason.WithinSafetyBuffer, "Close Call", "That was a close call. The worker fell within inches of the ground. This is why it's important to add the 3-foot safety buffer to your calculations.",
                "Remember that this is why it's important to add the 3-foot safety buffer to your calculations."));
        }

        // Anchor checks run apart from the fall-distance checks, so a weak anchor can stack with a
        // too-long connector.
        if (selectedAnchorPointType == AnchorPointType.WoodenGuardrail || selectedAnchorPointType == AnchorPointType.YellowMetalGuardrail)
        {
            failureStates.Add(new FailureState(FailureReason.WeakAnchorPoint, "Weak Anchor Point", 
            "The guardrail tore loose and dropped the worker to the ground.",
            "Tie off to an anchor point that will support 5,000 pounds of force or more."));
        }
        else if (selectedAnchorPointType == AnchorPointType.RebarOpenEnded)
        {
            failureStates.Add(new FailureState(FailureReason.WeakAnchorPoint, "Weak Anchor Point",
            "The connection device slipped off the open-ended rebar and dropped the worker.",
            "Tie off to an anchor point that will support 5,000 pounds of force or more."));
        }
        else if (selectedAnchorPointType == AnchorPointType.BeamClampOnOpenEnded)
        {
            failureStates.Add(new FailureState(FailureReason.WeakAnchorPoint, "Weak Anchor Point",
            "The beam clamp slipped off the open-ended I-Beam and dropped the worker.",
            "Tie off to an anchor point that will support 5,000 pounds of force or more."));
        }
        else if (selectedAnchorPointType == AnchorPointType.CrossArmStrapOnBeam)
        {
            // Clearing here removes any LanyardTooLong or WithinSafetyBuffer entry, so for these
            // two anchor types the improper-anchor result replaces the distance outcome. Checks
            // further down still append.
            failureStates.Clear();
            failureStates.Add(new FailureState(FailureReason.ImproperAnchor, "Low Anchor Point",
            "The cross arm strap was too low, causing the worker to hit the ground.",
            "Make sure your anchor points won't add extra length to your line through sag."));
        }
        else if (selectedAnchorPointType == AnchorPointType.SaggyLifeLine)
        {
            failureStates.Clear();
            failureStates.Add(new FailureState(FailureReason.ImproperAnchor, "Sag in Life Line", 
            "The life line had too much sag and the worker struck the ground.",
            "Make sure your anchor points won't add extra length to your line through sag."));
        }

        if (lifelineIsDamaged)
        {
            failureStates.Add(new FailureState(FailureReason.DamagedLifeline, "Damaged Lifeline", "Damage to the lifeline wasn't called out during inspection, and it failed.", "Always inspect your lifeline and connections thoroughly."));
        }

        if (connectorIsDamaged)
        {
            // Default wording for None or any device without a branch below.
            string deviceName = "Web Lanyard";
            if (selectedConnectorDevice == ConnectorDevice.WebLanyard6)
            {
                deviceName = "6' web lanyard";
            }
            else if (selectedConnectorDevice == ConnectorDevice.SelfRetractingLanyard5)
            {
                deviceName = "self-retracting lanyard";
            }
            else if (selectedConnectorDevice == ConnectorDevice.RopeLanyard6)
            {
                deviceName = "6' rope lanyard";
            }
            else if (selectedConnectorDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5)
            {
                deviceName = "6' web lanyard with shock absorber";
            }
            else if (selectedConnectorDevice == ConnectorDevice.TwoWebLaynards12)
            {
                deviceName = "two web lanyards";
            }

            failureStates.Add(new FailureState(FailureReason.DamagedLanyard, "Damaged Connector", "Damage to the " + deviceName + " wasn't called out during inspection, and the lanyard failed.", "Always inspect your connection device thoroughly."));
        }

        // These connector entries are added whatever the fall distance, so TwoWebLaynards12 can
        // yield both LanyardTooLong and TwoLanyardsTogether in one call.
        if (selectedConnectorDevice == ConnectorDevice.TwoWebLaynards12)
        {
            failureStates.Add(new FailureState(FailureReason.TwoLanyardsTogether, "Improper Connector", 
            "The hooks holding the two lanyards together failed (they're not meant to be used this way).",
            "Remember that snap hooks are not meant to hook to each other."));
        }
        else if (selectedConnectorDevice == ConnectorDevice.RopeLanyard6)
        {
            failureStates.Add(new FailureState(FailureReason.RopeLanyard, "Improper Connector", 
            "The rope lanyard provided no shock absorption for the fall.",
            "Try to use connection devices that have shock absorbers."));
        }

        if (harnessIsDamaged)
        {
            failureStates.Add(new FailureState(FailureReason.DamagedHarness, "Damaged Harness", "Damage to the harness was not identified during inspection and it failed during the fall, dropping the worker to the ground.", "Always inspect your harness thoroughly."));
        }

        // Either leg unbuckled produces a single UnbuckledThighStraps entry; either loose leg
        // likewise produces one LooseThighStraps entry below.
        if (harnessFailurePoints.Contains(HarnessFailurePoint.LeftLegUnbuckled) || harnessFailurePoints.Contains(HarnessFailurePoint.RightLegUnbuckled))
        {
            failureStates.Add(new FailureState(FailureReason.UnbuckledThighStraps, "Unbuckled Thigh Straps", "The thigh straps on the harness weren't buckled, and the worker slipped out, falling to the ground.", "Make sure your thigh straps are buckled and secure."));
        }

        if (harnessFailurePoints.Contains(HarnessFailurePoint.ChestStrapLoose))
        {
            failureStates.Add(new FailureState(FailureReason.LooseChestStrap, "Loose Chest Strap", 
            "The chest strap was improperly used, resulting in the worker pitching forward and falling out of the harness.",
            "Be sure the chest strap on your harness is buckled and tight."));
        }

        if (harnessFailurePoints.Contains(HarnessFailurePoint.LeftLegLoose) || harnessFailurePoints.Contains(HarnessFailurePoint.RightLegLoose))
        {
            failureStates.Add(new FailureState(FailureReason.LooseThighStraps, "Loose Thigh Straps", 
            "The thigh straps were loose.",
            "Ensure thigh straps are tightened when donning the harness."));
        }

        if (harnessFailurePoints.Contains(HarnessFailurePoint.ChestStrapHigh))
        {
            failureStates.Add(new FailureState(FailureReason.ChestStrapTooHigh, "High Chest Strap", 
            "The chest strap was left too high and jerked up into the worker's face during the fall.",
            "Be sure the chest strap is not too high on the chest."));
        }

        // The success entry is added only when no check fired, so None never competes with a real
        // failure.
        if (failureStates.Count == 0)
        {
            failureStates.Add(new FailureState(FailureReason.None, "He's Safe!", 
            "You did everything right, and the worker survives the fall with only minor injuries! A lift is on the way to rescue him.", 
            "No Problems!"));
        }

        // Within one call each reason is added at most once, so ties between equal reasons cannot
        // arise from a single evaluation.
        failureStates.Sort((x, y) => x.reason.CompareTo(y.reason));

        Debug.Log("Top Failure: " + failureStates[0].title + ": " + failureStates[0].explanatoryText);
        return failureStates[0];
    }
}

/// <summary>
/// Serializable record of one step's event lists, camera pose, auto-advance timing and transition
/// visuals; its only behaviour is firing the start or end event list.
/// </summary>
[System.Serializable]
public class GameStep
{
    public string stepName;
    public List<EventDelegate> stepStartEvents;

    public List<EventDelegate> stepEndEvents;

    public float endEventsDelay;
    public Vector3 cameraPosition;
    public float cameraFov = 70;
    public Vector3 cameraRotation;

    public bool autoAdvance;
    public float autoAdvanceWaitTime;

    public Texture bgTexture;
    public Texture transitionOutTexture;
    public Color transitionBackColor;
    public Color transitionFrontColor;
    public Color transitionFrontFrontColor;
    public bool dontSwapBG;

    public void ExecuteStartEvents()
    {
        EventDelegate.Execute(stepStartEvents);
    }

    public void ExecuteEndEvents()
    {
        
        EventDelegate.Execute(stepEndEvents);
    }
}
