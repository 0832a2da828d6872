/*
 * Saves and restores NGO organization state through .NET ISerializable. Writing lets each
 * organization of NgoManager.Instance add its own entries to the shared SerializationInfo. Reading
 * builds one OrganizationSavedState per organization from that info, keyed by organization id.
 * Both directions walk the live manager's organization list, so NgoManager.Instance must be set
 * and hold the same organizations when a save is read. NgoManager.LoadValues then looks each state
 * up by id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DLC.NGO
{
    [System.Serializable]
    public class NgoManagerState : ISerializable
    {

        public NgoManagerState()
        {

        }

        public NgoManagerState(SerializationInfo info, StreamingContext context)
        {
            NgoManager ngoManager = NgoManager.Instance;

            organizationsSavedStates = new Dictionary<string, OrganizationSavedState>();

            foreach (Organization organization in ngoManager.Organizations)
            {
                OrganizationSavedState organizationSavedState = new OrganizationSavedState(info, context, organization);
                // Dictionary.Add throws if two organizations share an id.
                organizationsSavedStates.Add(organization.organizationId, organizationSavedState);
            }
        }
        
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            NgoManager ngoManager = NgoManager.Instance;

            foreach (Organization organization in ngoManager.Organizations)
            {
                OrganizationSavedState.SerializeOrganizationData(info, context, organization);
            }
        }
        
        public OrganizationSavedState GetOrganizationSavedState(String organizationId)
        {
            OrganizationSavedState organizationSavedState = null;
            if (!organizationsSavedStates.TryGetValue(organizationId, out organizationSavedState))
            {
                UnityEngine.Debug.LogError($"Getting Organization Saved Data from organizationId: {organizationId} was failed");
            }

            return organizationSavedState;
        }

        Dictionary<String, OrganizationSavedState> organizationsSavedStates;
    }
}
