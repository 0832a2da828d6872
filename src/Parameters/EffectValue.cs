using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A change to the property ParameterToModify of the object that ParameterMapping names on a
/// player. A float property gets Value added; a property with a target is assigned one built from
/// the target id (with Value, or StringValue for a text), which performs its action.
/// </summary>
[Serializable]
public class EffectValue
{
    public enum EffBehaviour
    {
        permanent,
        resetOnEnd
    }

    public ParameterProvider.ParameterMappingType ParameterMapping;
    public string ParameterToModify;
    public float Value;
    // The text handed to a StringPropertyWithTarget, such as a task id.
    public string StringValue;
    public EffBehaviour Behaviour;
    public Sprite SpriteValue;

    private bool isStarted;
    private float appliedValue;

    public GlobalPlayer TargetPlayer { get; private set; }
    public string TargetId { get; private set; }
    public string SourceName { get; private set; }
    public Sprite SourceSprite { get; private set; }

    /// <summary>
    /// Records where the effect comes from and what it targets.
    /// </summary>
    public void AppyCreate(GlobalPlayer player, GlobalPlayer targetPlayer, string targetId, string sourceName, Sprite sourceSprite)
    {
        TargetPlayer = targetPlayer;
        TargetId = targetId;
        SourceName = sourceName;
        SourceSprite = sourceSprite;
    }

    /// <summary>
    /// A resetOnEnd effect that has started is not started again until it ends.
    /// </summary>
    public void ApplyStart(GlobalPlayer player)
    {
        if (isStarted)
        {
            return;
        }

        object parameterObject = ParameterProvider.GetParameterObject(ParameterMapping, player);
        PropertyInfo property = parameterObject.GetType().GetProperty(ParameterToModify);

        if (property.PropertyType == typeof(float))
        {
            property.SetValue(parameterObject, (float)property.GetValue(parameterObject) + Value);
            appliedValue = Value;
        }
        else if (property.PropertyType == typeof(FloatPropertyWithTarget))
        {
            property.SetValue(parameterObject, new FloatPropertyWithTarget(TargetId, Value));
        }
        else if (property.PropertyType == typeof(StringPropertyWithTarget))
        {
            property.SetValue(parameterObject, new StringPropertyWithTarget(TargetId, StringValue));
        }
        else
        {
            property.SetValue(parameterObject, new PropertyWithTarget(TargetId));
        }

        isStarted = Behaviour == EffBehaviour.resetOnEnd;
    }

    /// <summary>
    /// Takes back exactly what ApplyStart added to a float property, when the effect is
    /// resetOnEnd and has started.
    /// </summary>
    public void ApplyEnd(GlobalPlayer player)
    {
        if (!isStarted)
        {
            return;
        }
        isStarted = false;

        object parameterObject = ParameterProvider.GetParameterObject(ParameterMapping, player);
        PropertyInfo property = parameterObject.GetType().GetProperty(ParameterToModify);

        if (property.PropertyType == typeof(float))
        {
            property.SetValue(parameterObject, (float)property.GetValue(parameterObject) - appliedValue);
        }
    }
}
