using System;

/// <summary>
/// A float value of a player's parameter.
/// </summary>
[Serializable]
public class FloatParameter
{
    public FloatParameter(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner)
    {
        MappingType = mappingType;
        Owner = owner;
    }

    public ParameterProvider.ParameterMappingType MappingType { get; private set; }
    public GlobalPlayer Owner { get; private set; }
    public float ParameterValue { get; set; }
}
