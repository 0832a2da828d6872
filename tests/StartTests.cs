/*
 * Covers the start of a game and the daily clock: appear events stamped and started on the check
 * interval, frame time turning into days, month ends on the calendar, the monthly relation loss of
 * an ignored organization, the V key in a release build, and a second task manager taking over the
 * timer.
 */
using DLC.NGO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameStampsAppearEventsAndStartsTheTriggerOneOnTheInterval()
    {
        Scene scene = Scene.Play();
        scene.NgoManager.OnEachDayWithoutNgoEventChanceIncreaseCurve = new AnimationCurve();
        scene.NgoManager.BaseChanceToNgoEvent = 0;
        Organization green = scene.NgoManager.GetOrganization("GREEN");
        Organization red = scene.NgoManager.GetOrganization("RED");

        Assert.Equal("GREEN", green.appearEvent.organizationId);
        Assert.True(red.appearEvent.applyOnlyOnce);

        // GREEN's appear event starts on the check interval, on day 5; day 4 is too early.
        Scene.RunDays(4);
        Assert.Equal(Organization.EOrganizationState.HIDDEN, green.OrganizationState);
        Scene.RunDays(1);
        Assert.Equal(Organization.EOrganizationState.ACTIVE, green.OrganizationState);
        Assert.Equal(5, green.DayWhenActivated);
        // RED's appear event is random: a draw of chance 0 never starts it.
        Assert.Equal(Organization.EOrganizationState.HIDDEN, red.OrganizationState);

        // With base chance 100 the next draw hits, and RED's random appear event starts within the
        // following interval.
        scene.NgoManager.BaseChanceToNgoEvent = 100;
        Scene.RunDays(5);
        Assert.Equal(Organization.EOrganizationState.ACTIVE, red.OrganizationState);
    }

    [Fact]
    public void TimerMovesOnByFrameTimeAndFollowsTheCalendar()
    {
        Scene.Play();
        Timer timer = GlobalManager.Instance.timer;

        // Two frames of half a second add up to one day; after the first the day is still 0.
        Host.Frame(0.5f);
        Assert.Equal(0, timer.CurrTime);
        Host.Frame(0.5f);
        Assert.Equal(1, timer.GetCurentTime());

        // Day 0 is the first of January 2000, a leap year.
        timer.CurrTime = 58;
        Assert.False(timer.CurrDayIsLastInTheMonth);
        timer.CurrTime = 59;
        Assert.True(timer.CurrDayIsLastInTheMonth);
    }

    [Fact]
    public void IgnoredOrganizationLosesRelationOnTheLastDayOfTheMonthOnce()
    {
        Scene scene = Scene.Play();
        scene.NgoManager.CheckNgoEventInterval = 1000;
        scene.NgoManager.Refresh();
        // The main window is shown because the test reads the organization's view text at the end.
        UnityUiRoot.Instance.NgoMainWindow.Show();
        scene.NgoManager.ActivateOrganization("GREEN");
        scene.NgoManager.IgnoreOrganization("GREEN");
        Organization green = scene.NgoManager.GetOrganization("GREEN");

        // After 29 days it is day 29, January 30, with no loss yet; two more days pass January 31,
        // the last day of the month, and 5 is lost once, leaving 70.
        Scene.RunDays(29);
        Assert.Equal(75, green.RelationWithPlayer);
        Scene.RunDays(2);
        Assert.Equal(70, green.RelationWithPlayer);
        Assert.Contains("relation 70", green.OrganizationView.GetComponent<Text>().text);
    }

    [Fact]
    public void PressingVInAReleaseBuildLeavesTheNgoTicksRunning()
    {
        Scene scene = Scene.Play();
        scene.NgoManager.CheckNgoEventInterval = 1000;
        scene.NgoManager.ActivateOrganization("GREEN");
        scene.NgoManager.IgnoreOrganization("GREEN");

        // In a release build the V key does not turn the NGO ticks off, so after 31 days the
        // monthly loss has still happened.
        Host.PressKey(KeyCode.V);
        Scene.RunDays(31);
        Assert.False(NgoManager.IsNgoDisabled);
        Assert.Equal(70, scene.NgoManager.GetOrganization("GREEN").RelationWithPlayer);
    }

    [Fact]
    public void SecondTaskManagerReplacesTheFirstOnTheTimer()
    {
        Scene scene = Scene.Play();
        NgoTaskManager first = NgoTaskManager.Instance;
        scene.NgoManager.ActivateOrganization("GREEN");
        // Ownership is on only for this part, and the finally block turns it off again even when
        // an assert fails.
        Store.DlcStore.SetOwned("NGO", true);
        try
        {
            NgoTaskManager second = new GameObject("NgoTaskManager").AddComponent<NgoTaskManager>();
            second.StartNewGame();
            scene.NgoManager.ActivateOrganization("RED");
            Scene.RunDays(3);

            // The second manager has become Instance; the first holds no tasks and the second
            // holds exactly one.
            Assert.Same(second, NgoTaskManager.Instance);
            Assert.Empty(first.ActiveNgoTasksDictionary);
            Assert.Single(second.ActiveNgoTasksDictionary);
        }
        finally
        {
            Store.DlcStore.SetOwned("NGO", false);
        }
    }
}
