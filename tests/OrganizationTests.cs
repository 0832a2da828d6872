/*
 * Checks an organization's lifecycle against the player: activation and ignoring, relation effects
 * and their limits, modifiers whose size follows the relation along a curve, and the relation
 * conditions used by events. Apply and Check reach OrganizationRelations the way an event would,
 * through an EffectValue started on the player or a PropertyCondition on the
 * ORGANIZATION_RELATIONS mapping. The asserts take GREEN and RED to start hidden at relations 75
 * and 30, with GDP 100 and a DE relation of 20.
 */
using DLC.NGO;
using ProjectUV;
using Xunit;

public class OrganizationTests
{
    private static readonly ParameterProvider.ParameterMappingType NGO = ParameterProvider.ParameterMappingType.ORGANIZATION_RELATIONS;

    // Starts an effect on the player as an event does, with the organization as target.
    private static void Apply(GlobalPlayer player, string property, string targetId, float value = 0, string text = null)
    {
        EffectValue effect = Scene.Effect(NGO, property, value);
        effect.StringValue = text;
        // The target id goes in through AppyCreate, which runs before ApplyStart.
        effect.AppyCreate(player, player, targetId, "TEST", null);
        effect.ApplyStart(player);
    }

    private static bool Check(GlobalPlayer player, string method, string text = null, bool flag = true, string organizationId = null)
    {
        return new PropertyCondition { ParameterMapping = NGO, PropertyName = method, StringArg = text, BoolArg = flag }.IsFulfilled(player, organizationId);
    }

    [Fact]
    public void ActivationAppliesScaledModifiersAndWaitsForTheFirstTask()
    {
        Scene scene = Scene.Play();
        // With the day at 3, activation records day 3 and a first task pick two days later, on day
        // 5; until then the organization waits in the task queue.
        GlobalManager.Instance.timer.CurrTime = 3;
        int stateChanges = 0;
        scene.NgoManager.onOrganizationStateChange += () => stateChanges++;

        scene.NgoManager.ActivateOrganization("GREEN");
        Apply(scene.Player, OrganizationRelations.ACTIVATE_NGO_ORGANIZATION, "RED");

        Organization green = scene.NgoManager.GetOrganization("GREEN");
        Assert.Equal(Organization.EOrganizationState.ACTIVE, green.OrganizationState);
        Assert.Equal(3, green.DayWhenActivated);
        Assert.Equal(5, green.DayWhenNextTaskPickIsAvailable);
        Assert.Contains(green, NgoTaskManager.Instance.OrganizationsAwaitingForNewTask);
        // Base 10 at relation 75 on a curve from 0 to 2: 15 percent of GDP 100.
        Assert.Equal(115, scene.Player.Economy.Money.Gdp, 3);
        // RED's base 5 at relation 30 on a curve from 1 to 2: 6.5 added to every relation.
        Assert.Equal(26.5f, scene.Player.Relations["DE"], 3);
        // One state change for each successful activation: GREEN directly and RED through the
        // effect.
        Assert.Equal(2, stateChanges);

        // An unknown id only logs its name and raises no state change.
        string log = TestLog.Capture(() => scene.NgoManager.ActivateOrganization("NOBODY"));
        Assert.Contains("NOBODY", log);
        Assert.Equal(2, stateChanges);
    }

    [Fact]
    public void IgnoreTakesModifiersBackExactlyAndDropsTheTaskWithoutLoss()
    {
        Scene scene = Scene.Play();
        Organization green = scene.NgoManager.GetOrganization("GREEN");
        // Ignoring a hidden organization leaves it hidden.
        scene.NgoManager.IgnoreOrganization("GREEN");
        Assert.Equal(Organization.EOrganizationState.HIDDEN, green.OrganizationState);

        scene.NgoManager.ActivateOrganization("GREEN");
        NgoTaskManager.Instance.SetTaskForOrganization(green, "GREEN_TASK_TREES", false, false);
        // Ignored on day 4, GREEN can be unignored 30 days later, on day 34. Its modifier comes
        // off to exactly 0, and its task is dropped without the relation loss that a resignation
        // costs.
        GlobalManager.Instance.timer.CurrTime = 4;
        Apply(scene.Player, "IgnoreOrganization", "GREEN");
        // An unknown id changes nothing the asserts see.
        scene.NgoManager.IgnoreOrganization("NOBODY");

        Assert.Equal(Organization.EOrganizationState.IGNORED, green.OrganizationState);
        Assert.Equal(0, scene.Player.Economy.Money.GdpModifier);
        Assert.Equal(100, scene.Player.Economy.Money.Gdp);
        Assert.Equal(34, green.DayWhenUnignoreIsPossible);
        Assert.Empty(NgoTaskManager.Instance.ActiveNgoTasksDictionary);
        Assert.Equal(75, green.RelationWithPlayer);
    }

    [Fact]
    public void RelationEffectsStayInRangeAndRescaleActiveModifiers()
    {
        Scene scene = Scene.Play();
        Organization green = scene.NgoManager.GetOrganization("GREEN");
        Organization red = scene.NgoManager.GetOrganization("RED");
        scene.NgoManager.ActivateOrganization("GREEN");

        // Relation 85 gives a factor of 1.7 on the 0-to-2 curve, so GREEN's base 10 becomes 17.
        Apply(scene.Player, OrganizationRelations.ADD_ORGANIZATION_RELATIONS, "GREEN", 10);
        Assert.Equal(85, green.RelationWithPlayer);
        Assert.Equal(17, scene.Player.Economy.Money.GdpModifier, 3);

        // This effect's value reads as a fraction: 0.05 adds 5. The following +50 stops at the cap
        // of 100, where the factor 2 gives a modifier of 20.
        Apply(scene.Player, OrganizationRelations.ADD_RELATION_TO_RANDOM_ACTIVE_ORGANIZATION, "GREEN", 0.05f);
        Assert.Equal(90, green.RelationWithPlayer);
        Apply(scene.Player, OrganizationRelations.ADD_ORGANIZATION_RELATIONS, "GREEN", 50);
        Assert.Equal(100, green.RelationWithPlayer);
        Assert.Equal(20, scene.Player.Economy.Money.GdpModifier, 3);

        // A hidden organization can only lose.
        Apply(scene.Player, OrganizationRelations.ADD_ORGANIZATION_RELATIONS, "RED", 10);
        Assert.Equal(30, red.RelationWithPlayer);
        // From 30, a loss of 40 stops at 0.
        Apply(scene.Player, OrganizationRelations.ADD_ORGANIZATION_RELATIONS, "RED", -40);
        Assert.Equal(0, red.RelationWithPlayer);

        // A resetOnEnd effect is taken back at its end, and is not started twice.
        EffectValue toActive = Scene.Effect(NGO, OrganizationRelations.ADD_RELATION_TO_ACTIVE_ORGANIZATIONS, -30);
        toActive.Behaviour = EffectValue.EffBehaviour.resetOnEnd;
        toActive.ApplyStart(scene.Player);
        toActive.ApplyStart(scene.Player);
        Assert.Equal(70, green.RelationWithPlayer);
        // Ending the effect adds back the 30 it took.
        toActive.ApplyEnd(scene.Player);
        Assert.Equal(100, green.RelationWithPlayer);

        // A flat curve at 1 gives a factor of 1 at any relation, so after ReloadOrganizations the
        // modifier is the base 10 again.
        green.ModifierValueFactorByRelationsAnimationCurve = new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0, 1));
        scene.NgoManager.ReloadOrganizations();
        Assert.Equal(10, scene.Player.Economy.Money.GdpModifier, 3);
    }

    [Fact]
    public void ConditionsReachTheOrganizationRelationMethods()
    {
        Scene scene = Scene.Play();
        GlobalPlayer player = scene.Player;

        // With GREEN in the semicolon-separated list, the condition holds for BoolArg false and
        // fails for true.
        Assert.True(Check(player, OrganizationRelations.IS_ORGANIZATION_TARGETED, "GREEN;RED", false, "GREEN"));
        Assert.False(Check(player, OrganizationRelations.IS_ORGANIZATION_TARGETED, "GREEN;RED", true, "GREEN"));
        Assert.True(Check(player, OrganizationRelations.IS_ANY_ORGANIZATION_HIDDEN));
        Assert.False(Check(player, OrganizationRelations.IS_ANY_ORGANIZATION_ACTIVE));

        scene.NgoManager.ActivateOrganization("GREEN");
        // Activated on day 0, GREEN cannot pick a task before day 2, so it reports a cooldown
        // until the day reaches 2.
        Assert.True(Check(player, "DoesOrganizationHasCooldownOnTasks", organizationId: "GREEN"));
        Assert.False(Check(player, OrganizationRelations.IS_TASK_ACTIVE, "GREEN_TASK_TREES"));
        NgoTaskManager.Instance.SetTaskForOrganization(scene.NgoManager.GetOrganization("GREEN"), "GREEN_TASK_TREES", false, false);
        // Setting the task by hand makes IS_TASK_ACTIVE hold for its id.
        Assert.True(Check(player, OrganizationRelations.IS_TASK_ACTIVE, "GREEN_TASK_TREES"));

        GlobalManager.Instance.timer.CurrTime = 2;
        Assert.False(Check(player, "DoesOrganizationHasCooldownOnTasks", organizationId: "GREEN"));
        scene.NgoManager.IgnoreOrganization("GREEN");
        Assert.True(Check(player, OrganizationRelations.IS_ANY_ORGANIZATION_IGNORED));
    }

    [Fact]
    public void LookupsFindOrganizationsByIdAndState()
    {
        Scene scene = Scene.Play();
        Assert.Null(scene.NgoManager.GetOrganization("NOBODY"));
        Assert.False(scene.NgoManager.GetIsAnyOrganizationActive());

        scene.NgoManager.ActivateOrganization("RED");
        Assert.True(scene.NgoManager.GetIsAnyOrganizationActive());
        // RED is the only active organization, so the random pick by state must return it.
        Assert.Same(scene.NgoManager.GetOrganization("RED"), scene.NgoManager.GetRandomOrganizationByState(Organization.EOrganizationState.ACTIVE));

        // The effect that adds relation to one organization takes an organization target id; the
        // one applied to active organizations does not.
        Assert.True(OrganizationRelations.CanUseOrganizationTargetId(OrganizationRelations.ADD_ORGANIZATION_RELATIONS));
        Assert.False(OrganizationRelations.CanUseOrganizationTargetId(OrganizationRelations.ADD_RELATION_TO_ACTIVE_ORGANIZATIONS));
    }
}
