/*
 * Fills the Text with the organization's localized name and the task title, as "Name: title", then
 * shows the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DLC.NGO
{
    public class UiNgoTaskCompletePopup : UiBaseWindow
    {
        [SerializeField] private Text taskText;

        public void ShowTaskCompleteWindow(OrganizationTask task, Organization organization)
        {
            taskText.text = string.Format("{0}: {1}", LanguageManager.Instance.GetValue(organization.organizationNameKey), task.title);
            Show();
        }
    }
}
