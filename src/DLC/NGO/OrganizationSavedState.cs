/*
 * Saves and restores one organization's runtime values in a shared SerializationInfo. Every key
 * includes the organizationId, so several organizations fit in one info. SerializeOrganizationData
 * writes the values. The constructor reads them back with the same keys, finds the active task in
 * organization.TaskList and loads its saved values. Organization.LoadValues then applies the
 * result.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace DLC.NGO
{
    public class OrganizationSavedState
    {
        private const string DAY_WHEN_ACTIVATED = "DAY_WHEN_ACTIVATED_{0}";
        private const string ORGANIZATION_RELATIONS = "ORGANIZATION_RELATIONS_{0}";
        private const string DAY_WHEN_UNIGNORE_IS_POSSIBLE = "DAY_WHEN_UNIGNORE_IS_POSSIBLE_{0}";
        /// <summary>
        /// Day when next "StartNewTask" can be called.
        /// </summary>
        private const string DAY_WHEN_NEXT_TASK_PICK_IS_AVAILABLE = "DAY_WHEN_NEXT_TASK_PICK_IS_AVAILABLE_{0}";
        private const string FINISHED_UNIQUE_TASK_COUNT = "FINISHED_UNIQUE_TASK_COUNT_{0}";
        /// <summary>
        /// Both the read and the write pass the index first and the id second. For example, entry 0
        /// for organization "X" uses FINISHED_UNIQUE_TASK_ID_0_X.
        /// </summary>
        private const string FINISHED_UNIQUE_TASK_ID = "FINISHED_UNIQUE_TASK_ID_{0}_{1}";
        private const string ORGANIZATION_STATE = "ORGANIZATION_STATE_{0}";
        private const string ACTIVE_TASK = "ACTIVE_ORGANIZATION_TASK_{0}";
        private const string ACTIVE_TASK_ID = "ACTIVE_ORGANIZATION_TASK_ID_{0}";

        /// <summary>
        /// Points to an existing TaskList entry, not a new object. It is null when no task was
        /// saved or when the id matches no task.
        /// </summary>
        public OrganizationTask ActiveTask;

        public OrganizationSavedState(SerializationInfo info, StreamingContext context, Organization organization)
        {
            DayWhenActivated = info.GetInt32(string.Format(DAY_WHEN_ACTIVATED, organization.organizationId));
            // The relation is written as a float and read with GetInt32, so a fractional value
            // comes back rounded. For example, 42.6 is loaded as 43.
            RelationWithPlayer = info.GetInt32(string.Format(ORGANIZATION_RELATIONS, organization.organizationId));
            DayWhenUnignoreIsPossible = info.GetInt32(string.Format(DAY_WHEN_UNIGNORE_IS_POSSIBLE, organization.organizationId));
            DayWhenNextTaskPickIsAvailable = info.GetInt32(string.Format(DAY_WHEN_NEXT_TASK_PICK_IS_AVAILABLE, organization.organizationId));
            OrganizationState = (Organization.EOrganizationState)info.GetValue(string.Format(ORGANIZATION_STATE, organization.organizationId), typeof(Organization.EOrganizationState));
            // Empty when no task was active at save time.
            ActiveTaskID = info.GetString(string.Format(ACTIVE_TASK_ID, organization.organizationId));
            ActiveTask = organization.TaskList.Find(task => task.uniqueId == ActiveTaskID);

            if (ActiveTask != null)
            {
                // The saved task body is read into a temporary task and then loaded into the
                // runtime entry, so other references to that entry stay valid.
                OrganizationTask loadedActiveTask = new OrganizationTask();
                loadedActiveTask.DeserializeMe(string.Format(ACTIVE_TASK, organization.organizationId), 0, info);
                ActiveTask.LoadValues(loadedActiveTask);
            }

            FinishedUniqueTasks = new List<string>();
            // The count is read first; it decides how many id entries follow.
            int finishedUniqueTasksCount = info.GetInt32(string.Format(FINISHED_UNIQUE_TASK_COUNT, organization.organizationId));

            for (int i = 0; i < finishedUniqueTasksCount; i++)
            {
                string taskId = info.GetString(string.Format(FINISHED_UNIQUE_TASK_ID, i, organization.organizationId));
                FinishedUniqueTasks.Add(taskId);
            }
        }

        public int DayWhenActivated { get; set; }        
        public int RelationWithPlayer { get; set; }
        public int DayWhenUnignoreIsPossible { get; set; }
        public int DayWhenNextTaskPickIsAvailable { get; set; }
        public string ActiveTaskID { get; set; }
        public List<string> FinishedUniqueTasks { get; set; }
        public Organization.EOrganizationState OrganizationState { get; set; }

        /// <summary>
        /// Key order doesn't matter, since each value is found by its key. The active task body is
        /// written only when a task exists, matching the read side, which reads it only when the
        /// task is found.
        /// </summary>
        public static void SerializeOrganizationData(SerializationInfo info, StreamingContext context, Organization organization)
        {
            info.AddValue(string.Format(DAY_WHEN_ACTIVATED, organization.organizationId), organization.DayWhenActivated);
            info.AddValue(string.Format(ORGANIZATION_RELATIONS, organization.organizationId), organization.RelationWithPlayer);
            info.AddValue(string.Format(DAY_WHEN_UNIGNORE_IS_POSSIBLE, organization.organizationId), organization.DayWhenUnignoreIsPossible);
            info.AddValue(string.Format(DAY_WHEN_NEXT_TASK_PICK_IS_AVAILABLE, organization.organizationId), organization.DayWhenNextTaskPickIsAvailable);
            info.AddValue(string.Format(ORGANIZATION_STATE, organization.organizationId), organization.OrganizationState);

            OrganizationTask activeTask = null;
            // TryGetValue leaves activeTask null when the organization has no active task.
            NgoTaskManager.Instance.ActiveNgoTasksDictionary.TryGetValue(organization, out activeTask);

            string activeTaskID = activeTask == null ? string.Empty : activeTask.uniqueId;
            info.AddValue(string.Format(ACTIVE_TASK_ID, organization.organizationId), activeTaskID);

            if (activeTask != null)
            {
                activeTask.SerializeMe(string.Format(ACTIVE_TASK, organization.organizationId), 0, info);
            }

            List<string> tasksIds = organization.FinishedUniqueTasksIds;
            int finishedUniqueTaskCount = tasksIds.Count;
            info.AddValue(string.Format(FINISHED_UNIQUE_TASK_COUNT, organization.organizationId), finishedUniqueTaskCount);
            
            for (int i = 0; i < finishedUniqueTaskCount; i++)
            {
                info.AddValue(string.Format(FINISHED_UNIQUE_TASK_ID, i, organization.organizationId), tasksIds[i]);
            }
        }

    }
}
