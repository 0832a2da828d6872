/*
 * Shows one building: LoadBuilding keeps the building and writes its id into the wired Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCircleBuildingAtProvince : MonoBehaviour
{
    [SerializeField]
    private Text buildingIdText;

    public ProvinceBuilding Building { get; private set; }

    public void LoadBuilding (ProvinceBuilding building)
    {
        Building = building;
        buildingIdText.text = building.BuildingId;
    }
}
