// The host's part: Unity's scene files are not in the project, so the scenes are built here in code,
// in their plainest form: each object holds just the components and serialized values that the
// scripts look up or are handed, and the buttons are wired with UIButton. No game logic lives here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Crucible.Tracking;
using UnityEngine;

/// <summary>
/// Builds the scenes in code and hands each builder to EngineHost under a scene name. Register has
/// to run before any of those names is loaded, as Program.Main does before it loads "Menu".
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Menu", BuildMenu);
        // "Main" and "FallProtection" share one builder, so loading either name builds the same
        // game scene.
        EngineHost.RegisterScene("Main", BuildGame);
        EngineHost.RegisterScene("FallProtection", BuildGame);
    }

    /// <summary>
    /// The menu scene holds a MainMenu with a skip-intro box that fades in, a 10-second narration
    /// clip, and a Play button that calls StartGame. It also holds its own mute pair, a splash
    /// fade, an AudioManager, and a music coordinator with one looping "menu" playlist of a single
    /// 120-second clip.
    /// </summary>
    static void BuildMenu()
    {
        var menu = Add<MainMenu>(Obj("MainMenu"));
        menu.skipIntroChickenBoxAnim = Tween<TweenAlpha>(Widget<UISprite>("SkipIntroBox", menu.transform).gameObject, 1f);
        menu.introNarration = Clip("IntroNarration", 10);
        Button("Play", menu.transform, Call(menu, "StartGame"));
        MutePair();

        var splash = Add<StopSplash>(Obj("Splash"));
        splash.splashTween = Tween<TweenAlpha>(Widget<UISprite>("SplashImage", splash.transform).gameObject, 1f);
        Add<AudioManager>(Obj("AudioManager"));

        Playlists(Add<MusicCoordinator>(Obj("MusicCoordinator")), ("menu", true, new[] { Clip("Theme", 120) }));
    }

    /// <summary>Gives the coordinator its playlists (key, loop, songs), as the engine would from the scene file.</summary>
    public static void Playlists(MusicCoordinator music, params (string key, bool loop, AudioClip[] clips)[] lists)
    {
        // Playlist and Song are non-public nested types, so they are reached by name through
        // reflection. If either name is absent, GetNestedType returns null and the list
        // construction below throws.
        Type playlistType = typeof(MusicCoordinator).GetNestedType("Playlist", BindingFlags.NonPublic);
        Type songType = typeof(MusicCoordinator).GetNestedType("Song", BindingFlags.NonPublic);
        // The list is built as List<Playlist> from the open generic type because the element type
        // cannot be written in code here. That way the value handed to Set has the element type of
        // the nested class rather than object.
        var playlists = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(playlistType));
        foreach (var (key, loop, clips) in lists)
        {
            var songs = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(songType));
            foreach (AudioClip clip in clips)
            {
                // Passing true lets Activator use a non-public parameterless constructor. Only
                // "clip" is set, so every other field of each Song keeps its default.
                object song = Activator.CreateInstance(songType, true);
                Set(song, "clip", clip);
                songs.Add(song);
            }
            object playlist = Activator.CreateInstance(playlistType, true);
            Set(playlist, "key", key);
            Set(playlist, "loop", loop);
            Set(playlist, "songs", songs);
            playlists.Add(playlist);
        }
        // The whole playlists field is replaced, so a second call keeps only its own lists. For
        // example, ("menu", true, [Theme]) yields one looping playlist keyed "menu" with one song.
        Set(music, "playlists", playlists);
    }

    /// <summary>
    /// FallProtectionController and BasicController sit on one object and are linked through
    /// basicController. Every later builder either hangs its objects off these two or feeds them
    /// the serialized values they read.
    /// </summary>
    static void BuildGame()
    {
        var controllerObject = Obj("FallProtectionController");
        var game = Add<FallProtectionController>(controllerObject);
        var basic = Add<BasicController>(controllerObject);
        game.basicController = basic;
        var state = Add<GameStateData>(Obj("GameStateData"));
        Add<AudioManager>(Obj("AudioManager"));
        Add<TrackerSetup>(Obj("Tracker"));

        // The same Camera is also handed to the anchor-point step as camera3D further down, so
        // both controllers move one camera.
        var camera = Add<Camera>(Obj("3D Camera"));
        game.cameraController = Add<CameraController>(Obj("CameraRig"));
        game.cameraController.controlledCamera = camera;

        // The background swap uses two textures that both fade over 0.5 seconds. The second starts
        // at alpha 0, and swapTime is set to the same 0.5 seconds as both tweens.
        var background = Widget<UITexture>("Background", null);
        Tween<TweenAlpha>(background.gameObject, 0.5f);
        game.bgSwapTexture = Add<SwapTexture>(background.gameObject);
        game.bgSwapTexture.secondaryTexture = Widget<UITexture>("Background2", null);
        game.bgSwapTexture.secondaryTween = Tween<TweenAlpha>(game.bgSwapTexture.secondaryTexture.gameObject, 0.5f);
        game.bgSwapTexture.secondaryTexture.alpha = 0;
        game.bgSwapTexture.swapTime = 0.5f;

        // The transition uses three sliding layers with durations of 1.2, 1.1 and 1 seconds, so
        // the back, front and main layers arrive one after another. The layers travel between x =
        // -2000 and x = 2000.
        var panel = Add<TransitionPanel>(Obj("TransitionPanel"));
        Tween<TweenAlpha>(panel.gameObject, 0.5f);
        panel.backSprite = Widget<UISprite>("TransitionBack", panel.transform);
        panel.frontSprite = Widget<UISprite>("TransitionFront", panel.transform);
        // frontFrontSprite and TransitionPicture are children of TransitionMain, so mainTween
        // moves both of them. No field here holds TransitionPicture.
        var main = Obj("TransitionMain", panel.transform);
        panel.frontFrontSprite = Widget<UISprite>("TransitionFrontFront", main.transform);
        Widget<UITexture>("TransitionPicture", main.transform);
        panel.backTween = Tween<TweenPosition>(panel.backSprite.gameObject, 1.2f);
        panel.frontTween = Tween<TweenPosition>(panel.frontSprite.gameObject, 1.1f);
        panel.mainTween = Tween<TweenPosition>(main, 1f);
        panel.showPosStart = new Vector3(-2000, 0, 0);
        panel.hidePosEnd = new Vector3(2000, 0, 0);
        panel.transitionIntSound = Clip("TransitionIn", 1);
        panel.transitionOutSound = Clip("TransitionOut", 1);
        game.transitionPanelController = panel;

        game.fader = Add<FaderPanel>(Obj("Fader"));
        game.fader.sprite = Add<UISprite>(game.fader.gameObject);
        game.fader.tweenAlpha = Tween<TweenAlpha>(game.fader.gameObject, 0.3f);

        // This alpha tween is turned around to run from 1 to 0 over 2.5 seconds, overriding the
        // from = 0 that Tween sets. Played forward it therefore fades the feedback label out,
        // where every other alpha tween here fades in.
        var feedback = Add<Feedback>(Obj("Feedback"));
        feedback.label = Add<UILabel>(feedback.gameObject);
        feedback.anim = Tween<TweenAlpha>(feedback.gameObject, 2.5f);
        feedback.anim.from = 1;
        feedback.anim.to = 0;
        feedback.goodColor = new Color(0, 1, 0);
        feedback.okColor = new Color(1, 1, 0);
        feedback.badColor = new Color(1, 0, 0);
        // One Feedback instance is shared by both controllers, so messages from either land on the
        // same label.
        game.feedback = basic.feedback = feedback;

        basic.scoreLabel = Widget<UILabel>("Score", null);
        basic.countdown = Widget<UILabel>("Countdown", null);
        basic.countdownTweens = Group(Tween<TweenAlpha>(basic.countdown.gameObject, 0.5f));
        basic.timeSetup = Widget<UILabel>("TimeSetup", null);
        basic.timeSetupTweens = Group(Tween<TweenAlpha>(basic.timeSetup.gameObject, 0.5f));
        // The star thresholds fall from 600 to 400 to 200 for three, two and one star. The total
        // and remaining game time both start at 300.
        basic.count = 3;
        basic.totalGameTime = basic.remainingGameTime = 300;
        // TimeBarController and its UISlider sit on one object, and the bar points back at the
        // BasicController whose time it shows.
        basic.timer = Add<TimeBarController>(Obj("TimeBar"));
        Add<UISlider>(basic.timer.gameObject);
        basic.timer.game = basic;
        basic.minScoreRequired_ThreeStars = 600;
        basic.minScoreRequired_TwoStars = 400;
        basic.minScoreRequired_OneStar = 200;

        // With these values a good decision earns 100, twice an OK one, and a bad decision earns
        // nothing. A safe drop earns 200.
        game.pointsPerGoodDecision = 100;
        game.pointsPerOKDecision = 50;
        game.pointsPerBadDecision = 0;
        game.pointsForSafe = 200;
        game.pointsForFail = 0;
        game.streakNeededToWin_Expert = 5;
        game.streamNeededToWin_Heroic = 10;
        game.shouldShowNagger = true;
        // A chained assignment gives all three fields the same Texture2D instance, and the colors
        // below are shared the same way. These colors match the ones Step gives every game step.
        game.introTransitionPanel = game.lifelineIntroTrasitionPanel = game.returnToMenuTransitionPanel = new Texture2D(4, 4);
        game.introColorBack = game.lifelineIntroColorBack = game.returnColorBack = Color.black;
        game.introColorFront = game.lifelineIntroColorFront = game.returnColorFront = new Color(1, 0.8f, 0);
        game.introColorFrontFront = game.lifelineIntroColorFrontFront = game.returnColorFrontFront = Color.white;

        basic.endScreen = BuildEndScreen(game);
        // ScoreBar_Basic is a bare object with no ScoreBar component, unlike the Expert and Heroic
        // bars, which get streak and strike labels.
        game.scoreBar_Basic = Obj("ScoreBar_Basic");
        game.scoreBar_Expert = ScoreBar("Expert");
        game.scoreBar_Heroic = ScoreBar("Heroic");
        Button("BasicButton", null, Call(game, "StartGame"));
        // Only the Expert and Heroic buttons get ToggleEnabled components kept on the controller;
        // the Basic button is kept in no field.
        game.expertModeButton = Add<ToggleEnabled>(Button("ExpertButton", null, Call(game, "StartExpertGame")));
        game.heroicModeButton = Add<ToggleEnabled>(Button("HeroicButton", null, Call(game, "StartHeroicGame")));
        Button("Pause", null, Call(basic, "PauseButton_OnClick"));
        Button("Resume", null, Call(basic, "Unpause_OnClick"));
        // The Share button is made without calls because Call needs the ShareController as its
        // target. The handler is added once the component exists. {0} in the success text is a
        // composite-format placeholder.
        var share = Add<ShareController>(Button("Share", null));
        share.GetComponent<UIButton>().onClick.Add(Call(share, "ShareButton_OnClick"));
        share.successShareText = "I scored {0} points keeping a worker safe at height!";
        share.failShareText = "I couldn't keep the worker safe this time.";
        // Each scene builds its own Mute and Unmute buttons, since the menu's objects are not
        // carried into this scene by this code.
        MutePair();

        // The prefab name "Harness" matches the last part of the path registered below,
        // "InspectionPrefabs/Harness". Its first two issues, Frayed webbing and Burned strap,
        // become an exclusive pair inside Device.
        var harness = Inspection("Harness", game);
        harness.isHarnessStep = true;
        harness.harnessObject_PrefabName = "Harness";
        harness.slideRange = 3;
        EngineHost.RegisterPrefab("InspectionPrefabs/Harness", Device("Harness",
            ("FrayedWebbing", "Frayed webbing", 0.1f), ("BurnedStrap", "Burned strap", 0.4f),
            ("CrackedBuckle", "Cracked buckle", 0.6f), ("MissingGrommet", "Missing grommet", 0.8f)));

        // All four lanyard prefab names have a matching "InspectionPrefabs/" registration. Each
        // name gets its own Device call, so each prefab has separate objects carrying the same
        // three issues. Cut webbing and Bent snap hook form the exclusive pair.
        var connection = Inspection("Connection", game);
        connection.slideRange = 2;
        connection.sliderOffset = 1;
        connection._6FootWebShockAbsorb_PrefabName = "WebLanyardShockAbsorber";
        connection._5FootSelfRetracting_PrefabName = "RetractingLanyard";
        connection._6FootRope_PrefabName = "RopeLanyard";
        connection._Two6FootLanyards_PrefabName = "TwoLanyards";
        foreach (string lanyard in new[] { "WebLanyardShockAbsorber", "RetractingLanyard", "RopeLanyard", "TwoLanyards" })
        {
            EngineHost.RegisterPrefab("InspectionPrefabs/" + lanyard, Device(lanyard,
                ("CutWebbing", "Cut webbing", 0.2f), ("BentHook", "Bent snap hook", 0.5f), ("TornAbsorber", "Torn shock pack", 0.8f)));
        }

        // The lifeline inspection is not placed in gameSteps. It is reached only through
        // possibleLifeLineInspection, which is set at the end of this builder.
        var lifeline = Inspection("Lifeline", game);
        lifeline.isLifelineStep = true;
        lifeline.steelLifeline_PrefabName = "SteelLifeline";
        lifeline.lifelinePost_PrefabName = "LifelinePost";
        lifeline.concreteLifeline_PrefabName = "ConcreteLifeline";
        lifeline.steelLifelineSlideRange = 3;
        lifeline.lifelinePostSlideRange = 2;
        lifeline.concreteLifelineSlideRange = 2.5f;
        foreach (string line in new[] { "SteelLifeline", "LifelinePost", "ConcreteLifeline" })
        {
            EngineHost.RegisterPrefab("InspectionPrefabs/" + line, Device(line,
                ("KinkedCable", "Kinked cable", 0.3f), ("RustedAnchor", "Rusted anchor", 0.6f), ("LooseTensioner", "Loose tensioner", 0.9f)));
        }

        // The OK button starts disabled, and usedPrefabs starts empty. Six bridge prefabs are
        // offered.
        var anchorStep = Add<SelectAnchorPointController>(Obj("AnchorPointStep"));
        anchorStep.spawnPoint = Obj("BridgeSpawn").transform;
        anchorStep.camera3D = camera;
        anchorStep.cameraMaxRot = 10;
        anchorStep.touchDragSpeed = 0.01f;
        anchorStep.okButtonToggle = Add<ToggleEnabled>(Button("AnchorOK", null, Call(anchorStep, "ConfirmSelection")));
        anchorStep.okButtonToggle.Disable();
        anchorStep.buttonLabel = Widget<UILabel>("AnchorOKLabel", null);
        anchorStep.okButtonContainerTween = Tween<TweenPosition>(Obj("AnchorOKPanel"), 0.3f);
        anchorStep.usedPrefabs = new List<GameObject>();
        // In each tuple, the last number is how many device choices that anchor point offers.
        // Bridge takes that many from the front of the list CrossArmStrap, BeamClamp, Lanyard. So
        // 2 offers strap and clamp, and 3 adds the lanyard.
        anchorStep.anchorPointPrefabs = new List<GameObject>
        {
            Bridge("Bridge_Concrete_1", ("ElevatedLifeline", AnchorPointType.ElevatedHorizontalLifeline, Feedback.Goodness.Good, 2),
                ("WoodenGuardrail", AnchorPointType.WoodenGuardrail, Feedback.Goodness.Bad, 2)),
            Bridge("Bridge_Concrete_2", ("ConcreteAnchor", AnchorPointType.ConcreteAnchor, Feedback.Goodness.Good, 2),
                ("YellowGuardrail", AnchorPointType.YellowMetalGuardrail, Feedback.Goodness.Bad, 2)),
            Bridge("Bridge_Concrete_3", ("RebarLoop", AnchorPointType.RebarLoop, Feedback.Goodness.Good, 2),
                ("OpenRebar", AnchorPointType.RebarOpenEnded, Feedback.Goodness.Bad, 3)),
            Bridge("Bridge_Steel_1", ("SteelColumn", AnchorPointType.Column, Feedback.Goodness.Good, 3),
                ("ConcreteLifeline", AnchorPointType.ConcreteAnchorLifeline, Feedback.Goodness.Good, 2),
                ("HorizontalLifeline", AnchorPointType.HorizontalLifeline, Feedback.Goodness.Ok, 2),
                ("OpenBeamEnd", AnchorPointType.BeamClampOnOpenEnded, Feedback.Goodness.Bad, 3)),
            Bridge("Bridge_Steel_2", ("SteelBeam", AnchorPointType.Beam, Feedback.Goodness.Good, 3),
                ("LowBeamStrap", AnchorPointType.CrossArmStrapOnBeam, Feedback.Goodness.Bad, 2),
                ("SaggyLifeline", AnchorPointType.SaggyLifeLine, Feedback.Goodness.Bad, 2)),
            Bridge("Bridge_Piers_1", ("PierAnchor", AnchorPointType.ConcreteAnchor, Feedback.Goodness.Good, 2),
                ("AtGradeLifeline", AnchorPointType.AtGradeHorizontalLifeline, Feedback.Goodness.Ok, 2),
                ("IBeamOpenEnd", AnchorPointType.IBeamOpenEnd, Feedback.Goodness.Ok, 3)),
        };

        // The three-option panel has three buttons and the two-option panel has two, with no
        // lanyard. This matches anchor points that offer 3 or 2 device choices. Buttons in both
        // panels call the same select methods.
        var deviceStep = Add<SelectAnchorDeviceController>(Obj("AnchorDeviceStep"));
        deviceStep.anchorageOptionsTween_3 = Tween<TweenPosition>(Obj("AnchorageOptions3"), 0.5f);
        deviceStep.anchorageOptionsTween_2 = Tween<TweenPosition>(Obj("AnchorageOptions2"), 0.5f);
        Button("CrossArmStrap", deviceStep.anchorageOptionsTween_3.transform, Call(deviceStep, "SelectCrossArm"));
        Button("BeamClamp", deviceStep.anchorageOptionsTween_3.transform, Call(deviceStep, "SelectBeamClamp"));
        Button("AnchorLanyard", deviceStep.anchorageOptionsTween_3.transform, Call(deviceStep, "SelectLanyard"));
        Button("CrossArmStrap2", deviceStep.anchorageOptionsTween_2.transform, Call(deviceStep, "SelectCrossArm"));
        Button("BeamClamp2", deviceStep.anchorageOptionsTween_2.transform, Call(deviceStep, "SelectBeamClamp"));
        deviceStep.selectButtonTween = Tween<TweenPosition>(Obj("DeviceSelectPanel"), 0.3f);
        deviceStep.selectButtonLabel = Widget<UILabel>("DeviceSelectLabel", null);
        deviceStep.uiPanelTween = Tween<TweenAlpha>(Obj("DevicePanel"), 0.3f);
        deviceStep.okButtonToggle = Add<ToggleEnabled>(Button("DeviceOK", null, Call(deviceStep, "ConfirmSelection")));
        deviceStep.okButtonToggle.Disable();

        // The connection step is built first because its SetupScene and Reset calls are wired into
        // gameSteps below.
        var connectionStep = BuildConnectionStep();
        var check = Add<InspectConnectionDeviceController>(Obj("CheckConnectionStep"));
        check.deviceTween = Tween<TweenPosition>(Obj("CheckedDevice", check.transform), 1f);
        Button("CheckConnectionOK", null, Call(check, "EndStep"));

        // The four building objects and the piers are children of SetupScene, and the scene holds
        // a reference back to the game controller.
        var setup = Add<SetupScene>(Obj("SetupScene"));
        setup.concrete40Object = Obj("Concrete40", setup.transform);
        setup.concrete18Object = Obj("Concrete18", setup.transform);
        setup.steel30Object = Obj("Steel30", setup.transform);
        setup.steel17Object = Obj("Steel17", setup.transform);
        setup.pierObject = Obj("Piers", setup.transform);
        setup.game = game;
        Button("DropOK", null, Call(setup, "Ok_OnClick"));
        var dude = BuildWorker();

        // Each step's camera y is 2 plus its index, so InspectHarness sits at y 2, Drop at y 8 and
        // the lifeline step at y 9. In the Drop step, GetFailureState is listed before the lambda,
        // which scores the drop as safe or failed from SetDropDudeStats. The worker is reset after
        // that. EndGame runs as Drop's end event.
        game.gameSteps = new List<GameStep>
        {
            Step("InspectHarness", 0, Calls(Call(state, "Reset"), Call(basic, "StartTimerFillUp"), Call(basic, "StartGame"), Call(harness, "GenerateIssues")), Calls()),
            Step("SelectAnchorPoint", 1, Calls(Call(anchorStep, "SpawnNewScene"), Call(anchorStep, "StartStep"), Call(basic, "StartTime")), Calls(Call(anchorStep, "Reset"))),
            Step("SelectAnchorDevice", 2, Calls(Call(deviceStep, "ShowOptions"), Call(basic, "StartTime")), Calls(Call(deviceStep, "Reset"))),
            Step("SelectConnectionDevice", 3, Calls(Call(connectionStep, "SetupScene"), Call(basic, "StartTime")), Calls(Call(connectionStep, "Reset"))),
            Step("InspectConnectionDevice", 4, Calls(Call(connection, "GenerateIssues"), Call(basic, "StartTime")), Calls()),
            Step("CheckConnection", 5, Calls(Call(check, "Reset"), Call(basic, "StartTime")), Calls()),
            Step("Drop", 6, Calls(Call(setup, "ShowBuilding"), Call(state, "GetFailureState"),
                new EventDelegate(() => { if (state.SetDropDudeStats(dude)) game.AddSafePoints(); else game.AddFailPoints(); }),
                Call(dude, "Reset"), Call(basic, "StartTime")), Calls(Call(basic, "EndGame"))),
        };
        game.possibleLifeLineInspection = Step("InspectLifeline", 7, Calls(Call(lifeline, "GenerateIssues"), Call(basic, "StartTime")), Calls());
    }

    /// <summary>
    /// The end screen slides up from y = -1000, and pressing start fades its back sprite. Its menu
    /// group is empty. Several private fields are filled through Set.
    /// </summary>
    static EndScreen BuildEndScreen(FallProtectionController game)
    {
        var end = Add<EndScreen>(Obj("EndScreen"));
        var slide = Tween<TweenPosition>(end.gameObject, 0.5f);
        slide.from = new Vector3(0, -1000, 0);
        end.onStart = Group(slide);
        end.startButtonPressed = Group(Tween<TweenAlpha>(Widget<UISprite>("EndScreenBack", end.transform).gameObject, 0.5f));
        end.menuButtonPressed = Group();
        Set(end, "mainLabel", Widget<UILabel>("EndTitle", end.transform));
        Set(end, "scoreLabel", Widget<UILabel>("EndScore", end.transform));
        Set(end, "feedbackLabel", Widget<UILabel>("EndFeedback", end.transform));
        end.safetyFactorLabel = Widget<UILabel>("SafetyRating", end.transform);
        end.fallsLabel = Widget<UILabel>("Falls", end.transform);
        Set(end, "starsTexture", Widget<UITexture>("Stars", end.transform));
        // The four star textures are identical 4x4 blanks, so each is named after its field to
        // tell them apart.
        foreach (string stars in new[] { "zeroStars", "oneStar", "twoStars", "threeStars" }) Set(end, stars, new Texture2D(4, 4) { name = stars });
        // The replay button starts disabled, and the Certificate button is created with no calls.
        var replay = Add<ToggleEnabled>(Button("Replay", end.transform, Call(game, "ReplayButton_OnClick")));
        replay.Disable();
        Set(end, "restartButton", replay);
        end.certificateToggle = Add<ToggleEnabled>(Button("Certificate", end.transform));
        end.certificateLabelToggle = Add<ToggleEnabled>(Widget<UILabel>("CertificateLabel", end.transform).gameObject);
        return end;
    }

    static SelectConnectionDeviceController BuildConnectionStep()
    {
        var step = Add<SelectConnectionDeviceController>(Obj("ConnectionStep"));
        foreach (string building in new[] { "_concrete_18ft_atGrade", "_concrete_18ft_Guardrail", "_concrete_40ft_AtGrade", "_concrete_40ft_Guardrail",
            "_concrete_40ft_Lineline", "_steel_30ft_Guardrail", "_steel_30ft_Lifeline", "_steel_30ft_AtGrade", "_steel_17ft_Guardrail",
            "_steel_17ft_Lifeline", "_steel_17ft_CrossArmStrap", "_pier_18ft_Anchor", "_pier_18ft_AtGrade" })
        {
            // GetField with no binding flags finds only public instance fields, and every name in
            // the list must match one. Each field gets its own building object registered as a
            // prefab through EngineHost.Prefab.
            typeof(SelectConnectionDeviceController).GetField(building).SetValue(step, EngineHost.Prefab(Obj("Building" + building)));
        }
        step.buildingSpawnPoint = Obj("BuildingSpawn");
        step.buttonDisplayGrid = Add<UIGrid>(Obj("ButtonDisplayGrid"));
        step.buttonStorageGrid = Add<UIGrid>(Obj("ButtonStorageGrid"));
        // The lanyard buttons below are children of this inactive grid, so they start hidden.
        // GameObject.Find, which Player.Send uses, does not return them until something makes them
        // active.
        step.buttonStorageGrid.gameObject.SetActive(false);
        // Each lanyard button gets a UIToggle and is appended to allLanyardButtons. This builder
        // never creates that list, so it must already exist on the controller.
        GameObject Lanyard(string name, string method)
        {
            GameObject button = Button(name, step.buttonStorageGrid.transform, Call(step, method));
            Add<UIToggle>(button);
            step.allLanyardButtons.Add(button);
            return button;
        }
        Lanyard("WebLanyard", "SelectWebLanyard6");
        var rope = Lanyard("RopeLanyard", "SelectRopeLanyard6");
        var absorber = Lanyard("ShockAbsorberLanyard", "SelectWebLanyard6ShkAbsrb3_5");
        var retracting = Lanyard("RetractingLanyard", "SelectRetractingLanyard5");
        var two = Lanyard("TwoLanyards", "SelectTwoLanyards");
        // There is one good and one bad list per bridge prefab, six pairs for six bridges.
        // WebLanyard appears in none of them.
        step._concrete1_GoodLanyardButtons = new List<GameObject> { absorber };
        step._concrete1_BadLanyardButtons = new List<GameObject> { rope };
        step._concrete2_GoodLanyardButtons = new List<GameObject> { retracting };
        step._concrete2_BadLanyardButtons = new List<GameObject> { two };
        step._concrete3_GoodLanyardButtons = new List<GameObject> { retracting };
        step._concrete3_BadLanyardButtons = new List<GameObject> { rope };
        step._steel1_GoodLanyardButtons = new List<GameObject> { absorber };
        step._steel1_BadLanyardButtons = new List<GameObject> { two };
        step._steel2_GoodLanyardButtons = new List<GameObject> { retracting };
        step._steel2_BadLanyardButtons = new List<GameObject> { rope };
        step._piers1_GoodLanyardButtons = new List<GameObject> { retracting };
        step._piers1_BadLanyardButtons = new List<GameObject> { two };
        step.heightText = Add<TextMesh>(Obj("HeightText"));
        step.analyzeButtonTween = Tween<TweenPosition>(Obj("LanyardAnalyzePanel"), 0.3f);
        step.buttonLabel = Widget<UILabel>("LanyardAnalyzeLabel", null);
        Button("LanyardAnalyze", null, Call(step, "Analyze"));
        return step;
    }

    /// <summary>
    /// The rope's connect point is a kinematic body at y 10 with its collider disabled. The worker
    /// starts one unit lower, at y 9.
    /// </summary>
    static DropDude BuildWorker()
    {
        var anchor = Add<Rigidbody>(Obj("RopeConnectPoint"));
        anchor.transform.position = new Vector3(0, 10, 0);
        anchor.isKinematic = true;
        anchor.useGravity = false;
        Add<BoxCollider>(anchor.gameObject).enabled = false;

        var dude = Add<DropDude>(Obj("Worker"));
        Add<Animator>(dude.gameObject);
        Add<BoxCollider>(dude.gameObject);
        dude.startingPos = new Vector3(0, 9, 0);
        dude.startingRot = Quaternion.identity;
        dude.transform.localPosition = dude.startingPos;
        dude.pushPower = 500;
        dude.pushingPointRigidbody = Add<Rigidbody>(Obj("Hips", dude.transform));
        dude.upperPushPoint = Add<Rigidbody>(Obj("Chest", dude.transform));
        // Feet and Body each report a hit once, with the messages SetFeetHit and SetBodyHit. The
        // mask 1 << 8 selects layer 8, the layer the Ground collider is put on at the end of this
        // method.
        foreach (string body in new[] { "Feet", "Body" })
        {
            var hit = Add<SendCollisionMessage>(Obj(body, dude.transform));
            Add<BoxCollider>(hit.gameObject);
            hit.collisionLayerToCheck = 1 << 8;
            hit.messageToBroadcast = "Set" + body + "Hit";
            hit.triggerOnce = true;
        }
        dude.ropeJoint = Add<SpringJoint>(Obj("RopeJoint", dude.upperPushPoint.transform));
        Add<Rigidbody>(dude.ropeJoint.gameObject);
        dude.ropeJoint.maxDistance = 1;
        dude.bodyConnectPointGameobject = dude.ropeJoint.gameObject;
        Add<LineRenderer>(Obj("Rope", dude.transform));
        dude.damagedHarnessObjects = new[] { Obj("HarnessStraps", dude.transform) };
        dude.badChestStrapObjects = new[] { Obj("ChestStrap", dude.transform) };
        dude.hintArrow = Obj("HintArrow", dude.transform);
        dude.pushSounds = new[] { Clip("Push1", 1), Clip("Push2", 1) };
        Add<BoxCollider>(Obj("Ground")).gameObject.layer = 8;
        return dude;
    }

    /// <summary>
    /// Button and label names are built from the given name, so "Harness" yields HarnessSwap,
    /// HarnessAnalyze and HarnessIssueLabel, which are the names to use in click commands. Each
    /// inspection shows one or two issues.
    /// </summary>
    static HarnessInspectController Inspection(string name, FallProtectionController game)
    {
        var inspection = Add<HarnessInspectController>(Obj(name + "Inspection"));
        inspection.game = game;
        inspection.minIssues = 1;
        inspection.maxIssues = 2;
        inspection.touchDragSpeed = 0.01f;
        inspection.harnessLeaveTargetPos = new Vector3(5.62f, 0, 0);
        inspection.swapMessage = "Good call! Here is another one.";
        // The swap button's own object carries this fade.
        inspection.discardButtonTween = Tween<TweenAlpha>(Button(name + "Swap", null, Call(inspection, "SwapHarness")), 0.3f);
        inspection.safeButtonToggle = Add<ToggleEnabled>(Button(name + "Analyze", null, Call(inspection, "Analyze")));
        inspection.issueLabel = Widget<UILabel>(name + "IssueLabel", null);
        inspection.activeIssues = new List<GameObject>();
        inspection.selectedIssues = new List<GameObject>();
        return inspection;
    }

    /// <summary>An inspection prefab: a root that slides in, and issues that can be clicked.</summary>
    static GameObject Device(string name, params (string objectName, string issueName, float slider)[] issues)
    {
        // The root slides in over one second, and all issues share one Select clip. Each issue
        // gets a collider and a "highlight" child.
        var root = Obj(name);
        Tween<TweenPosition>(root, 1f);
        var clip = Clip("Select", 1);
        var made = new List<HarnessIssue>();
        foreach (var (objectName, issueName, slider) in issues)
        {
            var issue = Add<HarnessIssue>(Obj(objectName, root.transform));
            Add<BoxCollider>(issue.gameObject);
            Obj("highlight", issue.transform);
            // Setting a component's name renames its GameObject. So an issue is clicked by its
            // issue name, for example "click Cracked buckle", and the object name survives only in
            // the "Intact" sibling.
            issue.name = issueName;
            issue.sliderPosition = slider;
            issue.selectSound = clip;
            made.Add(issue);
        }
        // The first two are two states of one part: only one of them may show.
        made[0].exclusiveIssue = made[1];
        made[1].exclusiveIssue = made[0];
        made[0].exclusiveObject = Obj(issues[0].objectName + "Intact", root.transform);
        return root;
    }

    static GameObject Bridge(string name, params (string point, AnchorPointType type, Feedback.Goodness goodness, int devices)[] points)
    {
        var bridge = Obj(name);
        foreach (var (point, type, goodness, devices) in points)
        {
            var anchor = Add<AnchorPoint>(Obj(point, bridge.transform));
            Add<BoxCollider>(anchor.gameObject);
            Obj("highlight", anchor.transform);
            anchor.type = type;
            anchor.goodness = goodness;
            // GetRange(0, devices) requires devices between 0 and 3; a count of 2, for example,
            // keeps CrossArmStrap and BeamClamp.
            anchor.deviceChoices = new List<AnchorageDevice> { AnchorageDevice.CrossArmStrap, AnchorageDevice.BeamClamp, AnchorageDevice.Lanyard }.GetRange(0, devices);
        }
        return EngineHost.Prefab(bridge);
    }

    static ScoreBar ScoreBar(string mode)
    {
        var bar = Add<ScoreBar>(Obj("ScoreBar_" + mode));
        bar.streakLabel = Widget<UILabel>(mode + "Streak", bar.transform);
        bar.strikeLabel = Widget<UILabel>(mode + "Strikes", bar.transform);
        return bar;
    }

    static void MutePair()
    {
        // Both buttons are created with no calls, so the three calls added below are their only
        // onClick entries.
        var mute = Button("Mute", null);
        var unmute = Button("Unmute", null);
        var muteToggle = Add<ToggleEnabled>(mute);
        var unmuteToggle = Add<ToggleEnabled>(unmute);
        // For Mute, the click runs Mute_OnClick, disables the mute toggle and enables the unmute
        // toggle; Unmute does the reverse. Both MuteButtons hold the same two toggles.
        foreach (var (button, muting) in new[] { (mute, true), (unmute, false) })
        {
            var muteButton = Add<MuteButton>(button);
            muteButton.mute = muting;
            muteButton.muteButtonToggle = muteToggle;
            muteButton.unmuteButtonToggle = unmuteToggle;
            button.GetComponent<UIButton>().onClick.AddRange(new[] { Call(muteButton, "Mute_OnClick"),
                Call(muting ? muteToggle : unmuteToggle, "Disable"), Call(muting ? unmuteToggle : muteToggle, "Enable") });
        }
    }

    static GameStep Step(string name, int index, List<EventDelegate> start, List<EventDelegate> end)
    {
        // Every step waits one unit of endEventsDelay before its end events. Its two textures are
        // blank and differ only by a name built from the step name.
        return new GameStep
        {
            stepName = name,
            stepStartEvents = start,
            stepEndEvents = end,
            endEventsDelay = 1,
            cameraPosition = new Vector3(0, 2 + index, -10),
            cameraRotation = new Vector3(10, 0, 0),
            cameraFov = 60,
            bgTexture = new Texture2D(4, 4) { name = name + "Background" },
            transitionOutTexture = new Texture2D(4, 4) { name = name + "Transition" },
            transitionBackColor = Color.black,
            transitionFrontColor = new Color(1, 0.8f, 0),
            transitionFrontFrontColor = Color.white,
        };
    }

    /// <summary>
    /// The delegates keep the order in which they are passed.
    /// </summary>
    static List<EventDelegate> Calls(params EventDelegate[] calls) { return new List<EventDelegate>(calls); }

    /// <summary>
    /// Only the method name is stored here; EventDelegate resolves it on the target.
    /// </summary>
    static EventDelegate Call(MonoBehaviour target, string method) { return new EventDelegate(target, method); }

    static TweenGroup Group(params UITweener[] tweens) { return new TweenGroup { tweens = tweens }; }

    /// <summary>A clickable object: a collider, and a UIButton that runs its calls.</summary>
    static GameObject Button(string name, Transform parent, params EventDelegate[] onClick)
    {
        var button = Obj(name, parent);
        Add<BoxCollider>(button);
        Add<UIButton>(button).onClick.AddRange(onClick);
        return button;
    }

    static T Widget<T>(string name, Transform parent) where T : UIWidget { return Add<T>(Obj(name, parent)); }

    /// <summary>A tween that waits, as an unticked one does in the editor, until a script plays it; a
    /// TweenAlpha fades in when played forward.</summary>
    static T Tween<T>(GameObject go, float duration) where T : UITweener
    {
        // Disabled so the tween stays idle until a script plays it. Only from is set, and to keeps
        // the component's default.
        var tween = Add<T>(go);
        tween.duration = duration;
        if (tween is TweenAlpha fade) fade.from = 0;
        tween.enabled = false;
        return tween;
    }

    /// <summary>
    /// The clips are mono at 8000 samples per second and not streamed. Clip("Theme", 120), for
    /// example, holds 960000 samples, which is 120 seconds.
    /// </summary>
    public static AudioClip Clip(string name, int seconds) { return AudioClip.Create(name, 8000 * seconds, 1, 8000, false); }

    static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // Passing false keeps the new object's local transform values, so it sits at its parent's
        // origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    /// <summary>Sets a private serialized field, as the engine does when it loads a scene.</summary>
    public static void Set(object target, string field, object value)
    {
        // The loop climbs from the runtime type through its base types because GetField on a
        // derived type does not return private fields declared in a base class. The first match is
        // set. If no type declares the name, a MissingFieldException names the type and field.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
