/*
 * Rebuilds its children on every Show. Old children are detached and destroyed, then each
 * organization gets an activated copy of the view template, linked to it both ways and reloaded.
 * Afterwards NgoManager's state-change event calls ReloadView on every organization.
 */
using UnityEngine;

namespace DLC.NGO
{
    /// <summary>
    /// Shows a view per organization, reloaded when an organization changes state.
    /// </summary>
    public class UiNgoMainWindow : UiBaseWindow
    {
        [SerializeField] private UiOrganizationView organizationViewPrefab;

        public override void Show()
        {
            base.Show();

            while (transform.childCount > 0)
            {
                Transform child = transform.GetChild(0);
                // Detached first because Destroy takes effect only at the end of the frame;
                // otherwise childCount never drops and the loop never ends.
                child.SetParent(null);
                Destroy(child.gameObject);
            }

            foreach (Organization organization in NgoManager.Instance.Organizations)
            {
                UiOrganizationView view = Instantiate(organizationViewPrefab);
                view.transform.SetParent(transform);
                view.gameObject.SetActive(true);
                view.Organization = organization;
                organization.OrganizationView = view;
                view.Reload();
            }

            // Removed, then added, so repeated Shows keep a single handler.
            NgoManager.Instance.onOrganizationStateChange -= ReloadViews;
            NgoManager.Instance.onOrganizationStateChange += ReloadViews;
        }

        private void ReloadViews()
        {
            foreach (Organization organization in NgoManager.Instance.Organizations)
            {
                organization.ReloadView();
            }
        }
    }
}
