using System.Collections.Generic;
using UnityEngine;

namespace DLC.NGO
{
    /// <summary>
    /// Asset that holds a set of NGO events.
    /// </summary>
    public class NgoEventManager : ScriptableObject
    {
        public List<NgoEvent> triggeredEventsList = new List<NgoEvent>();
        public List<NgoEvent> randomEventsList = new List<NgoEvent>();
        public List<NgoEvent> ignoredOrganizationEventsList = new List<NgoEvent>();
    }
}
