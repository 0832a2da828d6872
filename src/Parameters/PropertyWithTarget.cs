/// <summary>
/// The value an effect assigns to a property that acts on a target (an organization id).
/// </summary>
public class PropertyWithTarget
{
    /// <summary>
    /// Shared instance with no target. Every property has a private setter, so no holder of this
    /// shared instance can change it.
    /// </summary>
    public static readonly PropertyWithTarget EmptyInstance = new PropertyWithTarget(null);

    public PropertyWithTarget(string targetId)
    {
        TargetId = targetId;
    }

    public string TargetId { get; private set; }
}

public class FloatPropertyWithTarget : PropertyWithTarget
{
    /// <summary>
    /// The new modifier hides the base EmptyInstance. FloatPropertyWithTarget.EmptyInstance gives a
    /// typed instance with a null target and value 0, while PropertyWithTarget.EmptyInstance still
    /// gives the base one.
    /// </summary>
    public static new readonly FloatPropertyWithTarget EmptyInstance = new FloatPropertyWithTarget(null, 0);

    public FloatPropertyWithTarget(string targetId, float value) : base(targetId)
    {
        Value = value;
    }

    public float Value { get; private set; }
}

public class StringPropertyWithTarget : PropertyWithTarget
{
    /// <summary>
    /// Same as the float version, but the empty value is null rather than an empty string.
    /// </summary>
    public static new readonly StringPropertyWithTarget EmptyInstance = new StringPropertyWithTarget(null, null);

    public StringPropertyWithTarget(string targetId, string value) : base(targetId)
    {
        Value = value;
    }

    public string Value { get; private set; }
}
