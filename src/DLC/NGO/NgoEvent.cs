using System;

namespace DLC.NGO
{
    /// <summary>
    /// An event of an organization. Its effects and conditions use organizationId as their target.
    /// </summary>
    [Serializable]
    public class NgoEvent : WorldEvent
    {
        public string organizationId;
        // Once started, the NGO checks do not start it again.
        public bool applyOnlyOnce;
    }
}
