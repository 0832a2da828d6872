/*
 * Serializable records that keep a building's id string and an effect type, money or resources,
 * each in a private serialized field behind a get/set property.
 */
using System;
using UnityEngine;

[Serializable]
public class ProvinceBuilding
{
    [SerializeField]
    private string buildingId;

    public string BuildingId {
        get{ return buildingId; }
        set{ buildingId = value; }
    }
}

[Serializable]
public class ProvinceBuildingEffectSettings
{
    [SerializeField]
    private ProvinceBuildingEffectType effectType;

    public ProvinceBuildingEffectType EffectType {
        get{ return effectType; }
        set{ effectType = value; }
    }
}

public enum ProvinceBuildingEffectType
{
    MONEY,
    RESOURCES
}
