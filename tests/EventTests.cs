/*
 * Drives the NGO event flow through simulated days: organization events that start on the check
 * interval once their organization is discovered, the random draw whose chance grows with each
 * missed day, the debug window that starts an event by typed id, and events delayed by days. Tests
 * build NgoEvent and WorldEvent objects with property conditions and relation effects, register
 * them through an organization's event managers or the global event list, then read the relation
 * or the organization's state.
 */
using System.Collections.Generic;
using DLC.NGO;
using ProjectUV;
using UnityEngine;
using Xunit;

public class EventTests
{
    /// <summary>
    /// Shorthand for the organization-relations mapping used by every condition and effect below.
    /// </summary>
    private static readonly ParameterProvider.ParameterMappingType NGO = ParameterProvider.ParameterMappingType.ORGANIZATION_RELATIONS;

    // An NGO event that adds relation to its organization while the organization is targeted.
    private static NgoEvent GainEvent(string id, string targeted)
    {
        NgoEvent ngoEvent = new NgoEvent { id = id };
        ngoEvent.conditions.Add(new PropertyCondition { ParameterMapping = NGO, PropertyName = OrganizationRelations.IS_ORGANIZATION_TARGETED, StringArg = targeted });
        ngoEvent.effects.Add(Scene.Effect(NGO, OrganizationRelations.ADD_ORGANIZATION_RELATIONS, 1));
        return ngoEvent;
    }

    // GREEN with its own events, discovered once it activates; the appear events are left out
    // and the random draw's chance is 0.
    private static Scene PlayWithGreenEvents(NgoEventManager events)
    {
        Scene scene = Scene.Play();
        scene.NgoManager.BaseChanceToNgoEvent = 0;
        scene.NgoManager.OnEachDayWithoutNgoEventChanceIncreaseCurve = new AnimationCurve();
        scene.NgoManager.GetOrganization("GREEN").eventManagers.Add(events);
        // A random appear event, with base chance 0 and an empty bonus curve, never starts, so
        // GREEN stays hidden until a test activates it.
        scene.NgoManager.GetOrganization("GREEN").isAppearEventRandom = true;
        // RED's appear event gets a condition that needs an ignored organization, and none is
        // ignored at this point, so it cannot start.
        scene.NgoManager.GetOrganization("RED").appearEvent.conditions.Add(new PropertyCondition { ParameterMapping = NGO, PropertyName = "IsAnyOrganizationIgnored", BoolArg = true });
        scene.NgoManager.Refresh();
        return scene;
    }

    [Fact]
    public void OrganizationEventsStartOnTheIntervalOnceDiscoveredWithTheirOrganizationAsTarget()
    {
        NgoEventManager events = ScriptableObject.CreateInstance<NgoEventManager>();
        events.triggeredEventsList.Add(GainEvent("GREEN_GAIN", "GREEN"));
        events.triggeredEventsList.Add(GainEvent("GREEN_NEVER", "RED"));
        NgoEvent once = GainEvent("GREEN_ONCE", "GREEN");
        once.applyOnlyOnce = true;
        events.triggeredEventsList.Add(once);
        Scene scene = PlayWithGreenEvents(events);
        Organization green = scene.NgoManager.GetOrganization("GREEN");

        // After setup the global event list already knows GREEN's events by id.
        Assert.Same(once, GlobalManager.Instance.events.GetEventById("GREEN_ONCE"));
        Scene.RunDays(5);
        // GREEN is still hidden, so its events do not run and the relation stays at 75.
        Assert.Equal(75, green.RelationWithPlayer);

        scene.NgoManager.ActivateOrganization("GREEN");
        Assert.Equal("GREEN", once.organizationId);
        // Activation stamped GREEN's id on its events. After four more days nothing has run; on
        // the fifth both GREEN-targeted events add 1 each, 75 to 77, while GREEN_NEVER, which
        // targets RED, never holds. Five days on only GREEN_GAIN runs again, since GREEN_ONCE
        // applies only once: 78.
        Scene.RunDays(4);
        Assert.Equal(75, green.RelationWithPlayer);
        Scene.RunDays(1);
        Assert.Equal(77, green.RelationWithPlayer);
        Scene.RunDays(5);
        Assert.Equal(78, green.RelationWithPlayer);
    }

    [Fact]
    public void RandomDrawMissesRaiseTheChanceUntilAHit()
    {
        Scene scene = PlayWithGreenEvents(ScriptableObject.CreateInstance<NgoEventManager>());
        scene.NgoManager.OnEachDayWithoutNgoEventChanceIncreaseCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 100));
        Organization green = scene.NgoManager.GetOrganization("GREEN");

        // Five missed days put the draw halfway along the 0-to-100 curve, a bonus of 50 on a base
        // chance of 0, and the asserts expect GREEN still hidden.
        Scene.RunDays(5);
        Assert.Equal(Organization.EOrganizationState.HIDDEN, green.OrganizationState);
        Assert.Equal(5, scene.NgoManager.IntervalWithNgoEventDrawFail);
        Assert.Equal(50, scene.NgoManager.RandomEventDrawFailBonusChance);

        // Moving the miss count to the curve's end makes the bonus 100, so the next draw hits,
        // starts GREEN's random appear event and resets the count to 0.
        scene.NgoManager.IntervalWithNgoEventDrawFail = 10;
        Scene.RunDays(5);
        Assert.Equal(Organization.EOrganizationState.ACTIVE, green.OrganizationState);
        Assert.Equal(0, scene.NgoManager.IntervalWithNgoEventDrawFail);
    }

    [Fact]
    public void DebugWindowStartsTheTypedEvent()
    {
        Scene scene = Scene.Play();
        DebugEventStarterWindow window = UnityUiRoot.Instance.DebugEventStarterWindow;
        Assert.NotNull(window);
        scene.NgoManager.ActivateOrganization("GREEN");
        Organization green = scene.NgoManager.GetOrganization("GREEN");
        WorldEvent gain = new WorldEvent { id = "GAIN" };
        gain.conditions.Add(new PropertyCondition { ParameterMapping = NGO, PropertyName = "IsAnyOrganizationIgnored", BoolArg = true });
        gain.effects.Add(Scene.Effect(NGO, OrganizationRelations.ADD_RELATION_TO_ACTIVE_ORGANIZATIONS, 1));
        GlobalManager.Instance.events.AddEventToGlobalList(gain);

        window.eventIdText.text = "GAIN";
        // The event's condition needs an ignored organization and none is ignored, so the checked
        // start does nothing; the plain start skips conditions and adds 1.
        window.TriggerEventWithConditionsCheck();
        Assert.Equal(75, green.RelationWithPlayer);
        window.TriggerEvent();
        Assert.Equal(76, green.RelationWithPlayer);

        // An empty id and an unknown one both only log an error and leave the relation alone.
        foreach (string eventId in new[] { "", "NOBODY" })
        {
            window.eventIdText.text = eventId;
            Assert.Contains("Can't find event", TestLog.Capture(window.TriggerEvent));
        }
        Assert.Equal(76, green.RelationWithPlayer);
    }

    [Fact]
    public void DelayedEventStartsAfterItsDays()
    {
        Scene scene = Scene.Play();
        scene.NgoManager.ActivateOrganization("GREEN");
        // Starts NGO_THANKS for PL with a delay of 3 days: after 2 days nothing has changed, and
        // on the third the event adds 5.
        GlobalManager.Instance.events.TriggerEvent("NGO_THANKS", "PL", 3);

        Scene.RunDays(2);
        Assert.Equal(75, scene.NgoManager.GetOrganization("GREEN").RelationWithPlayer);
        Scene.RunDays(1);
        Assert.Equal(80, scene.NgoManager.GetOrganization("GREEN").RelationWithPlayer);
    }
}
