/*
 * Serves as the relation parameter of one organization, holding its value through FloatParameter
 * together with its state. Most of its members are effects and conditions whose names match the
 * string constants; CanUseOrganizationTargetId checks field names against some of these constants.
 * Effect setters look up organizations through NgoManager or call NgoTaskManager, and their
 * getters return empty instances or zero. Condition methods compute a result and compare it with
 * their bool argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DLC.NGO
{
    [Serializable]
    public class OrganizationRelations : FloatParameter
    {
        private Organization.EOrganizationState organizationState;

        public const string IS_ORGANIZATION_TARGETED = "IsOrganizationTargeted";
        
        public const string IS_TASK_ACTIVE = "IsTaskActive";

        public const string ADD_RELATION_TO_RANDOM_ACTIVE_ORGANIZATION = "AddRelationToRandomActiveOrganization";
        public const string ADD_RELATION_TO_ACTIVE_ORGANIZATIONS = "AddRelationToActiveOrganizations";
        public const string ADD_ORGANIZATION_RELATIONS = "AddOrganizationRelations";
        public const string ACTIVATE_NGO_ORGANIZATION = "ActivateNgoOrganization";

        public const string IS_ANY_ORGANIZATION_ACTIVE = "IsAnyOrganizationActive";
        public const string IS_ANY_ORGANIZATION_IGNORED = "IsAnyOrganizationIgnored";
        public const string IS_ANY_ORGANIZATION_HIDDEN = "IsAnyOrganizationHidden";

        public OrganizationRelations(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) : base(mappingType, owner)
        {

        }

        /// <summary>
        /// Write-only effect: the setter activates the organization with the given TargetId; the
        /// private getter returns an empty instance.
        /// </summary>
        public PropertyWithTarget ActivateNgoOrganization
        {
            private get { return PropertyWithTarget.EmptyInstance; }
            set
            {
                NgoManager.Instance.ActivateOrganization(value.TargetId);
            }
        }

        public PropertyWithTarget IgnoreOrganization
        {
            get { return PropertyWithTarget.EmptyInstance; }
            set
            {
                NgoManager.Instance.IgnoreOrganization(value.TargetId);
            }
        }

        public FloatPropertyWithTarget AddOrganizationRelations
        {
            get { return FloatPropertyWithTarget.EmptyInstance; }
            set 
            {
                // The change goes through RelationWithPlayer, so it is clamped, and while the
                // organization is not ACTIVE only decreases apply.
                Organization organization = NgoManager.Instance.Organizations.Find(org => org.organizationId == value.TargetId);

                if (organization == null)
                {
                    Debug.LogError(string.Format("Nie ma organizacji o podanym id:{0}", value.TargetId));
                    return;
                }

                organization.RelationWithPlayer += value.Value;
            }
        }

        public float AddRelationToActiveOrganizations
        {
            get { return 0; }
            set
            {
                // Adds the value to each ACTIVE organization; the getter always returns 0.
                List<Organization> activeOrganizations = NgoManager.Instance.Organizations.FindAll(org => org.OrganizationState == Organization.EOrganizationState.ACTIVE);

                foreach (Organization organization in activeOrganizations)
                {
                    organization.RelationWithPlayer += value;
                }

            }
        }

        public FloatPropertyWithTarget AddRelationToRandomActiveOrganization
        {
            get { return FloatPropertyWithTarget.EmptyInstance; }
            set
            {
                // Looks up by TargetId and returns silently when no organization matches.
                Organization organization = NgoManager.Instance.Organizations.Find(org => org.organizationId == value.TargetId);

                if (organization == null)
                {
                    return;
                }

                // Value is scaled by MAX_RELATION, so a Value of 0.1 adds 10 relation.
                organization.RelationWithPlayer += value.Value*Organization.MAX_RELATION;
            }
        }

        public StringPropertyWithTarget SetNewTaskForOrganization 
        {
            get { return StringPropertyWithTarget.EmptyInstance; }
            set
            {
                Organization organization = NgoManager.Instance.Organizations.Find(org => org.organizationId == value.TargetId);

                if (organization == null)
                {
                    Debug.LogError(string.Format("Nie ma organizacji o podanym id:{0}", value.TargetId));
                    return;
                }

                // Sets the task whose id is in value.Value, with forceSelectTargets on.
                NgoTaskManager.Instance.SetTaskForOrganization(organization, value.Value, false, forceSelectTargets:true);
            }
        }

        /// <summary>
        /// Organization reads and writes its state through this property.
        /// </summary>
        public Organization.EOrganizationState OrganizationState { get; set; }

        [UseOrganizationId]
        [ConditionDescription(isArg2Hidden: true, isArg4Hidden:true)]
        public bool IsOrganizationTargeted(string targetedOrganizations, float uselessFloat, bool ignoreTargets, string organizationId)
        {
            bool result = false;

            // True when organizationId occurs within the targetedOrganizations string;
            // ignoreTargets then inverts the result. For example, with targets "X,Y" and id "Y",
            // the result is true, or false when ignoring targets.
            if (targetedOrganizations.Contains(organizationId))
            {
                result = true;
            }
            
            if(ignoreTargets)
            {
                result = !result;
            }

            return result;
            
        }
        
        /// <summary>
        /// The comparison is true while the cooldown runs. So hasCooldown == true matches until the
        /// next pick is available. It throws if the id is unknown.
        /// </summary>
        [UseOrganizationId]
        [ConditionDescription(isArg4Hidden:true)]
        public bool DoesOrganizationHasCooldownOnTasks(string uselessString, float uselessFloat, bool hasCooldown, string organizationId)
        {
            Organization organization = NgoManager.Instance.GetOrganization(organizationId);
            int currDay = GlobalManager.Instance.timer.CurrTime;

            // For example, on day 30 with the next pick on day 32 this gives true, so a
            // hasCooldown of true matches.
            bool result = currDay < organization.DayWhenNextTaskPickIsAvailable;

            return result == hasCooldown;
        }
       
        [ConditionDescription(isArg2Hidden:true, isArg4Hidden:true)]
        public bool IsTaskActive(string ngoTaskUniqueID, float uselessFloat, bool isActive)
        {
            // Compares NgoTaskManager's answer for the task id with isActive.
            bool result = NgoTaskManager.Instance.IsTaskActive(ngoTaskUniqueID);

            return result == isActive;
        }
        
        public static bool CanUseOrganizationTargetId(string fieldName)
        {
            // The five listed members act on all or on randomly chosen organizations rather than
            // one target, so they report false; every other name reports true.
            switch (fieldName)
            {
                case ADD_RELATION_TO_RANDOM_ACTIVE_ORGANIZATION:
                case ADD_RELATION_TO_ACTIVE_ORGANIZATIONS:
                case IS_ANY_ORGANIZATION_ACTIVE:
                case IS_ANY_ORGANIZATION_IGNORED:
                case IS_ANY_ORGANIZATION_HIDDEN:
                    return false;

                default:
                    return true;
            }
        }

        public bool IsAnyOrganizationActive
        {
            get 
            { 
                return GetIsAnyOrganizationInState(Organization.EOrganizationState.ACTIVE); 
            }
        }

        public bool IsAnyOrganizationHidden
        {
            get
            {
                return GetIsAnyOrganizationInState(Organization.EOrganizationState.HIDDEN);
            }
        }

        public bool IsAnyOrganizationIgnored
        {
            get
            {
                return GetIsAnyOrganizationInState(Organization.EOrganizationState.IGNORED);
            }
        }

        private bool GetIsAnyOrganizationInState(Organization.EOrganizationState organizationStateCondition)
        {
            NgoManager ngoManager = NgoManager.Instance;

            // With no NgoManager instance, each IsAny property returns false.
            if(ngoManager == null)
            {
                return false;
            }

            foreach (var organization in ngoManager.Organizations)
            {
                if(organization.OrganizationState == organizationStateCondition)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
