/*
 * Writes one line into its Text: the localized name, the state, the relation with at most two
 * decimals (75 prints "75", 82.5 prints "82.5") and the active task's title.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DLC.NGO
{
    public class UiOrganizationView : MonoBehaviour
    {
        [SerializeField] private Text infoText;

        public Organization Organization { get; set; }

        /// <summary>
        /// Shows the organization's name, state, relation and active task.
        /// </summary>
        public void Reload()
        {
            OrganizationTask task;
            // TryGetValue leaves task null when the organization has no active task, which prints
            // as "-".
            NgoTaskManager.Instance.ActiveNgoTasksDictionary.TryGetValue(Organization, out task);
            infoText.text = string.Format("{0} | {1} | relation {2:0.##} | task: {3}", LanguageManager.Instance.GetValue(Organization.organizationNameKey),
                Organization.OrganizationState, Organization.RelationWithPlayer, task == null ? "-" : task.title);
        }
    }
}
