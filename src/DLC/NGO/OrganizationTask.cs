/*
 * Extends Task for NGO organizations with a uniqueness flag and relation changes on completion or
 * resign. CreateCopy and CopyValuesFrom copy the same fields: text keys, rewards, targeting, and
 * the condition lists through PropertyCondition.CopyConditions. This lets runtime tasks be built
 * from template assets or refreshed in place. ApplyRewardFormTask raises the organization's
 * relation and triggers the win event when that event exists. The serialization overrides only
 * call the base class.
 */
using System;
using System.Runtime.Serialization;
using DLC.NGO;
using UnityEngine;
using ProjectUV;

namespace DLC.NGO
{
    [Serializable]
    public class OrganizationTask : Task
    {
        public bool isUnique;
        /// <summary>
        /// Applied through RelationWithPlayer, so the gain takes effect only while the organization
        /// is ACTIVE, and it is clamped to 100.
        /// </summary>
        public int relationGainOnComplete;
        public int relationLossOnResign;
        public bool isSetCorrectly;

        public bool IsVisibleInEditor { get; set; }
        public bool AreTriggerConditionsVisibleInEditor { get; set; }
        public bool AreSuccessConditionsVisibleInEditor { get; set; }

        /// <summary>
        /// Used by CreateCopy and by OrganizationSavedState before DeserializeMe fills the task.
        /// </summary>
        public OrganizationTask()
        { }
        public void ApplyRewardFormTask(Organization organization)
        {
            organization.RelationWithPlayer += relationGainOnComplete;
            EventManager eventManager = GlobalManager.Instance.events;
            WorldEvent baseEvent = eventManager.GetEventById(eventIdWhenWin);
            // The event is triggered only when the id resolves to an event.
            if(baseEvent != null)
            {
                // The delay is max(0, eventStartDelay) + 1. For example, -3 gives 1 and 4 gives 5.
                // The event targets the player's country.
                eventManager.TriggerEvent(eventIdWhenWin, GlobalManager.Instance.Player.Country.id, Mathf.Max(0, eventStartDelay) + 1, true);
            }
        }

        public OrganizationTask CreateCopy()
        {
            // Each call gives a new instance. IsActive and the editor visibility flags are not
            // assigned, so the copy keeps the values of a new OrganizationTask.
            OrganizationTask newTask = new OrganizationTask();
            newTask.uniqueId = this.uniqueId;
            newTask.title = this.title;
            newTask.titlenKey = this.titlenKey;
            newTask.desctiption = this.desctiption;
            newTask.desctiptionKey = this.desctiptionKey;
            newTask.eventIdWhenWin = this.eventIdWhenWin;
            newTask.eventStartDelay = this.eventStartDelay;
            newTask.isSetCorrectly = this.isSetCorrectly;

            newTask.scoreWhenWin = this.scoreWhenWin;
            newTask.scoreWhenResign = this.scoreWhenResign;
            newTask.moneyWhenWin = this.moneyWhenWin;
            newTask.actionPointsWhenWin = this.actionPointsWhenWin;
            newTask.warmongerWhenWin = this.warmongerWhenWin;
            newTask.eventStartDelay = this.eventStartDelay;
            newTask.eventIdWhenWin = this.eventIdWhenWin;

            newTask.TutorialToShow = this.TutorialToShow;
            newTask.DisableResign = this.DisableResign;
            newTask.ShowTasksWindow = this.ShowTasksWindow;
            newTask.specificForCountry = this.specificForCountry;
            newTask.specificCountrytId = this.specificCountrytId;

            newTask.TargetPlayerSelection = this.TargetPlayerSelection;
            newTask.TargetPlayerSelectionId = this.TargetPlayerSelectionId;
            newTask.TargetProvinceSelection = this.TargetProvinceSelection;
            newTask.ExcludeCapitalProvinceSelection = this.ExcludeCapitalProvinceSelection;
            newTask.TargetProvinceSelection = this.TargetProvinceSelection;

            // The condition lists are copied with CopyConditions rather than shared with the
            // source.
            newTask.conditions = PropertyCondition.CopyConditions<PropertyTaskCondition>(this.conditions);
            newTask.triggerConditions = PropertyCondition.CopyConditions<PropertyTaskCondition>(this.triggerConditions);
            newTask.isUnique = this.isUnique;
            newTask.relationGainOnComplete = this.relationGainOnComplete;
            newTask.relationLossOnResign = this.relationLossOnResign;


            return newTask;
        }

        public void CopyValuesFrom(OrganizationTask source)
        {
            // Uses the same fields as CreateCopy but writes into this instance, so collections and
            // dictionaries that hold this task keep a valid reference.
            this.uniqueId = source.uniqueId;
            this.title = source.title;
            this.titlenKey = source.titlenKey;
            this.desctiption = source.desctiption;
            this.desctiptionKey = source.desctiptionKey;
            this.eventIdWhenWin = source.eventIdWhenWin;
            this.eventStartDelay = source.eventStartDelay;
            this.isSetCorrectly = source.isSetCorrectly;

            this.scoreWhenWin = source.scoreWhenWin;
            this.scoreWhenResign = source.scoreWhenResign;
            this.moneyWhenWin = source.moneyWhenWin;
            this.actionPointsWhenWin = source.actionPointsWhenWin;
            this.warmongerWhenWin = source.warmongerWhenWin;
            this.eventStartDelay = source.eventStartDelay;
            this.eventIdWhenWin = source.eventIdWhenWin;

            this.TutorialToShow = source.TutorialToShow;
            this.DisableResign = source.DisableResign;
            this.ShowTasksWindow = source.ShowTasksWindow;
            this.specificForCountry = source.specificForCountry;
            this.specificCountrytId = source.specificCountrytId;

            this.TargetPlayerSelection = source.TargetPlayerSelection;
            this.TargetPlayerSelectionId = source.TargetPlayerSelectionId;
            this.TargetProvinceSelection = source.TargetProvinceSelection;
            this.ExcludeCapitalProvinceSelection = source.ExcludeCapitalProvinceSelection;
            this.TargetProvinceSelection = source.TargetProvinceSelection;

            this.conditions = PropertyCondition.CopyConditions<PropertyTaskCondition>(source.conditions);
            this.triggerConditions = PropertyCondition.CopyConditions<PropertyTaskCondition>(source.triggerConditions);
            this.isUnique = source.isUnique;
            this.relationGainOnComplete = source.relationGainOnComplete;
            this.relationLossOnResign = source.relationLossOnResign;
        }

        public override void SerializeMe(string tag, int index, SerializationInfo info)
        {
            // Delegates wholly to Task and adds no entries of its own.
            base.SerializeMe(tag, index, info);
        }

        public override void DeserializeMe(string tag, int index, SerializationInfo info)
        {
            base.DeserializeMe(tag, index, info);
        }
    }
}
