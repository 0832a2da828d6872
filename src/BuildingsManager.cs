/*
 * Holds the buildings a province can offer and their effect settings, finds entries by id or
 * effect type, and rebuilds the circular building menu. SpawnMenu clears the menu's children, adds
 * one inactive button per available building, then has the menu lay them out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingsManager : MonoBehaviour
{
    [SerializeField]
    private ProvinceBuildingCircleButton menuButtonPrefab;
    [SerializeField]
    private UiCircleBuildingAtProvince buildingInCircleMenuPrefab;
    [SerializeField, HideInInspector]
    private List<ProvinceBuilding> availableBuildings = new List<ProvinceBuilding> ();
    [HideInInspector, SerializeField]
    private List<ProvinceBuildingEffectSettings> effectSettings = new List<ProvinceBuildingEffectSettings>();

    public bool ShowEffectSettings { get; set; }

    public List<ProvinceBuilding> AvailableBuildings {
        get{ return availableBuildings; }
        set{ availableBuildings = value; }
    }

    public List<ProvinceBuildingEffectSettings> EffectSettings {
        get{ return effectSettings; }
        set{ effectSettings = value; }
    }

    public ProvinceBuilding GetBuilding(string buildingId)
    {
        // Returns the first match, or null when no building has this id.
        return AvailableBuildings.Find (obj => obj.BuildingId == buildingId);
    }

    public ProvinceBuildingEffectSettings GetEffectSettings (ProvinceBuildingEffectType effectType)
    {
        return EffectSettings.Find (obj => obj.EffectType == effectType);
    }

    public void SpawnMenu ()
    {
        UiCircleMenu menu = UnityUiRoot.Instance.BuildingInProvinceCircularMenu;
        Transform menuTransform = menu.transform;

        // Destroy all objects already in there
        while (menuTransform.childCount > 0) {
            Transform child = menuTransform.GetChild (0);
            // Destroy only takes effect later in the frame, so unparenting first is what makes
            // childCount drop and lets this loop end.
            child.SetParent (null);
            UnityEngine.Object.Destroy (child.gameObject);
        }

        foreach (ProvinceBuilding building in AvailableBuildings ) {
            UiCircleBuildingAtProvince newButton = Instantiate (buildingInCircleMenuPrefab);
            newButton.transform.SetParent (menuTransform);
            // SetParent keeps world scale by default, so local scale is reset to one.
            newButton.transform.localScale = Vector3.one;
            newButton.LoadBuilding (building);
            newButton.gameObject.SetActive (false);
        }

        // Runs after every button is added, so it sees the full set.
        menu.CalculateButtons ();            
    }
}
