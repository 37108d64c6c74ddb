/*
 * Checks the game's rule tables one method at a time, setting GameStateData fields and reading
 * back the result. It covers the failure ranking and the worker setup that follows from it,
 * anchorage device scoring, fall heights and connector scoring, the end-of-game stars, music
 * playlists and localization. Table-driven tests loop over tuples of inputs and expected results,
 * taking the score before each call so only the change is compared.
 */
using System;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Fact]
    public void FailureState_TopFailureFollowsTheRank_AndSetsUpTheWorkerForIt()
    {
        Play.Load("Main");
        var state = Play.State;
        var dude = Play.Get<DropDude>("Worker");
        bool safe = false;
        // Top resets the state to a baseline of a 6 ft line and a 40 ft fall, then applies the
        // case's choices. It clears the worker's three flags so each case shows only its own,
        // returns the top failure, and stores the result of SetDropDudeStats in safe.
        FailureReason Top(Action<GameStateData> choices)
        {
            state.Reset();
            state.lineLength = 6;
            state.fallHeight = 40;
            choices(state);
            dude.badHarness = dude.badCheststrap = dude.badAnchorPoint = false;
            FailureReason top = state.GetFailureState().reason;
            safe = state.SetDropDudeStats(dude);
            return top;
        }

        // With no choices there is no failure: the worker is safe, and the rope has a break force
        // of 100000 and a max distance of 1.44.
        Assert.Equal(FailureReason.None, Top(s => { }));
        Assert.True(safe);
        Assert.Equal(100000, dude.ropeJoint.breakForce);
        Assert.Equal(1.44f, dude.ropeJoint.maxDistance, 3);
        // 6 ft line, 6 ft worker, 3 ft buffer: under 12 reaches the ground, under 15 is a close call.
        Assert.Equal(FailureReason.LanyardTooLong, Top(s => { s.fallHeight = 11.9f; s.selectedConnectorDevice = ConnectorDevice.WebLanyard6; }));
        Assert.False(safe);
        // The ground check only applies when a connector device is selected: 11.9 ft with no
        // device is None. From 12 up to but not including 15, the buffer case applies with or
        // without a device, and 15 with a device is None.
        Assert.Equal(FailureReason.None, Top(s => s.fallHeight = 11.9f));
        Assert.Equal(FailureReason.WithinSafetyBuffer, Top(s => { s.fallHeight = 12f; s.selectedConnectorDevice = ConnectorDevice.WebLanyard6; }));
        Assert.Equal(FailureReason.WithinSafetyBuffer, Top(s => s.fallHeight = 14.9f));
        Assert.Equal(FailureReason.None, Top(s => { s.fallHeight = 15f; s.selectedConnectorDevice = ConnectorDevice.WebLanyard6; }));

        // WeakAnchorPoint outranks DamagedHarness, and only the worker's badAnchorPoint flag is
        // set.
        Assert.Equal(FailureReason.WeakAnchorPoint, Top(s => { s.selectedAnchorPointType = AnchorPointType.WoodenGuardrail; s.harnessIsDamaged = true; }));
        Assert.True(dude.badAnchorPoint);
        Assert.False(dude.badHarness);
        // With a cross-arm strap on a beam and a 10 ft fall, ImproperAnchor is first, and
        // LanyardTooLong is not recorded at all, not just ranked lower.
        Assert.Equal(FailureReason.ImproperAnchor, Top(s => { s.fallHeight = 10; s.selectedConnectorDevice = ConnectorDevice.WebLanyard6; s.selectedAnchorPointType = AnchorPointType.CrossArmStrapOnBeam; }));
        Assert.DoesNotContain(state.failureStates, f => f.reason == FailureReason.LanyardTooLong);
        // DamagedLanyard outranks DamagedHarness. It drops the break force to 1, as
        // TwoLanyardsTogether does, while RopeLanyard leaves it at 100000.
        Assert.Equal(FailureReason.DamagedLanyard, Top(s => { s.connectorIsDamaged = true; s.harnessIsDamaged = true; }));
        Assert.Equal(1, dude.ropeJoint.breakForce);
        Assert.Equal(FailureReason.TwoLanyardsTogether, Top(s => { s.lineLength = 12; s.selectedConnectorDevice = ConnectorDevice.TwoWebLaynards12; }));
        Assert.Equal(1, dude.ropeJoint.breakForce);
        Assert.Equal(FailureReason.RopeLanyard, Top(s => s.selectedConnectorDevice = ConnectorDevice.RopeLanyard6));
        Assert.Equal(100000, dude.ropeJoint.breakForce);
        // Harness damage and an unbuckled thigh strap both set badHarness. A high chest strap
        // together with a loose one ranks as LooseChestStrap and sets badCheststrap.
        Assert.Equal(FailureReason.DamagedHarness, Top(s => s.harnessIsDamaged = true));
        Assert.True(dude.badHarness);
        Assert.Equal(FailureReason.UnbuckledThighStraps, Top(s => s.harnessFailurePoints.Add(HarnessFailurePoint.RightLegUnbuckled)));
        Assert.True(dude.badHarness);
        Assert.Equal(FailureReason.LooseChestStrap, Top(s => { s.harnessFailurePoints.Add(HarnessFailurePoint.ChestStrapHigh); s.harnessFailurePoints.Add(HarnessFailurePoint.ChestStrapLoose); }));
        Assert.True(dude.badCheststrap);
        // DamagedLifeline outranks a loose leg strap, and the worker is not safe.
        Assert.Equal(FailureReason.DamagedLifeline, Top(s => { s.lifelineIsDamaged = true; s.harnessFailurePoints.Add(HarnessFailurePoint.LeftLegLoose); }));
        Assert.False(safe);
    }

    [Fact]
    public void AnchorageDevice_ScoresAgainstTheAnchorType()
    {
        Play.Load("Main");
        var step = Play.Get<SelectAnchorDeviceController>("AnchorDeviceStep");
        // Each row is confirmed in turn on the same step. ConfirmSelection reads only the anchor
        // type from GameStateData and adds the row's points to the Basic total.
        var cases = new (AnchorageDevice device, AnchorPointType anchor, int points)[]
        {
            (AnchorageDevice.CrossArmStrap, AnchorPointType.Column, 100), (AnchorageDevice.CrossArmStrap, AnchorPointType.IBeamOpenEnd, 100),
            (AnchorageDevice.CrossArmStrap, AnchorPointType.IBeam, 0), (AnchorageDevice.BeamClamp, AnchorPointType.Beam, 100),
            (AnchorageDevice.BeamClamp, AnchorPointType.IBeamOpenEnd, 0), (AnchorageDevice.None, AnchorPointType.Column, 0),
            (AnchorageDevice.Lanyard, AnchorPointType.Beam, 0),
        };
        foreach (var (device, anchor, points) in cases)
        {
            int before = Play.Basic.totalScore;
            Play.State.selectedAnchorPointType = anchor;
            step.selectedDevice = device;
            step.ConfirmSelection();
            Assert.Equal(before + points, Play.Basic.totalScore);
        }
    }

    [Fact]
    public void ConnectionStep_FallHeightFollowsBridgeAndAnchor_AndDevicesScoreByBuildingHeight()
    {
        Play.Load("Main");
        var step = Play.Get<SelectConnectionDeviceController>("ConnectionStep");
        // Fall height depends on both the bridge and the anchor. Bridge 0, for example, gives 40
        // at an IBeam, 43 at a wooden guardrail and 44 at an elevated lifeline. Bridges 0 and 3
        // have building height 2 and the others 1, and every combination offers exactly two
        // buttons.
        var heights = new (int bridge, AnchorPointType anchor, float height, int buildingHeight)[]
        {
            (0, AnchorPointType.ElevatedHorizontalLifeline, 44, 2), (0, AnchorPointType.WoodenGuardrail, 43, 2), (0, AnchorPointType.IBeam, 40, 2),
            (1, AnchorPointType.ConcreteAnchor, 18, 1), (1, AnchorPointType.YellowMetalGuardrail, 21, 1),
            (2, AnchorPointType.RebarLoop, 18, 1), (2, AnchorPointType.RebarOpenEnded, 21, 1),
            (3, AnchorPointType.ConcreteAnchorLifeline, 31.5f, 2), (3, AnchorPointType.YellowMetalGuardrail, 33, 2), (3, AnchorPointType.Column, 30, 2),
            (4, AnchorPointType.ElevatedHorizontalLifeline, 18.5f, 1), (4, AnchorPointType.WoodenGuardrail, 20, 1), (4, AnchorPointType.Beam, 12.5f, 1),
            (5, AnchorPointType.AtGradeHorizontalLifeline, 13, 1), (5, AnchorPointType.ConcreteAnchor, 18, 1),
        };
        foreach (var (bridge, anchor, height, buildingHeight) in heights)
        {
            Play.State.bridgeType = bridge;
            Play.State.selectedAnchorPointType = anchor;
            step.SetupScene();
            Assert.Equal(height, Play.State.fallHeight);
            Assert.Equal(buildingHeight, Play.State.buildingHeight);
            Assert.Equal(2, step.buttonDisplayGrid.transform.childCount);
        }

        // lineLength is set to 1 before each row, so the expected value is 1 plus the device's
        // length: 10.5 for the shock absorber lanyard, and 13 for None. Only the self-retracting
        // lanyard at building height 1 and the shock absorber lanyard at height 2 score 100.
        var devices = new (ConnectorDevice device, int buildingHeight, float length, int points)[]
        {
            (ConnectorDevice.SelfRetractingLanyard5, 1, 5, 100), (ConnectorDevice.WebLanyard6ShkAbsrb3_5, 2, 9.5f, 100),
            (ConnectorDevice.WebLanyard6ShkAbsrb3_5, 1, 9.5f, 0), (ConnectorDevice.RopeLanyard6, 2, 6, 0),
            (ConnectorDevice.WebLanyard6, 2, 6, 0), (ConnectorDevice.None, 1, 12, 0),
        };
        foreach (var (device, buildingHeight, length, points) in devices)
        {
            int before = Play.Basic.totalScore;
            Play.State.lineLength = 1;
            Play.State.buildingHeight = buildingHeight;
            step.selectedDevice = device;
            step.Analyze();
            Assert.Equal(1 + length, Play.State.lineLength);
            Assert.Equal(device, Play.State.selectedConnectorDevice);
            Assert.Equal(before + points, Play.Basic.totalScore);
        }
    }

    [Fact]
    public void EndGame_SetsSuccessAndStarsAtEachThreshold()
    {
        Play.Load("Main");
        var stars = Play.Get<UITexture>("Stars");
        // Thresholds: 600 and above give three stars, 400 to 599 give two, 200 to 399 give one and
        // below 200 give none. Success starts at 400, and EndGame copies the total into the static
        // GameStateData.totalScore.
        var cases = new (int score, bool success, string texture)[]
        {
            (600, true, "threeStars"), (599, true, "twoStars"), (400, true, "twoStars"),
            (399, false, "oneStar"), (200, false, "oneStar"), (199, false, "zeroStars"),
        };
        foreach (var (score, success, texture) in cases)
        {
            Play.Basic.totalScore = score;
            Play.Basic.EndGame();
            Assert.Equal(success, GameStateData.success);
            Assert.Equal(texture, stars.mainTexture.name);
            Assert.Equal(score, GameStateData.totalScore);
        }
    }

    [Fact]
    public void Playlist_PlaysInOrder_Wraps_GoesByKey_AndHoldsWhilePausedOrStopped()
    {
        Play.Reset();
        // Play.Reset loads no scene, so this coordinator is the only music. With one-second clips,
        // a plays from 0 to 1 s, b from 1 to 2 s, c from 2 to 3 s, and a again from 3 s as calm
        // wraps.
        var music = new GameObject("Music").AddComponent<MusicCoordinator>();
        AudioClip a = Scenes.Clip("A", 1), b = Scenes.Clip("B", 1), c = Scenes.Clip("C", 1), d = Scenes.Clip("D", 1);
        Scenes.Playlists(music, ("calm", true, new[] { a, b, c }), ("storm", false, new[] { d }));
        Scenes.Set(music, "startupType", MusicCoordinator.MC_StartType.SPECIFIC);
        Scenes.Set(music, "specificStartupKey", "calm");
        var source = music.GetComponent<AudioSource>();
        Play.Do("wait 0.5");
        Assert.Same(a, source.clip);
        Assert.True(MusicCoordinator.IsPlayingSpecificPlaylist);
        Play.Do("wait 1");
        Assert.Same(b, source.clip);
        Play.Do("wait 1", "wait 1");
        Assert.Same(a, source.clip);

        // Pause holds the current clip through 2 s. After Play, b has started within 0.5 s, and
        // Stop then holds b with the source silent.
        MusicCoordinator.Pause();
        Play.Do("wait 2");
        Assert.Same(a, source.clip);
        MusicCoordinator.Play();
        Play.Do("wait 0.5");
        Assert.Same(b, source.clip);
        MusicCoordinator.Stop();
        Play.Do("wait 2");
        Assert.Same(b, source.clip);
        Assert.False(source.isPlaying);

        // Switching to storm after a fade-out changes the clip at once, and the volume is back to
        // 1 within 0.5 s. An unknown key leaves the current clip playing.
        MusicCoordinator.FadeOut(1f, 0f);
        MusicCoordinator.SetupSpecificPlaylist("storm", true);
        Assert.Same(d, source.clip);
        Play.Do("wait 0.5");
        Assert.Equal(1f, source.volume);
        MusicCoordinator.SetupSpecificPlaylist("nothing", true);
        Assert.Same(d, source.clip);
        // Choosing a random playlist clears the specific-playlist flag.
        MusicCoordinator.SetupRandomPlaylist(false);
        Assert.False(MusicCoordinator.IsPlayingSpecificPlaylist);
    }

    [Fact]
    public void Playlist_StartsOverOnceEveryPlaylistHasPlayed()
    {
        // With one two-clip playlist, b plays by 1.5 s and a returns by 2.5 s, because every
        // playlist has then played.
        Play.Reset();
        var music = new GameObject("Music").AddComponent<MusicCoordinator>();
        AudioClip a = Scenes.Clip("A", 1), b = Scenes.Clip("B", 1);
        Scenes.Playlists(music, ("once", false, new[] { a, b }));
        var source = music.GetComponent<AudioSource>();
        Play.Do("wait 1.5");
        Assert.Same(b, source.clip);
        Play.Do("wait 1");
        Assert.Same(a, source.clip);
    }

    [Fact]
    public void Localizer_FallsBackToEnglish_LoadsEmbeddedPacks_AndFiltersBySpec()
    {
        // German uses metric units and its own enum names. Greeting exists only after the device
        // spec is set to phone, and ${Tap} picks its text from Application.platform.
        Localizer.SelectLanguage("de");
        Assert.True(Localizer.UseMetric);
        Assert.Equal("Seil-Verbindungsmittel", ConnectorDevice.RopeLanyard6.ToLocalizedString());
        Assert.False(Localizer.HasString("Greeting"));
        Localizer.Specialize("device", "phone");
        Assert.Equal("Hallo Telefon", Localizer.Translate("${Greeting}"));
        Application.platform = RuntimePlatform.Android;
        Assert.Equal("Tippen", Localizer.Translate("${Tap}"));
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Equal("Klicken", Localizer.Translate("${Tap}"));

        // French falls back to the English enum name and does not use metric units.
        Localizer.SelectLanguage("fr");
        Assert.False(Localizer.UseMetric);
        Assert.Equal("Rope Lanyard", ConnectorDevice.RopeLanyard6.ToLocalizedString());
        Localizer.Specialize("device", "");

        // A first call that reads or registers strings builds the localizer too.
        var instance = typeof(Localizer).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        // Clearing the private static instance field makes the next read of Strings, or the next
        // RegisterString, build a fresh localizer.
        instance.SetValue(null, null);
        Assert.Equal("Rope Lanyard", Localizer.Strings["Enum/ConnectorDevice/RopeLanyard6"]);
        instance.SetValue(null, null);
        Localizer.RegisterString("en", "Greeting", "Hello");
        Assert.Equal("Hello", Localizer.Translate("${Greeting}"));
    }
}
