/*
 * Runs the Main scene through Play, which loads scenes, clicks, waits, touches and reads labels,
 * and checks a HarnessInspectController for each of three stations: harness, connection and
 * lifeline. Each test loads the scene, finds the controller by object name, and generates or waits
 * for issues. It then drives tagging, sliding, swapping and Analyze. Results are read back from
 * the Play.State damage flags, the Score label and Play.Game's current step, with waits between
 * steps so the timed moves can finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class InspectionTests
{
    [Fact]
    public void HarnessStep_SlidesAHarnessIn_TagsAnIssue_SlidesIt_SwapsIt_AndAnalyzeRecordsDamage()
    {
        Play.Load("Main");
        // Three seconds after BasicButton is clicked, the cloned harness has slid to
        // harnessMiddlePos, ready for the position check.
        Play.Do("click BasicButton", "wait 3");
        var inspection = Play.Get<HarnessInspectController>("HarnessInspection");
        Assert.Equal("Harness(Clone)", inspection.currentDevice.name);
        Assert.Equal(inspection.harnessMiddlePos, inspection.currentDevice.transform.localPosition);

        // Filtering on activeSelf picks an issue that is on show, so the click can reach it.
        GameObject issue = inspection.activeIssues.First(i => i.activeSelf);
        Play.Do("click " + issue.name);
        Assert.Equal(issue.GetComponent<HarnessIssue>().name, Play.Text("HarnessIssueLabel"));
        Assert.True(issue.transform.Find("highlight").gameObject.activeSelf);
        Assert.Contains(issue, inspection.selectedIssues);
        Assert.False(Play.Clickable("HarnessAnalyze"));

        Play.Do("wait 1.5");
        // After the 1.5 s wait, a 20-unit touch must move the draggable object along z; comparing
        // with the z read beforehand shows that the slide happened.
        float z = inspection.draggableObject.localPosition.z;
        Play.Do("touch 20");
        Assert.NotEqual(z, inspection.draggableObject.localPosition.z);

        // A swap brings in a new device: after 3.5 s the tag list is cleared and the old issue's
        // selected flag is reset, while new issues are active.
        Play.Do("click HarnessSwap", "wait 3.5");
        Assert.Empty(inspection.selectedIssues);
        Assert.False(issue.GetComponent<HarnessIssue>().selected);
        Assert.NotEmpty(inspection.activeIssues);
        // Analyze with untagged active issues marks the harness damaged, leaves the score at 0 and
        // moves the game on to step 1.
        Play.Do("click HarnessAnalyze");
        Assert.True(Play.State.harnessIsDamaged);
        Assert.Equal("0", Play.Text("Score"));
        Assert.Equal(1, Play.Game.currentStep);
    }

    [Fact]
    public void ConnectionInspection_LoadsTheChosenLanyard_AndRecordsConnectorDamage()
    {
        Play.Load("Main");
        // The lanyard choice is set before GenerateIssues loads the device; a RopeLanyard6 choice
        // gives a RopeLanyard clone.
        Play.State.selectedConnectorDevice = ConnectorDevice.RopeLanyard6;
        var inspection = Play.Get<HarnessInspectController>("ConnectionInspection");
        inspection.GenerateIssues();
        Play.Do("wait 1.5");
        Assert.Equal("RopeLanyard(Clone)", inspection.currentDevice.name);
        Play.Do("click ConnectionAnalyze");
        Assert.True(Play.State.connectorIsDamaged);
        // Only this station's flag is set, so the harness flag stays false.
        Assert.False(Play.State.harnessIsDamaged);
    }

    [Fact]
    public void LifelineInspection_LoadsALifelineForTheAnchor_WithItsSlideRange_AndRecordsDamage()
    {
        Play.Load("Main");
        Play.State.selectedAnchorPointType = AnchorPointType.ElevatedHorizontalLifeline;
        var inspection = Play.Get<HarnessInspectController>("LifelineInspection");
        inspection.GenerateIssues();
        Play.Do("wait 1.5");
        string device = inspection.currentDevice.name;
        Assert.Contains(device, new[] { "LifelinePost(Clone)", "SteelLifeline(Clone)" });
        // The slide range goes with the device drawn: 2 for the post, 3 for the steel line.
        Assert.Equal(device == "LifelinePost(Clone)" ? 2f : 3f, inspection.slideRange);
        Play.Do("click LifelineAnalyze");
        Assert.True(Play.State.lifelineIsDamaged);
        Assert.False(Play.State.connectorIsDamaged);
    }

    [Fact]
    public void Inspection_IssueCountFollowsTheHarnessIndex_AndAnalyzeCountsTaggedAndMissedIssues()
    {
        Play.Load("Main");
        var inspection = Play.Get<HarnessInspectController>("HarnessInspection");
        inspection.minIssues = 2;
        inspection.maxIssues = 3;
        inspection.GenerateIssues();
        Play.Do("wait 1");
        // Index 0: min to max picks, and the first shuffled issue is listed once more.
        Assert.InRange(inspection.activeIssues.Count, 3, 4);
        Assert.Same(inspection.activeIssues[0], inspection.activeIssues[1]);
        // Distinct is needed because the issue at index 0 is listed twice; tagging every issue
        // makes Analyze find no damage and add 100.
        foreach (GameObject issue in inspection.activeIssues.Distinct().ToList()) inspection.SelectIssue(issue);
        inspection.Analyze();
        Assert.False(Play.State.harnessIsDamaged);
        Assert.Equal("100", Play.Text("Score"));
        Play.Do("wait 4.5");

        inspection.GenerateIssues();
        // Each swap moves on to the next harness, here index 1.
        Play.Do("wait 1.5", "click HarnessSwap", "wait 3");
        // Index 1: fewer than minIssues picks, plus the first one.
        Assert.InRange(inspection.activeIssues.Count, 1, 2);
        Play.Do("click HarnessSwap", "wait 3");
        // Index 2 and on: every issue hidden and each exclusive object shown.
        Assert.Empty(inspection.activeIssues);
        Assert.All(inspection.possibleIssues, issue => Assert.False(issue.activeSelf));
        Assert.True(inspection.currentDevice.transform.Find("FrayedWebbingIntact").gameObject.activeSelf);
        // Putting the game back on step 0 lets Analyze score again; with nothing to tag, it adds
        // another 100, so the label reads 200.
        Play.Game.currentStep = 0;
        Play.Game.currentStepObj = Play.Game.gameSteps[0];
        Play.Do("click HarnessAnalyze", "wait 4.5");
        Assert.False(Play.State.harnessIsDamaged);
        Assert.Equal("200", Play.Text("Score"));

        inspection.GenerateIssues();
        Play.Game.currentStep = 0;
        Play.Game.currentStepObj = Play.Game.gameSteps[0];
        // New issues are left untagged, so the harness counts as damaged and the score stays at
        // 200.
        Play.Do("wait 1.5", "click HarnessAnalyze");
        Assert.True(Play.State.harnessIsDamaged);
        Assert.Equal("200", Play.Text("Score"));
    }
}
