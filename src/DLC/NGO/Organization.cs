/*
 * Models one NGO organization: its configured tasks, modifiers, events and cooldowns, plus runtime
 * state kept in organizationRelations (HIDDEN, ACTIVE or IGNORED, and a relation value from 0 to
 * 100). Activate moves it to ACTIVE, discovering it first when hidden, then queues it for a task
 * and applies its modifiers scaled by the relation curve. Ignore reverses this and resigns the
 * current task. While the organization is ACTIVE, each relation change re-applies the modifiers.
 * SetModifiersDictionary must run before any activation, because ActivateModifiers reads the base
 * values from it. On load, LoadValues restores state and EvaluateOrganizationStateAfterLoad
 * applies the modifiers afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DLC.NGO
{
    [Serializable]
    public class Organization
    {
        /// <summary>
        /// Bounds of the relation value; the RelationWithPlayer setter clamps to them, and
        /// RelationWithPlayerNormalized divides by MAX_RELATION.
        /// </summary>
        public const float MIN_RELATION = 0;
        public const float MAX_RELATION = 100;

        public string organizationId;
        public string organizationName;
        
        public string organizationDescription;

        public int unignoreCooldown;
        public int unignoreApCost; //Placeholder, bo nie wiemy nic na temat AP. Brak działania w grze

        /// <summary>
        /// Days added to the timer's current day to set DayWhenNextTaskPickIsAvailable: after a
        /// resign, after a completion, and on activation.
        /// </summary>
        public int taskPickOnResignCooldown;
        public int taskPickOnCompleteCooldown;
        public int taskPickOnActivateCooldown;
        
        /// <summary>
        /// ActivateModifiers looks up the modifier source name through LanguageManager with this
        /// key.
        /// </summary>
        public string organizationNameKey = "ORGANIZATION_NAME";
        public string organizationDescriptionKey = "ORGANIZATION_DESC";

        /// <summary>
        /// Stays -1 until DiscoverOrganization stores the current day, or until a save is loaded.
        /// </summary>
        private int dayWhenActivated = -1;
        private string activeTaskId;
        /// <summary>
        /// Ids written to the save; on load, the matching tasks are removed from TaskList again.
        /// </summary>
        private List<string> finishedUniqueTasksIds = new List<string>();

        public Sprite organizationRepresentativeSprite;

        public bool isAppearEventRandom;
        public NgoEvent appearEvent;

        /// <summary>
        /// Built lazily by TaskList; always read it through that property.
        /// </summary>
        private List<OrganizationTask> tasksList;
        public List<NgoTaskData> taskDataList;

        /// <summary>
        /// Applied to the player while ACTIVE. Each activation overwrites their Value, so the
        /// unscaled values are kept in modifiersBaseValueDictionary.
        /// </summary>
        public List<EffectValue> organizationModifiers;
        public List<NgoEvent> triggeredEventsList;
        public List<NgoEvent> randomEventsList;
        public List<NgoEvent> ignoredOrganizationEventsList;

        /// <summary>
        /// Each manager contributes three event lists, which are registered by InitializeEvents and
        /// EnableOrganizationEvents.
        /// </summary>
        public List<NgoEventManager> eventManagers = new List<NgoEventManager>();

        public bool debugShowAvailableTaskCountOnPicks;

        /// <summary>
        /// May be null; ReloadView only reloads it when it is set.
        /// </summary>
        public UiOrganizationView OrganizationView { get; set; }

        /// <summary>
        /// Filled by SetModifiersDictionary. A lookup for a modifier that isn't here throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<EffectValue, float> modifiersBaseValueDictionary;

        /// <summary>
        /// Holds both the relation value and the state; most properties below read and write
        /// through it.
        /// </summary>
        public OrganizationRelations organizationRelations;
        
        [SerializeField]
        private AnimationCurve modifierValueFactorByRelationsAnimationCurve;

        /// <summary>
        /// Zwraca animcurve określające, o ile procent będą zwiększane modyfikatory związane z organizacjami. Value * [-100,100]
        /// </summary>
        public AnimationCurve ModifierValueFactorByRelationsAnimationCurve 
        {
            get 
            {
                // Created lazily so that Evaluate is never called on a null curve.
                if (modifierValueFactorByRelationsAnimationCurve == null)
                {
                    modifierValueFactorByRelationsAnimationCurve = new AnimationCurve();
                }
                return modifierValueFactorByRelationsAnimationCurve;
            }
            set
            {
                modifierValueFactorByRelationsAnimationCurve = value;
            }
        }

        public List<OrganizationTask> TaskList 
        {
            get 
            {
                // Built once. Each template's task flags are cleared, then copies are appended.
                // For example, two data assets with 3 and 2 tasks give a list of 5 copies. Later
                // edits only touch the copies.
                if (tasksList == null)
                {
                    tasksList = new List<OrganizationTask>();

                    foreach (var taskData in taskDataList)
                    {
                        foreach (var task in taskData.organizationTasks)
                        {
                            // This clears IsActive on the shared template tasks. The copies
                            // appended next are new objects from CreateCopy, which does not assign
                            // IsActive.
                            task.IsActive = false;
                        }

                        tasksList.AddRange(taskData.CreateCopy().organizationTasks);
                    }
                }

                return tasksList;
            }
        }
        public int DayWhenActivated 
        {
            get { return dayWhenActivated; }
            private set { dayWhenActivated = value; }
        }

        public List<string> FinishedUniqueTasksIds
        {
            get { return finishedUniqueTasksIds; }
        }

        public bool IsVisibleInEditor { get; set; }

        public bool IsModifiersSectionVisibleInEditor { get; set; }
        public bool IsTasksSectionVisibleInEditor { get; set; }
        public bool IsEventSectionVisibleInEditor { get; set; }
        public bool IsAppearEventVisibleInEditor { get; set; }

        int dayWhenUnignoreIsPossible;
        public int DayWhenUnignoreIsPossible 
        {
            get { return dayWhenUnignoreIsPossible; }
            set { dayWhenUnignoreIsPossible = value; }
        }

        int dayWhenNextTaskPickIsAvailable;
        public int DayWhenNextTaskPickIsAvailable
        {
            get { return dayWhenNextTaskPickIsAvailable; }
            private set { dayWhenNextTaskPickIsAvailable = value; }
        }

        public float RelationWithPlayerNormalized 
        {
            // For example, a relation of 50 gives 0.5, which is the input to the modifier curve.
            get { return organizationRelations.ParameterValue / MAX_RELATION; }
        }

        public float RelationWithPlayer
        {
            get
            {
                return organizationRelations.ParameterValue;
            }
            set
            {
                // When not ACTIVE, only decreases are applied. For example, an IGNORED
                // organization at 40 ignores a set to 45 but accepts 30.
                if (organizationRelations.OrganizationState != EOrganizationState.ACTIVE && organizationRelations.ParameterValue <= value)
                {
                    return;
                }
                // Clamped to the range, so 95 + 10 stores 100 and 5 - 20 stores 0.
                organizationRelations.ParameterValue = Mathf.Clamp(value, MIN_RELATION, MAX_RELATION);
                
                if(organizationRelations.OrganizationState == EOrganizationState.ACTIVE)
                {
                    // Re-applies the modifiers so their values follow the new relation factor.
                    ReloadModifiers();
                }
            } 
        }
        public EOrganizationState OrganizationState
        {
            get { return organizationRelations.OrganizationState; }
            set { organizationRelations.OrganizationState = value; }
        }
        
        public Organization()
        {
            // Lists start empty so that TaskList, SetModifiersDictionary and the event loops can
            // iterate without null checks.
            organizationModifiers = new List<EffectValue>();
            taskDataList = new List<NgoTaskData>();
            eventManagers = new List<NgoEventManager>();
        }
        
        public Organization(Organization copy)
        {
            // Copies only the names, keys, description, sprite and three lists. The new lists hold
            // the same element references. Other fields, such as organizationId,
            // organizationRelations and the cooldowns, keep their defaults.
            organizationName = copy.organizationName;
            organizationNameKey = copy.organizationNameKey;
            organizationDescription = copy.organizationDescription;
            organizationDescriptionKey = copy.organizationDescriptionKey;
            organizationRepresentativeSprite = copy.organizationRepresentativeSprite;
            organizationModifiers = new List<EffectValue>(copy.organizationModifiers);
            taskDataList = new List<NgoTaskData>(copy.taskDataList);
            eventManagers = new List<NgoEventManager>(copy.eventManagers);
        }

        /// <summary>
        /// State is set first; the relation is then restored as saved.
        /// </summary>
        public void LoadValues(OrganizationSavedState savedState)
        {
            OrganizationState = savedState.OrganizationState;

            foreach (string finishedUniqueTaskId in savedState.FinishedUniqueTasks)
            {
                // Reading TaskList here builds it before the removals. If an id matches no task,
                // Find returns null and Remove does nothing.
                TaskList.Remove(TaskList.Find(task => task.uniqueId == finishedUniqueTaskId));
            }
            
            if (OrganizationState == EOrganizationState.ACTIVE)
            {
                if (savedState.ActiveTask == null)
                {
                    // With no saved active task, the organization waits in the queue for a new
                    // one.
                    NgoTaskManager.Instance.OrganizationsAwaitingForNewTask.Add(this);
                }
                else
                {
                    // This task is the TaskList entry that OrganizationSavedState already found
                    // and filled with the saved values.
                    NgoTaskManager.Instance.LoadActiveTask(savedState.ActiveTask, this);
                }
            }

            if(OrganizationState != EOrganizationState.HIDDEN)
            {
                // Both ACTIVE and IGNORED re-register their events, because DiscoverOrganization
                // does not run on load.
                EnableOrganizationEvents();
            }

            DayWhenActivated = savedState.DayWhenActivated;
            // Set directly, not through RelationWithPlayer, so the saved value is kept in every
            // state; active modifiers are applied after the load.
            organizationRelations.ParameterValue = savedState.RelationWithPlayer;
            DayWhenNextTaskPickIsAvailable = savedState.DayWhenNextTaskPickIsAvailable;
            DayWhenUnignoreIsPossible = savedState.DayWhenUnignoreIsPossible;
            // Takes a new list, so later completions don't change the saved state's list.
            finishedUniqueTasksIds = new List<string>(savedState.FinishedUniqueTasks);

            ReloadView();
        }
        
        public void EvaluateOrganizationStateAfterLoad()
        {
            // Passes isLoadGame, which skips the two unit recruitment parameters.
            // ActivateModifierLateHack can apply such modifiers one at a time.
            if(OrganizationState == EOrganizationState.ACTIVE)
            {
                ActivateModifiers(true);
            }
        }
        
        public void InitializeEvents()
        {
            // Adds every event of each manager to the global event list. This is separate from
            // EnableOrganizationEvents, which fills the NGO trigger and random pools.
            foreach (var eventManager in eventManagers)
            {
                InitializeEvents(eventManager.triggeredEventsList);
                InitializeEvents(eventManager.randomEventsList);
                InitializeEvents(eventManager.ignoredOrganizationEventsList); 
            }
            
        }
        
        private void InitializeEvents(List<NgoEvent> eventsToInitialize)
        {
            EventManager eventManager = GlobalManager.Instance.events;

            foreach (NgoEvent ngoEvent in eventsToInitialize)
            {
                eventManager.AddEventToGlobalList(ngoEvent);
            }
        }
        
        public void ActivateModifierLateHack(EffectValue modifier)
        {
            // Works like one step of ActivateModifiers, but uses organizationName instead of the
            // localized key and always updates relations, whatever the parameter mapping.
            var globalPlayer = GlobalManager.Instance.Player;
            modifier.Value = modifiersBaseValueDictionary[modifier] * GetModifierFactorBasedOnRelations();
            modifier.Behaviour = EffectValue.EffBehaviour.resetOnEnd;
            modifier.AppyCreate(globalPlayer, null, null, organizationName, modifier.SpriteValue);
            modifier.ApplyStart(globalPlayer);
            GlobalManager.Instance.relations.UpdateRelation(true);
        }

        
        public void SetModifiersDictionary()
        {
            // Takes each modifier's current Value as its base. If it runs after an activation, the
            // base would already be scaled. A modifier listed twice makes Dictionary.Add throw.
            modifiersBaseValueDictionary = new Dictionary<EffectValue, float>();

            for (int i = 0; i < organizationModifiers.Count; i++)
            {
                modifiersBaseValueDictionary.Add(organizationModifiers[i], organizationModifiers[i].Value);
            }
        }

        public void DailyUpdate(bool isLastDayOfTheMonth, int currDay)
        {
           // Monthly loss while IGNORED. The setter accepts it because it is a decrease, and the
           // value stops at MIN_RELATION.
           if(isLastDayOfTheMonth && OrganizationState == EOrganizationState.IGNORED)
            {
                RelationWithPlayer -= NgoManager.Instance.RelationLossOnIgnore;
            }

            // The view is refreshed only while the NGO window is visible.
            if(UnityUiRoot.Instance.NgoMainWindow.IsWindowVisible)
            {
                ReloadView();
            }
        }

        public void ApplyTaskPickCooldown(bool isResignTask = false)
        {
            // For example, on day 120 with taskPickOnCompleteCooldown 10, the next pick becomes
            // available on day 130.
            DayWhenNextTaskPickIsAvailable = GlobalManager.Instance.timer.CurrTime + (isResignTask ? taskPickOnResignCooldown : taskPickOnCompleteCooldown);
        }

        public void CompletedUniqueTask(OrganizationTask uniqueTask)
        {
            // The id is kept for saving; removing the task from TaskList matches what LoadValues
            // does from the saved ids.
            finishedUniqueTasksIds.Add(uniqueTask.uniqueId);
            TaskList.Remove(uniqueTask);
        }
        public enum EOrganizationState
        {
            HIDDEN,
            ACTIVE,
            IGNORED
        }

        public void Activate()
        {
            // Does nothing when already ACTIVE. Coming from IGNORED skips discovery, because the
            // events were enabled earlier.
            if (organizationRelations.OrganizationState == EOrganizationState.ACTIVE)
            {
                return;
            }

            if(organizationRelations.OrganizationState == EOrganizationState.HIDDEN)
            {
                DiscoverOrganization();
            }

            organizationRelations.OrganizationState = EOrganizationState.ACTIVE;            

            // For example, activating on day 50 with taskPickOnActivateCooldown 5 makes the first
            // pick available on day 55.
            DayWhenNextTaskPickIsAvailable = GlobalManager.Instance.timer.CurrTime + taskPickOnActivateCooldown;

            NgoTaskManager.Instance.OrganizationsAwaitingForNewTask.Add(this);
            ActivateModifiers();
            ReloadView();
        }

        public void ReloadView()
        {
            if (OrganizationView != null)
            {
                OrganizationView.Reload();
            }
        }

        public void Ignore()
        {
            // Only an ACTIVE organization can be ignored; other states return unchanged.
            if(organizationRelations.OrganizationState != EOrganizationState.ACTIVE)
            {
                return;
            }

            organizationRelations.OrganizationState = EOrganizationState.IGNORED;
            DeactivateModifiers(true);
            // Unignore becomes possible after unignoreCooldown days from now.
            DayWhenUnignoreIsPossible = GlobalManager.Instance.timer.CurrTime + unignoreCooldown;

            ReloadView();

            NgoTaskManager.Instance.ResignTask(this, true);
        }

        internal void ReloadOrganization()
        {
            // Only ACTIVE organizations have modifiers applied, so the other states need nothing
            // here.
            switch (OrganizationState)
            {
                case EOrganizationState.ACTIVE:
                    ReloadModifiers();
                    break;
                default:
                    break;
            }
        }

        private void ReloadModifiers()
        {
            if(organizationRelations.OrganizationState != EOrganizationState.ACTIVE)
            {
                return;
            }

            // Ending all modifiers first and then re-applying them recomputes each one from its
            // base value and the current relation factor.
            DeactivateModifiers(true);
            ActivateModifiers();
        }

        private void ActivateModifiers(bool isLoadGame = false)
        {
            var globalPlayer = GlobalManager.Instance.Player;
            string name = LanguageManager.Instance.GetValue(organizationNameKey);
            foreach (var modifier in organizationModifiers)
            {
                //Highly illogical hack, but having to add and remove a unit payment modifier due to initialization order problem (ngo -> economy) is stupid. Ngo init is needed before economy.
                //This check will have to happen for every organization unit related modifier, odds are that if this hack will be expand, that list of parameters will get longer than 1 element.
                if (isLoadGame && (

                modifier.ParameterToModify == "UnitRecruitmentModifier" ||
                modifier.ParameterToModify == "NgoUnitRecruitmentModifier"
                ))
                {
                    continue;
                }

                // The value is the base times the curve at the normalized relation. For example,
                // base 10 and relation 60 give an input of 0.6; if the curve returns 1.2 there,
                // the value is 12.
                modifier.Value = modifiersBaseValueDictionary[modifier] * GetModifierFactorBasedOnRelations();
                modifier.Behaviour = EffectValue.EffBehaviour.resetOnEnd;
                modifier.AppyCreate(globalPlayer, null, null, name, modifier.SpriteValue);
                modifier.ApplyStart(globalPlayer);
                // Recalculates any player values that depend on this modifier's parameter.
                CheckForParameterUpdate(modifier.ParameterMapping);

            }
        }
        private void DeactivateModifiers(bool checkForParameterUpdate = true)
        {
            var globalPlayer = GlobalManager.Instance.Player;

            foreach (var modifier in organizationModifiers)
            {
                // Ends every modifier, including ones skipped during a load.
                modifier.ApplyEnd(globalPlayer);

                if (checkForParameterUpdate)
                {
                    CheckForParameterUpdate(modifier.ParameterMapping);
                }
            }
        }
        
        private void CheckForParameterUpdate(ParameterProvider.ParameterMappingType parameterTypeToCheck)
        {
            var globalPlayer = GlobalManager.Instance.Player;
            // Recalculates the GDP, the resources or the relations, depending on the mapping;
            // other mappings need no update. It runs once per modifier, so the same recalculation
            // can repeat.
            switch (parameterTypeToCheck)
            {
                case ParameterProvider.ParameterMappingType.PLAYER_MONEY:
                    globalPlayer.Economy.Money.RecalculateGdpFromBlock();
                    break;
                case ParameterProvider.ParameterMappingType.PLAYER_RESOURCES:
                    globalPlayer.Economy.NaturalResources.UpdateResources();
                    break;
                case ParameterProvider.ParameterMappingType.PLAYER_RELATION:
                    GlobalManager.Instance.relations.UpdateRelation(true);
                    break;
                default:
                    break;
            }
        }
        
        private void DiscoverOrganization()
        {
            // Records the first activation day, which is saved and restored by LoadValues.
            DayWhenActivated = GlobalManager.Instance.timer.CurrTime; 
            EnableOrganizationEvents();
        }

        private void EnableOrganizationEvents()
        {
            foreach (var eventManager in eventManagers)
            {
                // Event ids are stamped before the events enter the global pools, so each pooled
                // event carries this organization's id. Ignored-organization events also go to the
                // random pool.
                AddOrganizationIdToEvents(eventManager.ignoredOrganizationEventsList);
                AddOrganizationIdToEvents(eventManager.randomEventsList);
                AddOrganizationIdToEvents(eventManager.triggeredEventsList);

                GlobalManager.Instance.events.AddNgoTriggerEventsRange(eventManager.triggeredEventsList);
                GlobalManager.Instance.events.AddNgoRandomEventsRange(eventManager.randomEventsList);
                GlobalManager.Instance.events.AddNgoRandomEventsRange(eventManager.ignoredOrganizationEventsList);
            }
        }

        public float GetModifierFactorBasedOnRelations()
        {
            // Curve value at the normalized relation; the curve's own comment describes its range.
            return ModifierValueFactorByRelationsAnimationCurve.Evaluate(RelationWithPlayerNormalized);
        }

        private void AddOrganizationIdToEvents(List<NgoEvent> eventsList)
        {
            foreach (NgoEvent ngoEvent in eventsList)
            {
                ngoEvent.organizationId = organizationId;
            }
        }


    }
}
