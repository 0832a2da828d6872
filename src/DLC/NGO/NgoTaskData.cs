/*
 * Holds organization tasks as a ScriptableObject asset. CreateCopy builds a new instance whose
 * list holds a fresh copy of each task, made by OrganizationTask.CreateCopy, so the asset's own
 * tasks stay unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DLC.NGO
{
    public class NgoTaskData : ScriptableObject
    {
        public List<OrganizationTask> organizationTasks;

        public NgoTaskData CreateCopy()
        {
            NgoTaskData newTask = ScriptableObject.CreateInstance<NgoTaskData>();
            newTask.organizationTasks = new List<OrganizationTask>();
            foreach (OrganizationTask uniqueTask in organizationTasks)
            {
                newTask.organizationTasks.Add(uniqueTask.CreateCopy());
            }

            return newTask;
        }
    }
}
