/*
 * Drives the Menu scene, and the Main scene for mute, through Play. The tests check how the stored
 * Muted value, DataSaver.muted and AudioListener.volume track each other, and they check the
 * splash, the intro skip and the timed load of Main. Main counts as loaded once an object named
 * FallProtectionController can be found.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Menu_TakesStoredMute_MuteButtonsSwitchIt_PlayLoadsTheGame()
    {
        Play.Reset();
        PlayerPrefs.SetInt("Muted", 0);
        StopSplash.showedSplash = false;
        Play.Start("Menu");
        // A stored 0 reads as muted, so the volume starts at 0 and only Unmute is clickable.
        Assert.True(DataSaver.muted);
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Play.Clickable("Mute"));
        Assert.True(Play.Clickable("Unmute"));

        Play.Do("click Unmute");
        Assert.Equal(1f, AudioListener.volume);
        Assert.False(DataSaver.muted);
        // Unmuting stores 1, the unmuted value.
        Assert.Equal(1, PlayerPrefs.GetInt("Muted"));
        Assert.True(Play.Clickable("Mute"));

        Play.Do("wait 1");
        Assert.True(Play.Get<StopSplash>("Splash").splashTween.enabled);
        Assert.True(StopSplash.showedSplash);

        Play.Do("click Play", "wait 0.5");
        // Main hasn't loaded after 0.5 s but has by 1.1 s, which brackets the load delay.
        Assert.Null(GameObject.Find("FallProtectionController"));
        Play.Do("wait 0.6");
        Assert.NotNull(GameObject.Find("FallProtectionController"));
    }

    [Fact]
    public void Menu_SkipsIntroOnceSeen_AndLoadLevelOnClickRunsItsEventsBeforeLoading()
    {
        Play.Reset();
        PlayerPrefs.SetInt("SeenIntro", 1);
        Play.Start("Menu");
        Play.Do("click Play");
        Assert.True(Play.Get<MainMenu>("MainMenu").skipIntroChickenBoxAnim.enabled);
        Play.Do("wait 1.5");
        Assert.Null(GameObject.Find("FallProtectionController"));

        var link = new GameObject("Continue").AddComponent<LoadLevelOnClick>();
        link.levelName = "Main";
        link.loadDelay = 0.5f;
        bool ran = false;
        link.preLoadEvents.Add(new EventDelegate(() => ran = true));
        Play.Do("click Continue");
        // The pre-load event runs on the click itself, while the level loads only after loadDelay.
        Assert.True(ran);
        Assert.Null(GameObject.Find("FallProtectionController"));
        Play.Do("wait 0.5");
        Assert.NotNull(GameObject.Find("FallProtectionController"));
    }

    [Fact]
    public void MuteSense_StoredZeroMeansMuted_InMenuGameAndMuteButton()
    {
        foreach (int stored in new[] { 0, 1 })
        {
            foreach (string scene in new[] { "Menu", "Main" })
            {
                Play.Reset();
                PlayerPrefs.SetInt("Muted", stored);
                // DataSaver.muted is set opposite to what the stored value means, so the check
                // proves that the scene reads PlayerPrefs rather than keeping the static value.
                DataSaver.muted = stored != 0;
                Play.Start(scene);
                Assert.Equal(stored == 0, DataSaver.muted);
                Assert.Equal(stored, AudioListener.volume);
            }
        }
        // The loop ends in Main with 1 stored, which means unmuted, so Mute stores 0 and silences
        // the listener.
        Play.Do("click Mute");
        Assert.Equal(0, PlayerPrefs.GetInt("Muted"));
        Assert.True(DataSaver.muted);
        Assert.Equal(0f, AudioListener.volume);
    }
}
