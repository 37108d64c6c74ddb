/*
 * Checks the UI pieces of the Main scene and small helper components: the round timer and its bar,
 * the end screen and feedback label, transitions, hints, tween helpers and assorted UI behaviours.
 * Helpers that the scene lacks are built on new GameObjects in the test itself. Timings are
 * checked by waiting just before and just after the expected moment.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiTests
{
    [Fact]
    public void Timer_RunsDown_PauseStopsTime_ResumeRestoresIt_AndTheBarFollows()
    {
        Play.Load("Main");
        var basic = Play.Basic;
        var bar = Play.Get<UISlider>("TimeBar");
        // Two seconds after Basic is clicked, the time bar reads between 0.2 and 0.5.
        Play.Do("click BasicButton", "wait 2");
        Assert.InRange(bar.value, 0.2f, 0.5f);
        // After 12 s more, analyzing the harness ends step 0. Remaining time then falls in step
        // with the clock, 3 s within 0.1, and the bar matches GetRemainingTimeRatio to four
        // places.
        Play.Do("wait 12", "click HarnessAnalyze", "wait 2");
        Assert.Equal(1, Play.Game.currentStep);
        float before = basic.remainingGameTime;
        Play.Do("wait 3");
        Assert.InRange(before - basic.remainingGameTime, 2.9f, 3.1f);
        Assert.Equal(basic.GetRemainingTimeRatio(), bar.value, 4);

        // Pause sets timeScale to 0, so the timer holds. Resume restores a timeScale of 1 and
        // restarts the timer, and PauseTimeDontChangeScale stops the timer while leaving timeScale
        // at 1.
        Play.Do("click Pause");
        Assert.Equal(0f, Time.timeScale);
        float left = basic.remainingGameTime;
        Play.Do("wait 1");
        Assert.Equal(left, basic.remainingGameTime);
        Play.Do("click Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(basic.runTime);
        basic.PauseTimeDontChangeScale();
        Assert.False(basic.runTime);
        Assert.Equal(1f, Time.timeScale);

        basic.StartTime();
        // With 0.05 s left, time runs out within 0.1 s: timeUp is set and the timer stops.
        basic.remainingGameTime = 0.05f;
        Play.Do("wait 0.1");
        Assert.True(basic.timeUp);
        Assert.False(basic.runTime);

        bool ended = false;
        basic.countdownEndEvents = new List<EventDelegate> { new EventDelegate(() => ended = true) };
        // StartCountdown fires countdownEndEvents inside the call, with no waiting.
        basic.StartCountdown();
        Assert.True(ended);
    }

    [Fact]
    public void EndScreen_ShowsTextsStarsAndCertificate_AndFeedbackColoursItsMessage()
    {
        Play.Load("Main");
        var end = Play.Basic.endScreen;
        end.SetMainText("Done");
        end.SetScoreString("300");
        end.SetSafetyFactor("75");
        end.SetFeedbackText("Well played");
        end.SetFallsCount(2);
        Assert.Equal(new[] { "Done", "300", "75", "Well played", "2" },
            new[] { Play.Text("EndTitle"), Play.Text("EndScore"), Play.Text("SafetyRating"), Play.Text("EndFeedback"), Play.Text("Falls") });
        // A star count of 7 still shows the two-star texture.
        end.SetStars(2);
        Assert.Equal("twoStars", Play.Get<UITexture>("Stars").mainTexture.name);
        end.SetStars(7);
        Assert.Equal("twoStars", Play.Get<UITexture>("Stars").mainTexture.name);

        // ToggleCertificateButton turns the colliders of the button and its label on or off
        // together.
        end.ToggleCertificateButton(true);
        Assert.True(Play.Clickable("Certificate"));
        Assert.True(Play.Clickable("CertificateLabel"));
        end.ToggleCertificateButton(false);
        Assert.False(Play.Clickable("Certificate"));
        Assert.False(Play.Clickable("CertificateLabel"));

        // Show plays the onStart tweens and makes Replay clickable; Hide plays the
        // startButtonPressed tweens.
        end.Show();
        Assert.True(Play.Clickable("Replay"));
        Assert.True(end.onStart.tweens[0].enabled);
        end.Hide();
        Assert.True(end.startButtonPressed.tweens[0].enabled);

        var feedback = Play.Game.feedback;
        // Show with a Goodness uses the matching colour, and the bool overload with false uses
        // badColor. Hide fades the label to 0 within 0.4 s.
        feedback.Show("Careful", Feedback.Goodness.Ok);
        Assert.Equal(feedback.okColor, feedback.label.color);
        Assert.Equal("Careful", Play.Text("Feedback"));
        feedback.Show("Nope", false);
        Assert.Equal(feedback.badColor, feedback.label.color);
        feedback.Hide();
        Play.Do("wait 0.4");
        Assert.Equal(0f, feedback.label.alpha);
    }

    [Fact]
    public void Transitions_PanelSweepsAcross_FaderFades_AndBackgroundCrossfades()
    {
        Play.Load("Main");
        // Waits out the opening fade so it does not overlap the panel.
        Play.Do("wait 1");
        var panel = Play.Game.transitionPanelController;
        var picture = new Texture2D(2, 2);
        // ShowPanel takes the picture, then the back, front and front-front colours in that order.
        // The panel starts at showPosStart, and after 1.2 s the main and back tweens both rest at
        // hidePosEnd.
        panel.ShowPanel(picture, Color.black, Color.white, new Color(1, 0, 0));
        Assert.Same(picture, Play.Get<UITexture>("TransitionPicture").mainTexture);
        Assert.Equal(new[] { Color.black, Color.white, new Color(1, 0, 0) }, new[] { panel.backSprite.color, panel.frontSprite.color, panel.frontFrontSprite.color });
        Assert.Equal(panel.showPosStart, panel.mainTween.transform.localPosition);
        Play.Do("wait 1.2");
        Assert.Equal(panel.hidePosEnd, panel.mainTween.transform.localPosition);
        Assert.Equal(panel.hidePosEnd, panel.backTween.transform.localPosition);

        var fader = Play.Game.fader;
        fader.FadeToBlack(0.5f);
        Play.Do("wait 0.5");
        Assert.Equal(1f, fader.sprite.alpha);
        fader.FadeIn(0.5f);
        Play.Do("wait 0.5");
        Assert.Equal(0f, fader.sprite.alpha);

        var background = Play.Game.bgSwapTexture;
        var main = background.GetComponent<UITexture>();
        var next = new Texture2D(2, 2);
        // The two textures take turns. The first swap loads the secondary texture and fades it in
        // over the main one; the second swap loads the main texture and fades it back in over the
        // secondary.
        background.SwapTexures(next);
        Play.Do("wait 0.5");
        Assert.Same(next, background.secondaryTexture.mainTexture);
        Assert.Equal(1f, background.secondaryTexture.alpha);
        Assert.Equal(0f, main.alpha);
        var third = new Texture2D(2, 2);
        background.SwapTexures(third);
        Play.Do("wait 0.5");
        Assert.Same(third, main.mainTexture);
        Assert.Equal(1f, main.alpha);
        Assert.Equal(0f, background.secondaryTexture.alpha);
    }

    [Fact]
    public void Hints_ShowAfterTheirDelay_ComeBackSlowerAfterHiding_AndReshowWhenReset()
    {
        Play.Load("Main");
        var hints = new GameObject("Hints").AddComponent<HintManager>();
        var tween = new GameObject("PushHint").AddComponent<TweenAlpha>();
        tween.enabled = false;
        var hint = new HintObject { hintName = "push", showDelay = 3f, hintTween = tween };
        hints.hintObjects.Add(hint);

        // With a 3 s showDelay, the hint is not shown at 2.7 s and is shown at 3 s, and its tween
        // is enabled.
        hints.ShowHint("push");
        Play.Do("wait 2.7");
        Assert.False(hints.CheckHintShown("push"));
        Play.Do("wait 0.3");
        Assert.True(hints.CheckHintShown("push"));
        Assert.True(hints.CheckHintActive("push"));
        Assert.True(tween.enabled);

        // Each hide lengthens the delay, from 3 to 6 and then to 10.
        hints.HideHint("push");
        Assert.False(hints.CheckHintActive("push"));
        Assert.Equal(6f, hint.showDelay);
        hints.HideHint("push");
        Assert.Equal(10f, hint.showDelay);

        // ResetHint clears the shown flag. RestartResetHints shows the reset hints again and
        // clears wasReset, and an unknown name reads as not shown.
        hints.ResetHint("push");
        Assert.False(hints.CheckHintShown("push"));
        hints.RestartResetHints();
        Assert.True(hints.CheckHintShown("push"));
        Assert.False(hint.wasReset);
        Assert.False(hints.CheckHintShown("unknown"));
    }

    [Fact]
    public void TweenHelpers_PlayInSequence_FillSprites_FollowTransforms_AndPlayGroups()
    {
        Play.Load("Main");
        // The object starts inactive so that TweenSequence begins on activation: the first tween
        // runs at once, and the second starts after the first's 0.5 s.
        var sequenced = new GameObject("Sequence");
        sequenced.SetActive(false);
        sequenced.AddComponent<UISprite>();
        var fade = sequenced.AddComponent<TweenAlpha>();
        var move = sequenced.AddComponent<TweenPosition>();
        fade.enabled = move.enabled = false;
        fade.duration = move.duration = 0.5f;
        move.to = new Vector3(10, 0, 0);
        sequenced.AddComponent<TweenSequence>().tweens = new UITweener[] { fade, move };
        sequenced.SetActive(true);
        Assert.True(fade.enabled);
        Assert.False(move.enabled);
        Play.Do("wait 0.5");
        Assert.True(move.enabled);
        Play.Do("wait 0.5");
        Assert.Equal(new Vector3(10, 0, 0), sequenced.transform.localPosition);

        // The fill is about halfway at 0.4 s. Called again with 0 as its first number, it jumps
        // straight to 0.25 and the tween is left disabled.
        var fill = TweenSpriteFill.Begin(new GameObject("Fill"), 1f, 0f, 1f);
        Play.Do("wait 0.4");
        Assert.InRange(fill.GetComponent<UISprite>().fillAmount, 0.4f, 0.6f);
        TweenSpriteFill.Begin(fill.gameObject, 0f, 0f, 0.25f);
        Assert.Equal(0.25f, fill.GetComponent<UISprite>().fillAmount);
        Assert.False(fill.enabled);

        var target = new GameObject("Target").transform;
        target.position = new Vector3(4, 2, 0);
        target.localScale = new Vector3(2, 2, 2);
        var mover = new GameObject("Mover");
        // TweenToTransform matches the target's position and scale within one second and, with
        // parentWhenFinished, parents the mover under it. TweenToTransformPosition matches only
        // the position, and no object named "from" is left in the scene.
        TweenToTransform.Begin(mover, 1f, target).parentWhenFinished = true;
        var follower = new GameObject("Follower");
        TweenToTransformPosition.Begin(follower, 1f, target);
        Play.Do("wait 1");
        Play.Near(target.position, mover.transform.position);
        Play.Near(target.lossyScale, mover.transform.lossyScale);
        Assert.Same(target, mover.transform.parent);
        Play.Near(target.position, follower.transform.position);
        Assert.Null(GameObject.Find("from"));

        var grouped = new GameObject("Grouped").AddComponent<TweenPosition>();
        grouped.enabled = false;
        var group = new GameObject("Group").AddComponent<TweenGroupMono>();
        group.group = new TweenGroup { tweens = new UITweener[] { grouped } };
        // Play on the group enables each tween in it.
        group.Play();
        Assert.True(grouped.enabled);
    }

    [Fact]
    public void UiHelpers_GroupAnimation_DelayedButton_KillMe_RotateWithCamera_AndStreamingEvents()
    {
        Play.Load("Main");
        var panel = new GameObject("Panel").AddComponent<UIGroupAnimation>();
        int shown = 0, hidden = 0;
        panel.initialShowEvents = new List<EventDelegate>();
        panel.delayedShowEvents = new List<EventDelegate> { new EventDelegate(() => shown++) };
        panel.initialHideEvents = new List<EventDelegate>();
        panel.delayedHideEvents = new List<EventDelegate> { new EventDelegate(() => hidden++) };
        panel.showEventsDelay = panel.hideEventsDelay = 0.5f;
        // The second Toggle, made right after the first, fires no delayed event: after 0.5 s only
        // one show has run. The third Toggle then hides.
        panel.Toggle();
        panel.Toggle();
        Play.Do("wait 0.5");
        Assert.Equal(1, shown);
        panel.Toggle();
        Play.Do("wait 0.5");
        Assert.Equal((1, 1), (shown, hidden));

        new GameObject("Delayed").AddComponent<ButtonEnabledDelay>();
        // After a click the button's collider is off, and it is back on within 0.5 s.
        Play.Do("wait 0.1", "click Delayed");
        Assert.False(Play.Clickable("Delayed"));
        Play.Do("wait 0.5");
        Assert.True(Play.Clickable("Delayed"));

        var doomed = new GameObject("Doomed").AddComponent<KillMe>();
        // Kill destroys the object at once, so the reference compares equal to null and Find
        // returns null.
        doomed.Kill();
        Assert.True(doomed == null);
        Assert.Null(GameObject.Find("Doomed"));

        var label = new GameObject("Label3D").AddComponent<RotateWithCamera>();
        // Within one frame's wait the label copies the 3D camera's rotation.
        Play.Do("wait 0.1");
        Assert.Equal(Play.Get<Camera>("3D Camera").transform.rotation, label.transform.rotation);

        var streaming = new GameObject("Streaming");
        // The object stays inactive while its levels and events are set. Because Main, the loaded
        // scene, is in the list, the event runs within 0.1 s of activation.
        streaming.SetActive(false);
        var loaded = streaming.AddComponent<OnStreamingLevelLoaded>();
        bool ran = false;
        Scenes.Set(loaded, "levels", new List<string> { "Menu", "Main" });
        Scenes.Set(loaded, "events", new List<EventDelegate> { new EventDelegate(() => ran = true) });
        streaming.SetActive(true);
        Play.Do("wait 0.1");
        Assert.True(ran);
    }
}
