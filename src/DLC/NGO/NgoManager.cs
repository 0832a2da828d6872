using DLC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace DLC.NGO
{

    /// <summary>
    /// Singleton manager for NGOs; Initialize sets the static instance and Refresh rebuilds NGO
    /// events and registers the daily tick.
    /// </summary>
    [System.Serializable]
    public class NgoManager : MonoBehaviour, ITick, IInitializable
    {
        // The V key toggles NGOs only in the editor and development builds.
        void Update() {
#if UNITY_EDITOR || DEVELOPMENT_BUILD
            if (Input.GetKeyDown(KeyCode.V)) {
                IsNgoDisabled = !IsNgoDisabled;
                Debug.LogErrorFormat("IsNgoDisabled:{0}", IsNgoDisabled);
            }
#endif
        }

        /// <summary>
        /// Clears the NGO event lists before re-adding, so calling this again does not register
        /// appear events twice.
        /// </summary>
        public void Refresh()
        {
            EventManager eventManager = GlobalManager.Instance.events;
            eventManager.ClearNgoEventsLists();
            
            foreach(Organization organization in Organizations) {
                // Appear events are stamped with their owner's id here; the flag below makes each
                // one fire at most once.
                organization.appearEvent.organizationId = organization.organizationId;
                organization.appearEvent.applyOnlyOnce = true;
                
                if(organization.isAppearEventRandom) eventManager.AddNgoRandomEvent(organization.appearEvent);
                else eventManager.AddNgoTriggerEvent(organization.appearEvent);
            }
            // Common events are added after the per-organization appear events, into the same
            // cleared lists.
            InitializeEvents();
            InitializeOrganizations();
            
            // The task manager may not exist yet; when it does, its state is wiped and it is
            // registered with the timer again.
            if (NgoTaskManager.Instance != null) {
                NgoTaskManager.Instance.Clear();
                NgoTaskManager.Instance.StartNewGame();
            }
            // Registers this manager for CURR_DAY ticks, so Tick runs once per game day.
            GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
        }

        private void InitializeOrganizations()
        {
            foreach (Organization organization in Organizations)
            {
                organization.InitializeEvents();
            }
        }
        
        public event Action onOrganizationStateChange;
        
        public NgoTaskManager ngoTasks { get; set; }

        public const string IS_NGO_DISABLED_PREFS_KEY = "IS_NGO_DISABLED";
        
        /// <summary>
        /// Static, so it is shared by every instance; Tick in both managers returns early while it
        /// is true.
        /// </summary>
        public static bool IsNgoDisabled
        {
            get => isNgoDisabled;
            set => isNgoDisabled = value;
        }

        private static bool isNgoDisabled;
        private static NgoManager instance;
        private List<OrganizationTask> commonOrganizationTasks;
        public static bool isAnyOrganizationChanged;
        
        public static NgoManager Instance
        {
            get { return instance; }
        }

        public List<Organization> Organizations
        {
            get { return organizations; }
            set { organizations = value; }
        }

        public List<NgoEventManager> CommonOrganizationEvents
        {
            get { return commonOrganizationEvents; }
            set { commonOrganizationEvents = value; }
        }
        
        public int CheckNgoEventInterval
        {
            get { return checkNgoEventInterval; }
            set { checkNgoEventInterval = value; }
        }
        
        public int BaseChanceToNgoEvent
        {
            get { return baseChanceToNgoEvent; }
            set { baseChanceToNgoEvent = value; }
        }

        public int IntervalWithNgoEventDrawFail
        {
            get { return intervalWithNgoEventDrawFail; }
            set { intervalWithNgoEventDrawFail = value; }
        }

        public AnimationCurve OnEachDayWithoutNgoEventChanceIncreaseCurve
        {
            get { return onEachDayWithoutNgoEventChanceIncreaseCurve; }
            set { onEachDayWithoutNgoEventChanceIncreaseCurve = value; }
        }
        
        /// <summary>
        /// The curve is sampled at IntervalWithNgoEventDrawFail and truncated, so a curve value of
        /// 7.9 gives a bonus of 7.
        /// </summary>
        public int RandomEventDrawFailBonusChance
        {
            get { return (int)OnEachDayWithoutNgoEventChanceIncreaseCurve.Evaluate(IntervalWithNgoEventDrawFail); }
        }

        public int RelationLossOnIgnore
        {
            get { return relationLossOnIgnore; }
            set { relationLossOnIgnore = value; }
        }

        /// <summary>
        /// Built lazily on first read from commonOrganizationTasksData; the cached list is returned
        /// afterwards until the setter replaces it.
        /// </summary>
        public List<OrganizationTask> CommonOrganizationTasks
        {
            get
            {
                if (commonOrganizationTasks == null)
                {
                    commonOrganizationTasks = new List<OrganizationTask>();

                    foreach (NgoTaskData ngoTaskData in commonOrganizationTasksData)
                    {
                        foreach (OrganizationTask task in ngoTaskData.organizationTasks)
                        {
                            // Clears IsActive on the source tasks before they are copied into the
                            // cache.
                            task.IsActive = false;
                        }

                        commonOrganizationTasks.AddRange(ngoTaskData.CreateCopy().organizationTasks);
                    }
                }

                return commonOrganizationTasks;
            }
            set { commonOrganizationTasks = value; }
        }

        public List<NgoTaskData> CommonOrganizationTasksData
        {
            get { return commonOrganizationTasksData; }
            set { commonOrganizationTasksData = value; }
        }

        public string AreYouSureKey
        {
            get { return areYouSureKey; }
            set { areYouSureKey = value; }
        }

        public string DoYouWantToIgnoreKey
        {
            get { return doYouWantToIgnoreKey; }
            set { doYouWantToIgnoreKey = value; }
        }

        public string YouWillLoseKey
        {
            get { return youWillLoseKey; }
            set { youWillLoseKey = value; }
        }

        public string ActionPointsKey
        {
            get { return actionPointsKey; }
            set { actionPointsKey = value; }
        }

        public string DoYouWantToUnignoreKey
        {
            get { return doYouWantToUngnoreKey; }
            set { doYouWantToUngnoreKey = value; }
        }

        public string NoApKey
        {
            get { return noApKey; }
            set { noApKey = value; }
        }

        public Sprite NoApIcon
        {
            get { return noApIcon; }
            set { noApIcon = value; }
        }

        /// <summary>
        /// Must run before anything reads Instance; it also builds each organization's modifier
        /// dictionary.
        /// </summary>
        public void Initialize()
        {
            instance = this;

            foreach (Organization organization in Organizations)
            {
                organization.SetModifiersDictionary();
            }

            DontDestroyOnLoad(this);

            if (NgoTaskManager.Instance != null)
            {
                NgoTaskManager.Instance.Clear();
            }
        }
        
        [SerializeField] private List<Organization> organizations;
        [SerializeField] private List<NgoTaskData> commonOrganizationTasksData = new List<NgoTaskData>();
        [SerializeField] private int checkNgoEventInterval = 24;
        [SerializeField] private string areYouSureKey = "ARE_YOU_SURE";
        [SerializeField] private string doYouWantToIgnoreKey = "DO_YOU_WANT_TO_IGNORE";
        [SerializeField] private string youWillLoseKey = "YOU_WILL_LOSE";
        [SerializeField] private string doYouWantToUngnoreKey = "DO_YOU_WANT_TO_UNIGNORE";
        [SerializeField] private string actionPointsKey = "ACTION_POINTS";
        [SerializeField] private string noApKey = "NO_ACTION_POINTS";
        [SerializeField] private int relationLossOnIgnore;
        [SerializeField] private Sprite noApIcon;
        [SerializeField] private int baseChanceToNgoEvent;
        [SerializeField] private int intervalWithNgoEventDrawFail;
        [SerializeField] private AnimationCurve onEachDayWithoutNgoEventChanceIncreaseCurve = new AnimationCurve();

        [SerializeField] private List<NgoEventManager> commonOrganizationEvents = new List<NgoEventManager>();

        /// <summary>
        /// Daily tick. Each organization receives the current time and whether today is the last
        /// day of the month.
        /// </summary>
        public void Tick()
        {
            if (IsNgoDisabled){
                return;
            }

            Timer timer = GlobalManager.Instance.timer;

            foreach (Organization organization in Organizations) {
                organization.DailyUpdate(timer.CurrDayIsLastInTheMonth, timer.CurrTime);
            }
        }
        
        public void InitializeEvents()
        {
            foreach (NgoEventManager ngoEventManager in CommonOrganizationEvents)
            {
                GlobalManager.Instance.events.AddNgoTriggerEventsRange(ngoEventManager.triggeredEventsList);
                GlobalManager.Instance.events.AddNgoRandomEventsRange(ngoEventManager.randomEventsList);
            }
        }
        /// <summary>
        /// Returns an empty state object; the organization data is written by its GetObjectData
        /// during serialization.
        /// </summary>
        public NgoManagerState GetNgoManagerState()
        {
            return new NgoManagerState();
        }

        void OnDestroy()
        {
        }

        private static TimerLoop.Type timerLoopType = TimerLoop.Type.CURR_DAY;

        public void ReloadOrganizations()
        {
            foreach (Organization organization in Organizations)
            {
                organization.ReloadOrganization();
            }
        }

        #region SAVE LOAD

        /// <summary>
        /// Active tasks and the waiting list are cleared before organizations load, so state from
        /// the previous game does not carry over.
        /// </summary>
        public void LoadValues(NgoManagerState ngoManagerState)
        {
            if (NgoTaskManager.Instance != null)
            {
                NgoTaskManager.Instance.Clear();
            }

            foreach (Organization organization in Organizations)
            {
                // This returns null and logs an error when the save has no entry for an
                // organization; the null is then passed to LoadValues.
                OrganizationSavedState organizationState = ngoManagerState.GetOrganizationSavedState(organization.organizationId);
                organization.LoadValues(organizationState);
            }
        }

        
        /// <summary>
        /// Runs after LoadValues. Organization state is re-evaluated first, then relations are
        /// recomputed, then listeners are notified.
        /// </summary>
        public void FinishLoading()
        {
            foreach (Organization organization in Organizations)
            {
                organization.EvaluateOrganizationStateAfterLoad();
            }
        
            GlobalManager.Instance.relations.UpdateRelation(true);
        
            OrganizationChangedState();
        }

        #endregion

        /// <summary>
        /// Logs an error and returns when the id is unknown. On success it notifies listeners and
        /// sets the static changed flag.
        /// </summary>
        public void ActivateOrganization(string organizationId)
        {
            Organization organization = GetOrganization(organizationId);
            if (organization == null)
            {
                Debug.LogErrorFormat("Can't find organization:{0} to activate!", organizationId);
                return;
            }

            organization.Activate();
            OrganizationChangedState();
            isAnyOrganizationChanged = true;
        }

        /// <summary>
        /// An unknown id is ignored here without logging.
        /// </summary>
        public void IgnoreOrganization(string organizationId)
        {
            Organization organization = GetOrganization(organizationId);
            if (organization == null) return;

            organization.Ignore();
            OrganizationChangedState();
            isAnyOrganizationChanged = true;
        }

        public void OrganizationChangedState()
        {
            if (onOrganizationStateChange != null)
                onOrganizationStateChange();
        }

        public Organization GetOrganization(string organizationId)
        {
            return Organizations.Find(org => org.organizationId == organizationId);
        }

        public bool GetIsAnyOrganizationActive()
        {
            foreach (Organization organization in Organizations)
            {
                if (organization.OrganizationState == Organization.EOrganizationState.ACTIVE)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// When no organization has the given state, the list is empty and indexing it throws.
        /// </summary>
        public Organization GetRandomOrganizationByState(Organization.EOrganizationState organizationState)
        {
            List<Organization> organizationsList = Organizations.FindAll(organization => organization.OrganizationState == organizationState);
            return organizationsList[UnityEngine.Random.Range(0, organizationsList.Count)];
        }
        
        internal void CheckForPlayerRelationModifiersHack(List<EffectValue> organizationModifiers, Organization organization)
        {
            StartCoroutine(LateRelationsLoadHack(organizationModifiers, organization));
        }

        /// <summary>
        /// Waits 0.1 seconds so that player relations exist before the player-relation modifiers
        /// are applied. The other modifier types are skipped.
        /// </summary>
        IEnumerator LateRelationsLoadHack(List<EffectValue> organizationModifiers, Organization organization)
        {
            yield return new WaitForSeconds(0.1f);

            foreach (EffectValue effectValue in organizationModifiers)
            {
                if (effectValue.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_RELATION)
                {
                    organization.ActivateModifierLateHack(effectValue);
                }
            }

            GlobalManager.Instance.relations.UpdateRelation(true);
        }
    }
}
