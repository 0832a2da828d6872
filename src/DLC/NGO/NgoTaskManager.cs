/*
 * Tracks at most one active task per organization and hands out new tasks on a daily tick. Tick
 * runs once StartNewGame has registered the manager. It first completes any active task of an
 * ACTIVE organization whose conditions are met, which sets a pick cooldown and queues that
 * organization. It then tries to pick a task for each queued organization whose cooldown day has
 * passed. A pick draws at random from the organization's own tasks plus NgoManager's common tasks,
 * keeping only those CanTaskBeChosen accepts, while resigning and Clear change the same dictionary
 * and queue.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace DLC.NGO
{
    public class NgoTaskManager : MonoBehaviour, ITick, ISerializable
    {
        private static NgoTaskManager instance;

        public static NgoTaskManager Instance
        {
            get => instance;
            private set => instance = value;
        }

        /// <summary>
        /// Dictionary.Add throws when the organization already has a task, so PickNewTask and
        /// SetTaskForOrganization remove the previous entry before SetPickedTask adds one.
        /// </summary>
        public Dictionary<Organization, OrganizationTask> ActiveNgoTasksDictionary => activeNgoTasksDictionary;
        private Dictionary<Organization, OrganizationTask> activeNgoTasksDictionary = new Dictionary<Organization, OrganizationTask>();

        public List<Organization> OrganizationsAwaitingForNewTask
        {
            get => organizationsAwaitingForNewTask;
            private set => organizationsAwaitingForNewTask = value;
        }

        [SerializeField] private string youWillLoseOnTaskResignKey = "YOU_WILL_LOSE_ON_TASK_RESIGN";
        [SerializeField] private string doYouWantResignKey = "DO_YOU_WANT_TO_RESIGN";
        [SerializeField] private string relationKey = "RELATION";
        [SerializeField] private string newNgoTaskKey = "NEW_NGO_TASK";

        private List<Organization> organizationsAwaitingForNewTask;

        public static TimerLoop.Type timerLoopType = TimerLoop.Type.CURR_DAY;

        public NgoTaskManager()
        {
        }

        public NgoTaskManager(SerializationInfo info, StreamingContext contex)
        {
        }

        void Awake()
        {
            activeNgoTasksDictionary = new Dictionary<Organization, OrganizationTask>();
            OrganizationsAwaitingForNewTask = new List<Organization>();
            // A newer instance replaces an older one: the old one is taken off the daily timer and
            // its game object is destroyed at once, so only one instance ticks.
            if (Instance != null)
            {
                GlobalManager.Instance.timer.ReleaseObjectToUpdate(Instance, timerLoopType);
                DestroyImmediate(Instance.gameObject);
            }
            DontDestroyOnLoad(this);

            Instance = this;
        }
        
        public void StartNewGame()
        {
            // NgoManager.Refresh calls this after Clear; from then on Tick runs once per game day.
            GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
        }
        
        /// <summary>
        /// The caller's list is emptied, then filled with the tasks of every data asset.
        /// </summary>
        public static void TransferTaskDataToTaskList(List<NgoTaskData> dataList, List<OrganizationTask> taskList)
        {
            taskList.Clear();
            foreach (NgoTaskData ngoTaskData in dataList)
            {
                taskList.AddRange(ngoTaskData.organizationTasks);
            }
        }

        /// <summary>
        /// Searches each organization's own task list in list order and returns the first match;
        /// only then are the common tasks searched. Returns null when no id matches.
        /// </summary>
        public Task GetTask(string taskUniqueID)
        {
            Task task = null;

            List<Organization> organizations = NgoManager.Instance.Organizations;
            foreach (Organization organization in organizations)
            {
                task = organization.TaskList.Find(t => t.uniqueId == taskUniqueID);
                if (task != null) return task;
            }
            if (task == null) task = NgoManager.Instance.CommonOrganizationTasks.Find(t => t.uniqueId == taskUniqueID);

            return task;
        }
        
        public void Tick()
        {
            // Does nothing without the NGO DLC, before NgoManager exists, or while NGOs are
            // disabled.
            if (!DlcManager.IsDlcAvailable(DlcManager.EDlcType.NGO) || NgoManager.Instance == null || NgoManager.IsNgoDisabled)
            {
                return;
            }

                   
            Int32 currTime = GlobalManager.Instance.timer.CurrTime;
            // ToList copies the entries because TaskCompleted removes from the dictionary inside
            // this loop.
            foreach (var activeNgoTask in ActiveNgoTasksDictionary.ToList())
            {
                OrganizationTask task = activeNgoTask.Value;
                Organization organization = activeNgoTask.Key;

                // Tasks of organizations that are not ACTIVE stay assigned but are not checked.
                if (organization.OrganizationState != Organization.EOrganizationState.ACTIVE) continue;
                if (task.CheckConditions(GlobalManager.Instance.Player)) TaskCompleted(organization, task);
            }

            // Iterates over a copy because both branches remove items. An ignored organization is
            // removed and gets no task.
            foreach (var org in OrganizationsAwaitingForNewTask.ToArray())
            {
                // An organization whose cooldown day has not come, or for which PickNewTask finds
                // nothing, stays queued and is tried again on the next tick.
                if (org.OrganizationState == Organization.EOrganizationState.IGNORED) OrganizationsAwaitingForNewTask.Remove(org);
                else if (currTime >= org.DayWhenNextTaskPickIsAvailable && PickNewTask(org)) OrganizationsAwaitingForNewTask.Remove(org);
            }
        }

        /// <summary>
        /// Returns false, leaving the organization without a task, when no candidate passes
        /// CanTaskBeChosen; the previous entry is removed from the dictionary first either way.
        /// Example: with 3 own tasks and 5 common tasks of which 2 pass, Random.Range(0, 2) gives
        /// index 0 or 1, since the int overload excludes its upper bound.
        /// </summary>
        public bool PickNewTask(Organization organization)
        {
            OrganizationTask currentTask;
            if (ActiveNgoTasksDictionary.TryGetValue(organization, out currentTask))
            {
                ActiveNgoTasksDictionary.Remove(organization);
            }

            //creating task list with common tasks and specific organization tasks
            List<OrganizationTask> tasksList = new List<OrganizationTask>(organization.TaskList);
            tasksList.AddRange(NgoManager.Instance.CommonOrganizationTasks);

            List<OrganizationTask> availableTasksList = GetAvailableTasks(tasksList);
            Int32 numberOfAvailableTasks = availableTasksList.Count;
            
            if (numberOfAvailableTasks == 0) return false;

            if (numberOfAvailableTasks > 1 && currentTask != null) tasksList.Remove(currentTask);

            OrganizationTask pickedTask = availableTasksList[UnityEngine.Random.Range(0, numberOfAvailableTasks)];

            // A null entry in a task list is reported as an exception naming the organization.
            if (pickedTask == null)
            {
                String message = $"task dla organizacji: {organization.organizationName} jest nullem!";
                throw new NullReferenceException(message);
            }

            SetPickedTask(pickedTask, organization);
            
            return true;
        }

        /// <summary>
        /// Assigns a specific task by id, as when restoring a save. The old task is marked inactive
        /// and removed first, so an unknown id leaves the organization with no task. With
        /// forceSelectTargets a target player is chosen before conditions are checked.
        /// </summary>
        public void SetTaskForOrganization(Organization organization, string taskId, bool isLoadGame, bool forceSelectTargets, Int32 TargetPlayerId = -1, String TargetProvinceId = "")
        {            
            OrganizationTask replacedTask;
            if (ActiveNgoTasksDictionary.TryGetValue(organization, out replacedTask)) replacedTask.IsActive = false;
            ActiveNgoTasksDictionary.Remove(organization);
            
            //creating task list with common tasks and specific organization tasks
            List<OrganizationTask> tasksList = new List<OrganizationTask>(organization.TaskList);
            tasksList.AddRange(NgoManager.Instance.CommonOrganizationTasks);

            OrganizationTask findTask = tasksList.Find(task => { return task.uniqueId == taskId; });
            if(findTask == null) return;
                       
            if(forceSelectTargets)
                findTask.SelectTargetPlayer(GlobalManager.Instance.Player, findTask.TargetPlayerSelectionId);

            findTask.CheckConditions(GlobalManager.Instance.Player);

            SetPickedTask(findTask, organization, isLoadGame, TargetPlayerId, TargetProvinceId);
        }

        /// <summary>
        /// Loads the task's localized text, marks it active and stores it; a null task is ignored.
        /// The organization must have no active task here, or Add throws.
        /// </summary>
        public void SetPickedTask(OrganizationTask pickedTask, Organization organization, 
            bool isLoadGame = false,Int32 TargetPlayerId = -1, String TargetProvinceId = "", float targetValue = -1)
        {
            if (pickedTask == null)
            {
                return;
            }

            pickedTask.LoadLocalization();
            pickedTask.IsActive = true;

            ActiveNgoTasksDictionary.Add(organization, pickedTask);

            // A task restored from a save keeps its saved target and comes back without a
            // notification.
            if (isLoadGame) pickedTask.SelectTargetPlayer(GlobalManager.Instance.Player, TargetPlayerId);
            else ShowNotification(pickedTask.title);

            // Sets NgoManager's shared changed flag and refreshes the organization's view.
            NgoManager.isAnyOrganizationChanged = true;
            organization.ReloadView();
        }

        /// <summary>
        /// Puts a loaded task back without changing IsActive, localization, targets or
        /// notifications. Add throws if the organization already holds a task.
        /// </summary>
        public void LoadActiveTask(OrganizationTask loadedTask, Organization organization)
        {
            
            ActiveNgoTasksDictionary.Add(organization, loadedTask);

            organization.ReloadView();
        }

        private void ShowNotification(String taskTitle)
        {
            NotificationCenter notificationCenter = GlobalManager.Instance.notificationCenter;
            // The hint pairs the newNgoTaskKey text with the task title. The sound plays only when
            // a sound manager exists.
            HintNotification hintNotification = new HintNotification(newNgoTaskKey, taskTitle, null);
            notificationCenter.PushNotification(hintNotification);
           
            SoundsManager soundsManager = GlobalManager.Instance.SoundManager;
            if (soundsManager != null) soundsManager.PlaySound(soundsManager.NewTaskSound);
        }

        /// <summary>
        /// Does nothing when the organization has no active task or a popup is already visible. A
        /// normal resign asks for confirmation first. A resign on ignore runs the same action at
        /// once but skips the relation loss, cooldown and requeue, so an ignored organization gets
        /// no new task.
        /// </summary>
        public void ResignTask(Organization organization, bool isResignOnIgnore = false)
        {
            LanguageManager lm = LanguageManager.Instance;
            OrganizationTask taskToResign = null;

            if (!ActiveNgoTasksDictionary.TryGetValue(organization, out taskToResign) || UnityUiRoot.Instance.PopupWindow.IsWindowVisible) {
                return;
            }

            // Example: with relationLossOnResign 5 the text is the localized lose phrase, then 5,
            // then the localized relation word, separated by spaces.
            string relationLossText =
                $"{lm.GetValue(youWillLoseOnTaskResignKey)} {taskToResign.relationLossOnResign} {lm.GetValue(relationKey)}";

            Action onResignAction = delegate
            {
                taskToResign.IsActive = false;
                if (!isResignOnIgnore)
                {
                    organization.RelationWithPlayer -= taskToResign.relationLossOnResign;
                    organization.ApplyTaskPickCooldown(isResignTask: true);
                    // Queued so Tick can pick a replacement once the cooldown from
                    // ApplyTaskPickCooldown has passed.
                    OrganizationsAwaitingForNewTask.Add(organization);
                }

                ActiveNgoTasksDictionary.Remove(organization);
                organization.ReloadView();
            };

            if (!isResignOnIgnore)
            {
                UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(onResignAction, null, lm.GetValue(doYouWantResignKey), relationLossText,
                UiPopupSetupManager.PopupType.taskRefuse, true);
            }
            else
            {
                onResignAction.Invoke();
            }
        }

        /// <summary>
        /// Removes matching tasks from the organization's own list only. Common tasks and any
        /// active entry in the dictionary are left as they are.
        /// </summary>
        public void RemoveTasks(Organization organization, List<String> tasksIds)
        {
            organization.TaskList.RemoveAll(task => tasksIds.Contains(task.uniqueId));
        }
        
        /// <summary>
        /// Order of steps: the task is removed and marked inactive, the completion window is shown,
        /// the reward is applied, a unique task is reported to the organization, then the cooldown
        /// is set and the organization is queued for a new pick.
        /// </summary>
        public void TaskCompleted(Organization organization, OrganizationTask completedTask)
        {
            activeNgoTasksDictionary.Remove(organization);

            completedTask.IsActive = false;

            UnityUiRoot.Instance.NgoTaskCompletePopup.ShowTaskCompleteWindow(completedTask, organization);

            completedTask.ApplyRewardFormTask(organization);

            if (completedTask.isUnique)
            {
                organization.CompletedUniqueTask(completedTask);
            }

            organization.ApplyTaskPickCooldown();
            OrganizationsAwaitingForNewTask.Add(organization);
        }

        private List<OrganizationTask> GetAvailableTasks(List<OrganizationTask> tasksList)
        {
            List<OrganizationTask> availableTasksList = new List<OrganizationTask>();
            foreach (OrganizationTask ngoTask in tasksList)
            {
                if (CanTaskBeChosen(ngoTask))
                {
                    availableTasksList.Add(ngoTask);
                }
            }

            return availableTasksList;
        }


        public bool IsTaskActive(string taskUniqueId)
        {
            foreach (KeyValuePair<Organization, OrganizationTask> activeTask in ActiveNgoTasksDictionary)
            {
                if (activeTask.Value.uniqueId == taskUniqueId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A task is offered only when it suits the player's country if it is country-specific, is
        /// not active, has reached its available day, meets its trigger conditions, and does not
        /// already have its completion conditions met. Target selection and condition setup run
        /// even for tasks that the last check rejects.
        /// </summary>
        private bool CanTaskBeChosen(OrganizationTask task)
        {
            GlobalPlayer player = GlobalManager.Instance.Player;
            // && binds tighter than ||, so the country comparison only applies when
            // specificForCountry is set.
            if (task.specificForCountry && player.Country.id != task.specificCountrytId || task.IsActive || task.DayWhenBeAviable > GlobalManager.Instance.timer.GetCurentTime())
            {
                return false;
            }

            task.SelectTargetPlayer(player, task.TargetPlayerSelectionId);

            if (!task.CheckTriggerConditions(player))
            {
                return false;
            }

            task.SetupConditions(player);

            if (task.CheckConditions(player))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// NgoManager calls this in Initialize, Refresh and LoadValues, so both collections start
        /// empty before state is rebuilt.
        /// </summary>
        public void Clear()
        {
            if (activeNgoTasksDictionary != null)
            {
                activeNgoTasksDictionary.Clear();
            }

            activeNgoTasksDictionary = new Dictionary<Organization, OrganizationTask>();

            if (OrganizationsAwaitingForNewTask != null)
            {
                OrganizationsAwaitingForNewTask.Clear();
            }

            OrganizationsAwaitingForNewTask = new List<Organization>();
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
