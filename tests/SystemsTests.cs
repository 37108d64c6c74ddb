/*
 * Checks the services next to the rounds: the music coordinator started by the Menu scene, the
 * localizer's enum names and token replacement, the share text, and the SCORM 1.2 tracker that the
 * Main scene hands to TrackerControl. Each test calls static entry points and reads the results
 * back from scene objects.
 */
using Crucible.Tracking;
using UnityEngine;
using Xunit;

public class SystemsTests
{
    [Fact]
    public void Music_PlaysThePlaylist_Fades_Mutes_Pauses_Stops_AndOutlivesSceneLoads()
    {
        Play.Load("Menu");
        var source = Play.Get<AudioSource>("MusicCoordinator");
        Assert.True(MusicCoordinator.IsPlaying);
        Assert.Equal("Theme", source.clip.name);
        Assert.True(source.isPlaying);
        // Each fade takes its full duration: one second down to 0, then one second back up to 1.
        MusicCoordinator.FadeOut(1f, 0f);
        Play.Do("wait 1");
        Assert.Equal(0f, source.volume);
        MusicCoordinator.FadeIn(0f, 1f);
        Play.Do("wait 1");
        Assert.Equal(1f, source.volume);
        MusicCoordinator.Mute();
        Assert.True(MusicCoordinator.IsMuted());
        MusicCoordinator.Unmute();
        Assert.False(source.mute);
        MusicCoordinator.Pause();
        Assert.False(source.isPlaying);
        MusicCoordinator.Play();
        Assert.True(source.isPlaying);
        MusicCoordinator.Stop();
        Assert.False(MusicCoordinator.IsPlaying);
        // The same AudioSource is still found after Main loads, so the coordinator outlives scene
        // loads.
        Play.Start("Main");
        Assert.Same(source, Play.Get<AudioSource>("MusicCoordinator"));
    }

    [Fact]
    public void Localizer_NamesEnumValues_AndTranslatesTokens()
    {
        Localizer.SelectLanguage("en");
        Assert.Equal("Rope Lanyard", ConnectorDevice.RopeLanyard6.ToLocalizedString());
        // A known enum token is replaced with its name, and an unknown token is left as written.
        Assert.Equal("Pick Two Lanyards, not ${Nope}", Localizer.Translate("Pick ${Enum/ConnectorDevice/TwoWebLaynards12}, not ${Nope}"));
        Assert.False(Localizer.UseMetric);
    }

    [Fact]
    public void Share_WritesTheScoreOnSuccess_OrTheFailText()
    {
        Play.Load("Main");
        GameStateData.success = true;
        GameStateData.totalScore = 640;
        Assert.Contains("I scored 640 points", Play.Output("click Share"));
        GameStateData.success = false;
        Assert.Contains("Share fail", Play.Output("click Share"));
    }

    [Fact]
    public void Tracker_IsHandedOn_KeepsTheHighestScore_AndCloses()
    {
        Play.Load("Main");
        var tracker = Play.Get<SCORM12Tracker>("Tracker");
        Assert.Same(tracker, TrackerControl.tracker);
        TrackerControl.RegisterScore(80);
        // A lower later score does not replace the higher committed one, and registering a score
        // marks the lesson completed.
        TrackerControl.RegisterScore(60);
        Assert.Equal(80, tracker.CommittedScore);
        Assert.Equal("completed", tracker.LessonStatus);
        TrackerControl.EndTracker();
        Assert.True(tracker.Closed);
    }
}
