using System.Collections.Generic;
using DLC.NGO;
using UnityEngine;

/// <summary>
/// Starts world events by id, now or some days later, and every NgoManager.CheckNgoEventInterval
/// days the NGO trigger events whose conditions hold and a drawn NGO random event. Ticks once a
/// game day.
/// </summary>
public class EventManager : ITick
{
    private readonly List<WorldEvent> globalEvents = new List<WorldEvent>();
    private readonly List<NgoEvent> ngoTriggerEvents = new List<NgoEvent>();
    private readonly List<NgoEvent> ngoRandomEvents = new List<NgoEvent>();
    private readonly List<DelayedEvent> delayedEvents = new List<DelayedEvent>();

    public void AddEventToGlobalList(WorldEvent worldEvent)
    {
        AddOnce(globalEvents, worldEvent);
    }

    /// <summary>
    /// Null when no event has the id.
    /// </summary>
    public WorldEvent GetEventById(string eventId)
    {
        return globalEvents.Find(worldEvent => worldEvent.id == eventId);
    }

    public void AddNgoTriggerEvent(NgoEvent ngoEvent)
    {
        AddOnce(ngoTriggerEvents, ngoEvent);
    }

    public void AddNgoRandomEvent(NgoEvent ngoEvent)
    {
        AddOnce(ngoRandomEvents, ngoEvent);
    }

    public void AddNgoTriggerEventsRange(List<NgoEvent> ngoEvents)
    {
        ngoEvents.ForEach(AddNgoTriggerEvent);
    }

    public void AddNgoRandomEventsRange(List<NgoEvent> ngoEvents)
    {
        ngoEvents.ForEach(AddNgoRandomEvent);
    }

    public void ClearNgoEventsLists()
    {
        ngoTriggerEvents.Clear();
        ngoRandomEvents.Clear();
    }

    /// <summary>
    /// An unknown id logs an error. A negative delay starts the event now, else after that many
    /// days. The event applies to the player of the country, or to the player when there is none.
    /// </summary>
    public void TriggerEvent(string eventId, string countryId, int delay, bool checkConditions = false)
    {
        WorldEvent worldEvent = GetEventById(eventId);
        if (worldEvent == null)
        {
            Debug.LogErrorFormat("Can't find event:{0}", eventId);
            return;
        }

        GlobalManager globalManager = GlobalManager.Instance;
        GlobalPlayer player = globalManager.Players.Find(p => p.Country.id == countryId) ?? globalManager.Player;

        if (delay < 0)
        {
            StartEvent(worldEvent, player, checkConditions);
        }
        else
        {
            delayedEvents.Add(new DelayedEvent { worldEvent = worldEvent, player = player, day = globalManager.timer.CurrTime + delay, checkConditions = checkConditions });
        }
    }

    /// <summary>
    /// The event starts only when its conditions hold.
    /// </summary>
    public void TriggerEventWithConditions(string eventId, int delay)
    {
        TriggerEvent(eventId, null, delay, true);
    }

    /// <summary>
    /// The chance of the random draw is BaseChanceToNgoEvent plus a bonus that grows with the days
    /// since the last hit; a miss adds the interval to those days.
    /// </summary>
    public void Tick()
    {
        int currDay = GlobalManager.Instance.timer.CurrTime;

        foreach (DelayedEvent delayedEvent in delayedEvents.FindAll(e => e.day <= currDay))
        {
            delayedEvents.Remove(delayedEvent);
            StartEvent(delayedEvent.worldEvent, delayedEvent.player, delayedEvent.checkConditions);
        }

        NgoManager ngoManager = NgoManager.Instance;
        if (currDay % ngoManager.CheckNgoEventInterval != 0)
        {
            return;
        }

        GlobalPlayer player = GlobalManager.Instance.Player;
        foreach (NgoEvent ngoEvent in ngoTriggerEvents.ToArray())
        {
            StartNgoEvent(ngoEvent, player, true);
        }

        List<NgoEvent> availableEvents = ngoRandomEvents.FindAll(ngoEvent => AreConditionsFulfilled(ngoEvent, player));
        if (availableEvents.Count > 0 && Random.Range(0, 100) < ngoManager.BaseChanceToNgoEvent + ngoManager.RandomEventDrawFailBonusChance)
        {
            StartNgoEvent(availableEvents[Random.Range(0, availableEvents.Count)], player, false);
            ngoManager.IntervalWithNgoEventDrawFail = 0;
        }
        else
        {
            ngoManager.IntervalWithNgoEventDrawFail += ngoManager.CheckNgoEventInterval;
        }
    }

    private void StartNgoEvent(NgoEvent ngoEvent, GlobalPlayer player, bool checkConditions)
    {
        if (StartEvent(ngoEvent, player, checkConditions) && ngoEvent.applyOnlyOnce)
        {
            ngoTriggerEvents.Remove(ngoEvent);
            ngoRandomEvents.Remove(ngoEvent);
        }
    }

    /// <summary>
    /// An NGO event's effects target its organization where the effect allows it;
    /// AddRelationToRandomActiveOrganization targets a random active organization.
    /// </summary>
    private bool StartEvent(WorldEvent worldEvent, GlobalPlayer player, bool checkConditions)
    {
        if (checkConditions && !AreConditionsFulfilled(worldEvent, player))
        {
            return false;
        }

        NgoEvent ngoEvent = worldEvent as NgoEvent;
        foreach (EffectValue effect in worldEvent.effects)
        {
            string targetId = null;
            if (effect.ParameterToModify == OrganizationRelations.ADD_RELATION_TO_RANDOM_ACTIVE_ORGANIZATION)
            {
                if (NgoManager.Instance.GetIsAnyOrganizationActive())
                {
                    targetId = NgoManager.Instance.GetRandomOrganizationByState(Organization.EOrganizationState.ACTIVE).organizationId;
                }
            }
            else if (ngoEvent != null && OrganizationRelations.CanUseOrganizationTargetId(effect.ParameterToModify))
            {
                targetId = ngoEvent.organizationId;
            }

            effect.AppyCreate(player, player, targetId, worldEvent.id, effect.SpriteValue);
            effect.ApplyStart(player);
        }
        return true;
    }

    private bool AreConditionsFulfilled(WorldEvent worldEvent, GlobalPlayer player)
    {
        NgoEvent ngoEvent = worldEvent as NgoEvent;
        string organizationId = ngoEvent == null ? null : ngoEvent.organizationId;
        return worldEvent.conditions.TrueForAll(condition => condition.IsFulfilled(player, organizationId));
    }

    private static void AddOnce<T>(List<T> events, T worldEvent)
    {
        if (!events.Contains(worldEvent))
        {
            events.Add(worldEvent);
        }
    }

    private class DelayedEvent
    {
        public WorldEvent worldEvent;
        public GlobalPlayer player;
        public int day;
        public bool checkConditions;
    }
}
