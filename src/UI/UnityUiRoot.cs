/*
 * Gives scripts one static access point to the UI. Awake stores this root in Instance, then
 * instantiates each prefab in windowsToSpawn, parents the copy under the root and calls its
 * OnSpawn. The four serialized windows are only read through properties, while
 * DebugEventStarterWindow can be set from outside.
 */
using System.Collections.Generic;
using DLC.NGO;
using UnityEngine;

/// <summary>
/// Root of the UI: the windows the scripts reach through Instance.
/// </summary>
public class UnityUiRoot : MonoBehaviour
{
    public static UnityUiRoot Instance { get; private set; }

    [SerializeField] private UiPopupWindow popupWindow;
    [SerializeField] private UiNgoTaskCompletePopup ngoTaskCompletePopup;
    [SerializeField] private UiNgoMainWindow ngoMainWindow;
    [SerializeField] private UiCircleMenu buildingInProvinceCircularMenu;
    // Created under the root when it starts; each window registers itself in OnSpawn.
    [SerializeField] private List<UiBaseWindow> windowsToSpawn = new List<UiBaseWindow>();

    public UiPopupWindow PopupWindow
    {
        get { return popupWindow; }
    }

    public UiNgoTaskCompletePopup NgoTaskCompletePopup
    {
        get { return ngoTaskCompletePopup; }
    }

    public UiNgoMainWindow NgoMainWindow
    {
        get { return ngoMainWindow; }
    }

    public UiCircleMenu BuildingInProvinceCircularMenu
    {
        get { return buildingInProvinceCircularMenu; }
    }

    public DebugEventStarterWindow DebugEventStarterWindow { get; set; }

    void Awake()
    {
        // Set before any window spawns, so code run from a window's OnSpawn can already reach
        // UnityUiRoot.Instance.
        Instance = this;

        foreach (UiBaseWindow windowPrefab in windowsToSpawn)
        {
            UiBaseWindow window = Instantiate(windowPrefab);
            // The parent is set before OnSpawn, so the window already sits under the root when it
            // sets itself up.
            window.transform.SetParent(transform);
            window.OnSpawn();
        }
    }
}
