/*
 * Tests the worker scene through a scripted play helper, checking the drop, rope and injury logic.
 * The first test takes one worker through a full session, and each step relies on the state the
 * step before it left. It checks the hint, the drag with a bad harness, the physics hand-off, the
 * rope line, the hit triggers, the rope settings and the reset. The other two tests drive
 * InjuryController's static state and so clear it before each use.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorkerTests
{
    [Fact]
    public void Worker_ShowsTheHint_FallsWhenDragged_BreaksTheBadGear_AndResets()
    {
        Play.Load("Main");
        var dude = Play.Get<DropDude>("Worker");
        // The hint starts hidden and shows only after five seconds of waiting.
        Assert.False(dude.hintArrow.activeSelf);
        Play.Do("wait 5");
        Assert.True(dude.hintArrow.activeSelf);

        // Set before the drag so that the drop shows the damaged harness objects, which hide again
        // after 0.6 seconds.
        dude.badHarness = true;
        Play.Do("drag Worker");
        Assert.False(dude.hintArrow.activeSelf);
        Assert.True(dude.guyDropped);
        Assert.False(dude.GetComponent<Animator>().enabled);
        Assert.Equal(2, dude.rigidbodies.Count);
        Assert.All(dude.rigidbodies, body => Assert.False(body.isKinematic));
        Assert.True(dude.pushingPointRigidbody.velocity.magnitude > 0.5f);
        Assert.True(dude.damagedHarnessObjects[0].activeSelf);
        Play.Do("wait 0.6");
        Assert.False(dude.damagedHarnessObjects[0].activeSelf);

        // Right after the drop the bodies are still moving; zeroing every velocity makes
        // CheckStopped return true.
        Assert.False(dude.CheckStopped());
        foreach (Rigidbody body in dude.rigidbodies) body.velocity = Vector3.zero;
        Assert.True(dude.CheckStopped());

        var line = dude.GetComponentInChildren<LineRenderer>();
        // Line point 1 follows the rope joint and point 2 the fixed connect point.
        Assert.Equal(dude.ropeJoint.transform.position, line.GetPosition(1));
        Assert.Equal(GameObject.Find("RopeConnectPoint").transform.position, line.GetPosition(2));
        var snag = new GameObject("Cube (1)").AddComponent<BoxCollider>();
        // Sends a fake rope contact with a box named "Cube (1)" at (1, 5, 0); after a short wait,
        // line point 1 moves to that contact point.
        line.GetComponentInChildren<RopeCollider>().gameObject.SendMessage("OnCollisionEnter", new Collision(snag, new Vector3(1, 5, 0)));
        Play.Do("wait 0.1");
        Assert.Equal(new Vector3(1, 5, 0), line.GetPosition(1));

        // Clears the static hit flags so that only the hits below count: the feet landing on the
        // ground set feetHit, while the body touching the cube leaves bodyHit false.
        InjuryController.Reset();
        GameObject.Find("Feet").SendMessage("OnCollisionEnter", new Collision(Play.Get<BoxCollider>("Ground"), Vector3.zero));
        Assert.True(InjuryController.feetHit);
        Assert.False(InjuryController.bodyHit);
        GameObject.Find("Body").SendMessage("OnCollisionEnter", new Collision(snag, Vector3.zero));
        Assert.False(InjuryController.bodyHit);

        // The first argument becomes the joint's break force and the second its max distance.
        dude.SetRopeStuff(50, 2);
        Assert.Equal(50, dude.ropeJoint.breakForce);
        Assert.Equal(2, dude.ropeJoint.maxDistance);

        // Moves the worker away so the test shows that Reset restores startingPos.
        dude.transform.localPosition = new Vector3(5, 5, 5);
        dude.Reset();
        Assert.False(dude.guyDropped);
        Assert.Equal(dude.startingPos, dude.transform.localPosition);
        Assert.All(dude.rigidbodies, body => Assert.True(body.isKinematic));
    }

    [Fact]
    public void Injury_TextsComeFromTheCsv_AndGetInjuryReadsTheFall()
    {
        Play.Reset();
        // Emptied first, so the Contains checks prove that creating GameStateData fills the lists
        // again from the CSV.
        InjuryController.impactMinorInjuryStrings.Clear();
        InjuryController.chestStrapInjuryStrings.Clear();
        var state = new GameObject("State").AddComponent<GameStateData>();
        Assert.Same(state, GameStateData.instance);
        Assert.Contains("The worker landed on his feet and walked away with a sprained ankle.", InjuryController.impactMinorInjuryStrings);
        Assert.Contains("The loose chest strap slid up and choked the worker while he hung.", InjuryController.chestStrapInjuryStrings);
        InjuryController.Reset();
        InjuryController.SetFallDistance(1);
        InjuryController.SetFeetHit();
        var injury = InjuryController.GetInjury(false);
        Assert.Equal("Minor Injury", injury.first);
        Assert.Contains(injury.second, InjuryController.impactMinorInjuryStrings);
    }

    [Fact]
    public void GetInjury_FollowsTheTableOfDistanceHitsAndChestStrap()
    {
        Play.Load("Main");
        // Each row maps distance, feet hit, body hit and chest strap to a severity and the list
        // its text must come from. A null list means the text is "no injury", as in the row for
        // distance 1 with only a body hit, which is Safe.
        var cases = new (int distance, bool feet, bool body, bool chest, string severity, List<string> texts)[]
        {
            (0, false, false, false, "Minor Injury", InjuryController.suspendedMinorInjuryStrings),
            (1, false, false, true, "Minor Injury", InjuryController.chestStrapInjuryStrings),
            (1, true, true, false, "Major Injury", InjuryController.impactMajorInjuryStrings),
            (1, false, true, false, "Safe", null),
            (5, false, false, false, "Major Injury", InjuryController.suspendedMajorInjuryStrings),
            (5, false, false, true, "Major Injury", InjuryController.chestStrapInjuryStrings),
            (-1, true, false, false, "Medium Injury", InjuryController.impactMediumInjuryStrings),
            (5, true, true, true, "Fatal Injury", InjuryController.fatalInjuryStrings),
        };
        foreach (var (distance, feet, body, chest, severity, texts) in cases)
        {
            // Reset on each row so hit flags from the row before don't carry over.
            InjuryController.Reset();
            InjuryController.SetFallDistance(distance);
            if (feet) InjuryController.SetFeetHit();
            if (body) InjuryController.SetBodyHit();
            var injury = InjuryController.GetInjury(chest);
            Assert.Equal(severity, injury.first);
            if (texts == null) Assert.Equal("no injury", injury.second);
            else Assert.Contains(injury.second, texts);
        }
    }
}
