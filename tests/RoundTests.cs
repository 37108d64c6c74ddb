/*
 * Drives the Main scene through the Play helpers and checks one part of a round per test: the
 * opening fade and mode locks, step advancing, scoring and the end texts, the anchor, device,
 * connection, check and drop steps, and replay. Each test begins with Play.Load, which resets the
 * engine, signs no player in and seeds the random before running the scene's first 0.2 s of
 * frames. Tests then set static game fields such as currentGameMode, currentStreak and
 * currentStrikes directly, call controller methods or click scene objects by name, and read
 * results back by object name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calnoro.Net;
using Calnoro.SkillArcade;
using UnityEngine;
using Xunit;

public class RoundTests
{
    [Fact]
    public void GameStart_FadesIn_LocksHarderModes_AndAModeButtonStartsARound()
    {
        Play.Load("Main");
        var fader = Play.Game.fader;
        // The fader is fully opaque after the frames that Load runs, and fully clear one second
        // later.
        Assert.Equal(1f, fader.sprite.alpha);
        Play.Do("wait 1");
        Assert.Equal(0f, fader.sprite.alpha);
        Assert.Equal(Play.Game.gameSteps[0].cameraPosition, Play.Get<Camera>("3D Camera").transform.position);
        // With no bronze badge, Expert is locked, and clicking it only prints a message; Output
        // captures that message from the console.
        Assert.Contains("is not enabled", Play.Output("click ExpertButton"));
        Assert.False(Play.Clickable("HeroicButton"));

        // Expert unlocks from a per-player PlayerPrefs key made of the player id followed by the
        // bronze badge tag. ResetButtonStates must run for the buttons to re-read it, and Heroic
        // stays locked with only the bronze badge.
        WebComms.SignInForTest("p1");
        PlayerPrefs.SetInt("p1" + GameIdentifiers.bronzeBadgeCompletedTag, 1);
        Play.Game.ResetButtonStates();
        Assert.True(Play.Clickable("ExpertButton"));
        Assert.False(Play.Clickable("HeroicButton"));
        // The LeftAlt+C key chord deletes the saved badge key.
        Play.Do("keys LeftAlt C");
        Assert.False(PlayerPrefs.HasKey("p1" + GameIdentifiers.bronzeBadgeCompletedTag));

        // Streak and falls are set to non-zero values first, so the assertions below show that
        // choosing a mode clears both.
        FallProtectionController.currentStreak = 4;
        Play.Basic.numberOfFalls = 2;
        Play.Do("click ExpertButton");
        Assert.Equal(GameMode.Expert, FallProtectionController.currentGameMode);
        Assert.Equal(0, FallProtectionController.currentStreak);
        Assert.Equal(0, Play.Basic.numberOfFalls);
        Assert.True(Play.Game.scoreBar_Expert.gameObject.activeSelf);
        Assert.False(Play.Game.scoreBar_Basic.activeSelf);
        Assert.False(Play.Game.scoreBar_Heroic.gameObject.activeSelf);
        Assert.True(Play.Game.transitionPanelController.mainTween.enabled);
        // One second into the transition, the round timer is running and the harness inspection
        // already has a device to show.
        Play.Do("wait 1");
        Assert.True(Play.Basic.runTime);
        Assert.NotNull(Play.Get<HarnessInspectController>("HarnessInspection").currentDevice);
    }

    [Fact]
    public void Steps_AdvanceWithTheirEvents_DetourThroughLifelineInspection_AndWrap()
    {
        Play.Load("Main");
        var game = Play.Game;
        bool ended = false;
        // The listener records when step 0's end events fire, which shows that they wait for the
        // transition and do not fire inside EndCurrentStep.
        game.gameSteps[0].stepEndEvents.Add(new EventDelegate(() => ended = true));
        // EndCurrentStep raises currentStep at once and puts step 0's transition-out picture on
        // the panel. The camera has moved to step 1 by 0.7 s, and the end events fire between 0.7
        // s and 1 s.
        game.EndCurrentStep();
        Assert.Equal(1, game.currentStep);
        Assert.Same(game.gameSteps[0].transitionOutTexture, Play.Get<UITexture>("TransitionPicture").mainTexture);
        Play.Do("wait 0.7");
        Assert.False(ended);
        Assert.Equal(game.gameSteps[1].cameraPosition, Play.Get<Camera>("3D Camera").transform.position);
        Play.Do("wait 0.3");
        Assert.True(ended);
        Assert.NotNull(Play.Get<SelectAnchorPointController>("AnchorPointStep").currentAnchorPointPrefab);
        Assert.Same(game.gameSteps[1].bgTexture, game.bgSwapTexture.secondaryTexture.mainTexture);

        // A SaggyLifeLine anchor type makes the next EndCurrentStep detour into
        // possibleLifeLineInspection while currentStep stays at 1. Ending that detour then moves
        // on to step 2.
        GameStateData.instance.selectedAnchorPointType = AnchorPointType.SaggyLifeLine;
        GameStateData.instance.selectedAnchorPoint = Play.Get<SelectAnchorPointController>("AnchorPointStep").possiblePoints[0];
        game.EndCurrentStep();
        Assert.Same(game.possibleLifeLineInspection, game.currentStepObj);
        Assert.Equal(1, game.currentStep);
        // With autoAdvance set and a 1 s wait, step 2 ends by itself within the 2 s waited, which
        // lands on step 3.
        game.gameSteps[2].autoAdvance = true;
        game.gameSteps[2].autoAdvanceWaitTime = 1;
        game.EndCurrentStep();
        Assert.Equal(2, game.currentStep);
        Play.Do("wait 2");
        Assert.Equal(3, game.currentStep);

        // Ending step 6, the last one, wraps currentStep back to 0.
        game.currentStep = 6;
        game.currentStepObj = game.gameSteps[6];
        game.EndCurrentStep();
        Assert.Equal(0, game.currentStep);
    }

    [Fact]
    public void Points_ReachScoreAndCounts_WinSetsTheEndTexts_AndEndGameShowsTheEndScreen()
    {
        Play.Load("Main");
        var game = Play.Game;
        var basic = Play.Basic;
        // Together the five calls put 350 in Score and count three choices, two of them correct,
        // and two falls.
        game.AddGoodPoints();
        game.AddOKPoints();
        game.AddBadPoints();
        game.AddSafePoints();
        game.AddFailPoints();
        Assert.Equal("350", Play.Text("Score"));
        Assert.Equal(2, basic.correctChoicesMade);
        Assert.Equal(3, basic.totalNumberOfCoices);
        Assert.Equal(2, basic.numberOfFalls);

        Assert.False(Play.Clickable("Replay"));
        // Win fills the end screen after a short delay. The safety rating is the share of correct
        // choices as a percentage: 2 of 3 shows as 67.
        game.Win();
        Play.Do("wait 0.1");
        Assert.Equal("YOU WON!", Play.Text("EndTitle"));
        Assert.Contains("Harness Hero", Play.Text("EndFeedback"));
        Assert.Equal("350", Play.Text("EndScore"));
        Assert.Equal("67", Play.Text("SafetyRating"));
        Assert.Equal("2", Play.Text("Falls"));
        Assert.True(Play.Clickable("Replay"));
        // Lose rewrites the title; only the title is checked here.
        game.Lose();
        Assert.Equal("YOU STRUCK OUT!", Play.Text("EndTitle"));

        // The streak and strike labels show the values set before each call, 3 and 2. Only
        // AddToStrike is called while the mode is Basic, and the label it updates is
        // HeroicStrikes.
        FallProtectionController.currentGameMode = GameMode.Expert;
        FallProtectionController.currentStreak = 3;
        game.AddToStreak();
        Assert.Equal("3", Play.Text("ExpertStreak"));
        FallProtectionController.currentGameMode = GameMode.Basic;
        FallProtectionController.currentStrikes = 2;
        game.AddToStrike();
        Assert.Equal("2", Play.Text("HeroicStrikes"));
    }

    [Fact]
    public void AnchorStep_SpawnsABridge_OffersTheClickedPoint_AndScoresTheConfirmedOne()
    {
        Play.Load("Main");
        // PassHarnessStep plays a Basic round through the harness step, so the anchor step has
        // spawned its bridge.
        Play.PassHarnessStep();
        var step = Play.Get<SelectAnchorPointController>("AnchorPointStep");
        // The index of a prefab in this list is the bridgeType it sets. The spawned clone's name,
        // with "(Clone)" removed, is looked up in the list.
        var names = new List<string> { "Bridge_Concrete_1", "Bridge_Concrete_2", "Bridge_Concrete_3", "Bridge_Steel_1", "Bridge_Steel_2", "Bridge_Piers_1" };
        Assert.Equal(names.IndexOf(step.currentAnchorPointPrefab.name.Replace("(Clone)", "")), Play.State.bridgeType);
        AnchorPoint[] points = step.possiblePoints;
        // AnchorOK stays disabled until a point is clicked. Clicking a second point moves the
        // highlight off the first one.
        Assert.False(Play.Clickable("AnchorOK"));
        Play.Do("click " + points[0].name);
        Assert.Equal("Select " + points[0].name + "?", Play.Text("AnchorOKLabel"));
        Assert.True(Play.Clickable("AnchorOK"));
        Assert.True(points[0].transform.Find("highlight").gameObject.activeSelf);
        Play.Do("click " + points[1].name);
        Assert.False(points[0].transform.Find("highlight").gameObject.activeSelf);

        Quaternion before = step.camera3D.transform.localRotation;
        // A horizontal touch drag of -20 turns the anchor camera.
        Play.Do("touch -20");
        Assert.NotEqual(before, step.camera3D.transform.localRotation);

        int score = Play.Basic.totalScore;
        Play.Do("click AnchorOK");
        Assert.Equal(points[1].type, Play.State.selectedAnchorPointType);
        Assert.Same(points[1], Play.State.selectedAnchorPoint);
        // Confirming a point stores it and its type in GameStateData. It adds 100 for a Good
        // point, 50 for an Ok point and 0 otherwise.
        Assert.Equal(score + (points[1].goodness == Feedback.Goodness.Good ? 100 : points[1].goodness == Feedback.Goodness.Ok ? 50 : 0), Play.Basic.totalScore);
        // After confirming, the other points' colliders are off. One second later the bridge is
        // removed and AnchorOK is disabled again.
        Assert.False(points[0].GetComponent<Collider>().enabled);
        Play.Do("wait 1");
        Assert.True(step.currentAnchorPointPrefab == null);
        Assert.False(Play.Clickable("AnchorOK"));
    }

    [Fact]
    public void DeviceStep_ShowsThePointsOptions_AndScoresTheChoice()
    {
        Play.Load("Main");
        // The point is built by hand, with a highlight child and three device choices, so
        // ShowOptions does not depend on which bridge the random picked.
        var point = new GameObject("Point");
        new GameObject("highlight").transform.SetParent(point.transform);
        var anchor = point.AddComponent<AnchorPoint>();
        anchor.deviceChoices = new List<AnchorageDevice> { AnchorageDevice.CrossArmStrap, AnchorageDevice.BeamClamp, AnchorageDevice.Lanyard };
        Play.State.selectedAnchorPoint = anchor;
        Play.State.selectedAnchorPointType = AnchorPointType.Column;
        var step = Play.Get<SelectAnchorDeviceController>("AnchorDeviceStep");
        // Three choices use the three-option tween and leave the two-option tween off.
        step.ShowOptions();
        Assert.True(step.anchorageOptionsTween_3.enabled);
        Assert.False(step.anchorageOptionsTween_2.enabled);

        Assert.False(Play.Clickable("DeviceOK"));
        Play.Do("click BeamClamp");
        Assert.Equal("Select Beam Clamp?", Play.Text("DeviceSelectLabel"));
        // A beam clamp on a Column scores 100, and confirming ends the step; currentStep moves
        // from 0 to 1.
        Play.Do("click DeviceOK");
        Assert.Equal("100", Play.Text("Score"));
        Assert.Equal(1, Play.Game.currentStep);
    }

    [Fact]
    public void ConnectionStep_BuildsTheBridgeAndTwoLanyards_AndAnalyzeRecordsTheChoice()
    {
        Play.Load("Main");
        // Bridge 3 with a concrete anchor lifeline gives a 31.5 fall height and the steel 30 ft
        // lifeline building, and it offers exactly two connector buttons.
        Play.State.bridgeType = 3;
        Play.State.selectedAnchorPointType = AnchorPointType.ConcreteAnchorLifeline;
        var step = Play.Get<SelectConnectionDeviceController>("ConnectionStep");
        step.SetupScene();
        Assert.Equal(31.5f, Play.State.fallHeight);
        Assert.Equal("Building_steel_30ft_Lifeline(Clone)", step.currentPrefab.name);
        var shown = Enumerable.Range(0, step.buttonDisplayGrid.transform.childCount).Select(i => step.buttonDisplayGrid.transform.GetChild(i).name);
        Assert.Equal(new[] { "ShockAbsorberLanyard", "TwoLanyards" }, shown.OrderBy(n => n));

        Play.Do("click ShockAbsorberLanyard");
        Assert.Equal("Select Web Lanyard w/ Shock Absorber", Play.Text("LanyardAnalyzeLabel"));
        // Analyze adds the device's length to lineLength and records the device. Here lineLength
        // reaches 9.5, so it starts at 0 after Load, and the shock absorber lanyard scores 100 at
        // this building height.
        Play.Do("click LanyardAnalyze");
        Assert.Equal(9.5f, Play.State.lineLength);
        Assert.Equal(ConnectorDevice.WebLanyard6ShkAbsrb3_5, Play.State.selectedConnectorDevice);
        Assert.Equal("100", Play.Text("Score"));
        Assert.Equal(1, Play.Game.currentStep);

        // ShowBuilding shows the steel 30 ft building, and clicking DropOK hides it within one
        // second.
        var setup = Play.Get<SetupScene>("SetupScene");
        setup.ShowBuilding();
        Assert.True(setup.steel30Object.activeSelf);
        Play.Do("click DropOK", "wait 1");
        Assert.False(setup.steel30Object.activeSelf);
    }

    [Fact]
    public void CheckStep_SaysGood_EndsTheStepASecondLater_AndResetRewinds()
    {
        Play.Load("Main");
        var check = Play.Get<InspectConnectionDeviceController>("CheckConnectionStep");
        // The device tween is moved part of the way so that Reset has something to rewind; Reset
        // puts the device back at zero.
        check.deviceTween.to = new Vector3(0, 100, 0);
        check.deviceTween.PlayForward();
        Play.Do("wait 0.5");
        check.Reset();
        Assert.Equal(Vector3.zero, check.deviceTween.transform.localPosition);

        // Clicking OK shows "Good!" at once, but the step advances only one second later.
        Play.Do("click CheckConnectionOK");
        Assert.Equal("Good!", Play.Text("Feedback"));
        Assert.Equal(0, Play.Game.currentStep);
        Play.Do("wait 1");
        Assert.Equal(1, Play.Game.currentStep);
    }

    [Fact]
    public void DropStep_TurnsTheChoicesIntoTheTopFailure_AndReadiesTheWorker()
    {
        Play.Load("Main");
        var state = Play.State;
        // Bridge 0 with a 40 ft fall, a 6 ft web lanyard and a damaged harness ranks
        // DamagedHarness first. Ending step 5 runs the drop within one second and counts one fall.
        state.bridgeType = 0;
        state.fallHeight = 40;
        state.lineLength = 6;
        state.selectedConnectorDevice = ConnectorDevice.WebLanyard6;
        state.harnessIsDamaged = true;
        Play.Game.currentStep = 5;
        Play.Game.currentStepObj = Play.Game.gameSteps[5];
        Play.Game.EndCurrentStep();
        Play.Do("wait 1");
        Assert.Equal(FailureReason.DamagedHarness, state.failureStates[0].reason);
        var dude = Play.Get<DropDude>("Worker");
        Assert.True(dude.badHarness);
        // 1.44 is the same rope distance as the no-failure baseline in RuleTests, which also uses
        // a 6 ft line.
        Assert.Equal(1.44f, dude.ropeJoint.maxDistance, 3);
        Assert.Equal(1, Play.Basic.numberOfFalls);
        Assert.True(Play.Get<SetupScene>("SetupScene").concrete40Object.activeSelf);

        // GameStateData.Reset empties the failures, clears the harness damage, and resets the
        // anchor type to IBeam and the connector to None.
        state.Reset();
        Assert.Empty(state.failureStates);
        Assert.False(state.harnessIsDamaged);
        Assert.Equal(AnchorPointType.IBeam, state.selectedAnchorPointType);
        Assert.Equal(ConnectorDevice.None, state.selectedConnectorDevice);
    }

    [Fact]
    public void Replay_FirstShowsTheSignInPrompt_ThenFadesAndReloadsTheGame()
    {
        Play.Load("Main");
        // With no player signed in, the first Replay click only prints the sign-in prompt and
        // keeps the same controller. The second click starts the fade, which is partly up right
        // after the click; 0.6 s later the scene has reloaded, the old controller compares equal
        // to null, and a new controller exists.
        Play.Basic.endScreen.Show();
        var first = Play.Game;
        Assert.Contains("sign-in prompt shown", Play.Output("click Replay", "wait 1"));
        Assert.Same(first, Play.Game);
        Play.Do("click Replay");
        Assert.InRange(first.fader.sprite.alpha, 0.1f, 0.4f);
        Play.Do("wait 0.6");
        Assert.True(first == null);
        Assert.NotNull(Play.Game);

        // Once a player is signed in, the first Replay click reloads the scene with no prompt.
        WebComms.SignInForTest("p1");
        Play.Basic.endScreen.Show();
        var second = Play.Game;
        Play.Do("click Replay", "wait 0.6");
        Assert.True(second == null);
    }
}
