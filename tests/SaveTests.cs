/*
 * Saves a game with organizations in several states to a temporary file, loads it into a fresh
 * scene and checks what comes back. It also checks that a file without a save is refused before
 * any state changes. Each test instance gets its own temporary path, and Dispose deletes it and
 * turns DLC ownership off again.
 */
using System;
using System.IO;
using DLC.NGO;
using Xunit;

public class SaveTests : IDisposable
{
    private readonly string path = Path.GetTempFileName();

    public void Dispose()
    {
        File.Delete(path);
        Store.DlcStore.SetOwned("NGO", false);
    }

    [Fact]
    public void LoadedGameHasTheSavedOrganizationsBack()
    {
        Store.DlcStore.SetOwned("NGO", true);
        Scene scene = Scene.Play();
        // A check interval of 1000 keeps organization events from starting during the few
        // simulated days.
        scene.NgoManager.CheckNgoEventInterval = 1000;
        scene.NgoManager.ActivateOrganization("GREEN");
        scene.NgoManager.ActivateOrganization("RED");
        Scene.RunDays(2);
        // RED completes its unique task on day 3, the reward event raises both on day 4.
        scene.Player.RelationModifier += 5;
        Scene.RunDays(2);
        scene.NgoManager.IgnoreOrganization("RED");
        SaveManager.Save(path);

        scene = Scene.Play();
        // The fresh scene has its own manager, so the interval must be set again before loading.
        scene.NgoManager.CheckNgoEventInterval = 1000;
        Assert.True(SaveManager.Load(path));
        Scene.RunDays(1);

        Organization green = scene.NgoManager.GetOrganization("GREEN");
        Organization red = scene.NgoManager.GetOrganization("RED");
        // Saved on day 4, plus one day after loading. RED, ignored on day 4, can be unignored on
        // day 34, and its next pick, day 8, is 5 days after it finished its unique task on day 3,
        // which also left its task list empty.
        Assert.Equal(5, GlobalManager.Instance.timer.CurrTime);
        Assert.Equal((Organization.EOrganizationState.ACTIVE, 80f, 0, 2), (green.OrganizationState, green.RelationWithPlayer, green.DayWhenActivated, green.DayWhenNextTaskPickIsAvailable));
        Assert.Equal((Organization.EOrganizationState.IGNORED, 45f, 34, 8), (red.OrganizationState, red.RelationWithPlayer, red.DayWhenUnignoreIsPossible, red.DayWhenNextTaskPickIsAvailable));
        OrganizationTask task = NgoTaskManager.Instance.ActiveNgoTasksDictionary[green];
        Assert.Same(green.TaskList[0], task);
        Assert.True(task.IsActive);
        Assert.Empty(red.TaskList);
        // GREEN's modifier is applied once, scaled by relation 80: 16 percent.
        Assert.Equal(116, scene.Player.Economy.Money.Gdp, 3);
        // DE stays at 20, so the ignored RED's modifier is not applied after loading.
        Assert.Equal(20, scene.Player.Relations["DE"], 3);
    }

    [Fact]
    public void FileWithoutASaveFailsBeforeAnythingChanges()
    {
        Scene scene = Scene.Play();
        File.WriteAllText(path, "not a save");

        Assert.Contains("Can't load", TestLog.Capture(() => Assert.False(SaveManager.Load(path))));
        Assert.Equal(0, GlobalManager.Instance.timer.CurrTime);
        Assert.False(scene.NgoManager.GetIsAnyOrganizationActive());
    }
}
