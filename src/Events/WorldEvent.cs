using System;
using System.Collections.Generic;
using ProjectUV;

/// <summary>
/// An event of the world: started when its conditions hold, it applies its effects to a player.
/// </summary>
[Serializable]
public class WorldEvent
{
    public string id;
    public List<PropertyCondition> conditions = new List<PropertyCondition>();
    public List<EffectValue> effects = new List<EffectValue>();
}
