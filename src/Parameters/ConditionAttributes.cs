using System;

/// <summary>
/// A condition method that takes the organization id as its fourth argument.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class UseOrganizationIdAttribute : Attribute
{
}

/// <summary>
/// Tells the condition editor which arguments it hides; nothing reads it at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ConditionDescriptionAttribute : Attribute
{
    public ConditionDescriptionAttribute(bool isArg2Hidden = false, bool isArg4Hidden = false)
    {
        IsArg2Hidden = isArg2Hidden;
        IsArg4Hidden = isArg4Hidden;
    }

    public bool IsArg2Hidden { get; private set; }
    public bool IsArg4Hidden { get; private set; }
}
