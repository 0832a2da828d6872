/*
 * Runs organization tasks through simulated days: a task is picked once the activation cooldown
 * passes, completion brings a reward and a later win event, resigning goes through a yes/no popup,
 * and a task can be set by an effect or as from a save, alongside task lookups and copies. Tests
 * read the active-task dictionary and waiting queue of NgoTaskManager.Instance, the organization's
 * relation and next pick day, and the text of the UI pieces. PicksTask changes GREEN's first task
 * data and asks the manager directly whether a task gets picked.
 */
using System;
using System.Collections.Generic;
using DLC.NGO;
using ProjectUV;
using UnityEngine.UI;
using Xunit;

// The task tick runs only while the store says the DLC is owned: these tests set it themselves.
public class TaskTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before each one and Dispose after
    /// it.
    /// </summary>
    public TaskTests()
    {
        Store.DlcStore.SetOwned("NGO", true);
    }

    public void Dispose()
    {
        Store.DlcStore.SetOwned("NGO", false);
    }

    // GREEN activated on day 0 and given its task on day 2.
    private static Organization PlayWithGreenTask(out Scene scene)
    {
        scene = Scene.Play();
        // A check interval of 1000 keeps organization events out of the simulated days.
        scene.NgoManager.CheckNgoEventInterval = 1000;
        scene.NgoManager.ActivateOrganization("GREEN");
        Scene.RunDays(2);
        return scene.NgoManager.GetOrganization("GREEN");
    }

    private static string PopupText()
    {
        // Joins the text of every Text component on the popup with spaces, so a test can compare
        // the whole message at once.
        return string.Join(" ", Array.ConvertAll(UnityUiRoot.Instance.PopupWindow.GetComponents<Text>(), text => text.text));
    }

    [Fact]
    public void ActiveOrganizationPicksATaskOnceItsCooldownPasses()
    {
        Scene scene = Scene.Play();
        scene.NgoManager.CheckNgoEventInterval = 1000;
        UnityUiRoot.Instance.NgoMainWindow.Show();
        scene.NgoManager.ActivateOrganization("GREEN");
        scene.NgoManager.ActivateOrganization("RED");
        Organization green = scene.NgoManager.GetOrganization("GREEN");
        Organization red = scene.NgoManager.GetOrganization("RED");
        // Moving RED's only task to day 1000 leaves RED nothing to pick.
        red.TaskList[0].DayWhenBeAviable = 1000;

        // Day 1 is still within the two-day cooldown, so no task is set; the log over day 2 is
        // kept to check for the new-task sound.
        Scene.RunDays(1);
        Assert.Empty(NgoTaskManager.Instance.ActiveNgoTasksDictionary);
        string log = TestLog.Capture(() => Scene.RunDays(1));

        OrganizationTask task = NgoTaskManager.Instance.ActiveNgoTasksDictionary[green];
        Assert.Equal("Plant a million trees", task.title);
        Assert.True(task.IsActive);
        HintNotification notification = GlobalManager.Instance.notificationCenter.Notifications[0];
        Assert.Equal(("NEW_NGO_TASK", task.title), (notification.TitleKey, notification.Text));
        Assert.Contains("Sound: new_task", log);
        // With the main window shown, each organization's view line reads name | state | relation
        // | task.
        Assert.Equal("Green Forests | ACTIVE | relation 75 | task: Plant a million trees", green.OrganizationView.GetComponent<Text>().text);
        Assert.Contains("Red Aid | ACTIVE", red.OrganizationView.GetComponent<Text>().text);
        // RED has no task available yet and keeps waiting.
        Assert.Equal(new[] { red }, NgoTaskManager.Instance.OrganizationsAwaitingForNewTask);
    }

    [Fact]
    public void IgnoredOrganizationLeavesTheQueueWithoutATask()
    {
        Scene scene = Scene.Play();
        // A cooldown of 0 would let GREEN pick on the first day, so only the ignore keeps it from
        // getting a task.
        scene.NgoManager.GetOrganization("GREEN").taskPickOnActivateCooldown = 0;
        scene.NgoManager.ActivateOrganization("GREEN");
        scene.NgoManager.IgnoreOrganization("GREEN");

        Scene.RunDays(1);
        Assert.Empty(NgoTaskManager.Instance.OrganizationsAwaitingForNewTask);
        Assert.Empty(NgoTaskManager.Instance.ActiveNgoTasksDictionary);
    }

    [Fact]
    public void CompletedTaskRewardsTheOrganizationAndStartsTheWinEventADayLater()
    {
        Scene scene;
        Organization green = PlayWithGreenTask(out scene);
        OrganizationTask task = NgoTaskManager.Instance.ActiveNgoTasksDictionary[green];
        // Raising GDP through the block lets GREEN's GDP task condition be met on day 3.
        scene.Player.Economy.Money.GdpBlock = 105;
        scene.Player.Economy.Money.RecalculateGdpFromBlock();

        Scene.RunDays(1);
        Assert.True(UnityUiRoot.Instance.NgoTaskCompletePopup.IsWindowVisible);
        Assert.Equal("Green Forests: Plant a million trees", UnityUiRoot.Instance.NgoTaskCompletePopup.GetComponent<Text>().text);
        // Completion on day 3 adds 10 to the relation, records the unique id, takes the task out
        // of the list and sets the next pick 5 days on, to day 8.
        Assert.Equal(85, green.RelationWithPlayer);
        Assert.Equal(new[] { "GREEN_TASK_TREES" }, green.FinishedUniqueTasksIds);
        Assert.DoesNotContain(task, green.TaskList);
        Assert.False(task.IsActive);
        Assert.Equal(8, green.DayWhenNextTaskPickIsAvailable);
        Assert.Contains(green, NgoTaskManager.Instance.OrganizationsAwaitingForNewTask);

        Scene.RunDays(1);
        // The win event starts a day after completion and adds 5 more.
        Assert.Equal(90, green.RelationWithPlayer);
    }

    [Fact]
    public void ResignAsksFirstAndCostsRelationOnlyOnYes()
    {
        Scene scene;
        Organization green = PlayWithGreenTask(out scene);
        NgoTaskManager taskManager = NgoTaskManager.Instance;
        UiPopupWindow popup = UnityUiRoot.Instance.PopupWindow;

        // The first resign only opens the popup; No closes it and leaves the task and the relation
        // unchanged.
        taskManager.ResignTask(green);
        Assert.Equal("Do you want to resign from this task? You will lose 5 relation", PopupText());
        popup.OnNoButton();
        Assert.False(popup.IsWindowVisible);
        Assert.Single(taskManager.ActiveNgoTasksDictionary);
        Assert.Equal(75, green.RelationWithPlayer);

        taskManager.ResignTask(green);
        // Yes on day 2 drops the task, costs 5 relation and sets the next pick 10 days on, to day
        // 12.
        popup.OnYesButton();
        Assert.Empty(taskManager.ActiveNgoTasksDictionary);
        Assert.Equal(70, green.RelationWithPlayer);
        Assert.Equal(12, green.DayWhenNextTaskPickIsAvailable);
        Assert.Contains(green, taskManager.OrganizationsAwaitingForNewTask);

        // With no task left, resigning opens no popup.
        taskManager.ResignTask(green);
        Assert.False(popup.IsWindowVisible);
    }

    [Fact]
    public void EffectSetsTheNamedTaskForTheOrganization()
    {
        Scene scene = Scene.Play();
        Organization red = scene.NgoManager.GetOrganization("RED");
        // Starts a SetNewTaskForOrganization effect with the task id as its text and the
        // organization as target, and returns what was logged meanwhile.
        Func<string, string, string> apply = (organizationId, taskId) => TestLog.Capture(() =>
        {
            EffectValue effect = Scene.Effect(ParameterProvider.ParameterMappingType.ORGANIZATION_RELATIONS, "SetNewTaskForOrganization", 0);
            effect.StringValue = taskId;
            effect.AppyCreate(scene.Player, scene.Player, organizationId, "TEST", null);
            effect.ApplyStart(scene.Player);
        });

        apply("RED", "RED_TASK_AID");
        Assert.Equal("RED_TASK_AID", NgoTaskManager.Instance.ActiveNgoTasksDictionary[red].uniqueId);
        // An unknown organization is named in the log.
        Assert.Contains("NOBODY", apply("NOBODY", "RED_TASK_AID"));
        // After a task id RED does not have, RED has no active task left.
        apply("RED", "NO_TASK");
        Assert.Empty(NgoTaskManager.Instance.ActiveNgoTasksDictionary);

        // Restored from a save: the saved target player is kept and no notification is made.
        red.TaskList[0].TargetPlayerSelection = true;
        NgoTaskManager.Instance.SetTaskForOrganization(red, "RED_TASK_AID", true, false, 2);
        Assert.Equal(2, NgoTaskManager.Instance.ActiveNgoTasksDictionary[red].TargetPlayer.Id);
        // One notification in all, so setting a task as from a save added none.
        Assert.Single(GlobalManager.Instance.notificationCenter.Notifications);
    }

    [Fact]
    public void TaskListsAreFoundRemovedTransferredAndCopied()
    {
        Scene scene = Scene.Play();
        Organization green = scene.NgoManager.GetOrganization("GREEN");
        NgoTaskData common = UnityEngine.ScriptableObject.CreateInstance<NgoTaskData>();
        common.organizationTasks = new List<OrganizationTask> { Scene.Task("COMMON", ParameterProvider.ParameterMappingType.PLAYER_MONEY, "Gdp", 200) };
        scene.NgoManager.CommonOrganizationTasksData.Add(common);
        NgoTaskManager taskManager = NgoTaskManager.Instance;

        // GetTask finds an id among organization tasks and in the common task data added above,
        // and gives null for an unknown id.
        Assert.Same(green.TaskList[0], taskManager.GetTask("GREEN_TASK_TREES"));
        Assert.Equal("COMMON", taskManager.GetTask("COMMON").uniqueId);
        Assert.Null(taskManager.GetTask("NOBODY"));

        List<OrganizationTask> transferred = new List<OrganizationTask>();
        NgoTaskManager.TransferTaskDataToTaskList(new List<NgoTaskData> { common }, transferred);
        // Transferring fills the target list with tasks equal to the data's own.
        Assert.Equal(common.organizationTasks, transferred);

        OrganizationTask copy = common.CreateCopy().organizationTasks[0];
        copy.conditions[0].FloatArg = 1;
        OrganizationTask other = new OrganizationTask();
        other.CopyValuesFrom(copy);
        other.conditions[0].FloatArg = 2;
        // The copy and the CopyValuesFrom result each get their own conditions: changing one
        // FloatArg leaves the original at 200 and the other copy alone.
        Assert.Equal(new[] { 200f, 1, 2 }, new[] { common.organizationTasks[0].conditions[0].FloatArg, copy.conditions[0].FloatArg, other.conditions[0].FloatArg });

        taskManager.RemoveTasks(green, new List<string> { "GREEN_TASK_TREES" });
        Assert.Empty(green.TaskList);
    }

    // Whether GREEN, set up by the action, picks its task.
    private static bool PicksTask(Action<OrganizationTask, Organization> setUp)
    {
        Scene scene = Scene.Play();
        Organization green = scene.NgoManager.GetOrganization("GREEN");
        setUp(green.taskDataList[0].organizationTasks[0], green);
        // PickNewTask is asked directly on day 0, without activation, and returns whether a task
        // was set.
        return NgoTaskManager.Instance.PickNewTask(green);
    }

    [Fact]
    public void TaskIsChosenOnlyForItsCountryWhenAvailableTriggeredAndNotYetDone()
    {
        // The task is picked when its country is PL and not for DE, and it is refused when already
        // active, when not available until day 1, or when its trigger condition needs an active
        // organization and none is active.
        Assert.True(PicksTask((data, green) => { data.specificForCountry = true; data.specificCountrytId = "PL"; }));
        Assert.False(PicksTask((data, green) => { data.specificForCountry = true; data.specificCountrytId = "DE"; }));
        Assert.False(PicksTask((data, green) => green.TaskList[0].IsActive = true));
        Assert.False(PicksTask((data, green) => green.TaskList[0].DayWhenBeAviable = 1));
        Assert.False(PicksTask((data, green) => data.triggerConditions.Add(new PropertyTaskCondition
            { ParameterMapping = ParameterProvider.ParameterMappingType.ORGANIZATION_RELATIONS, PropertyName = "IsAnyOrganizationActive", BoolArg = true })));
        // GDP 100 already reaches 100 on the player, not on the target player, whose GDP is 0.
        Assert.False(PicksTask((data, green) => data.conditions[0].FloatArg = 100));
        // Pointing the task at player 2 makes the same threshold lead to a pick.
        Assert.True(PicksTask((data, green) => { data.conditions[0].FloatArg = 100; data.TargetPlayerSelection = true; data.TargetPlayerSelectionId = 2; }));
    }
}
