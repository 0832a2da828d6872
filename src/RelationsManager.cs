using System.Collections.Generic;

/// <summary>
/// Keeps the player's relations with other countries up to date.
/// </summary>
public class RelationsManager
{
    private float appliedRelationModifier = float.NaN;

    /// <summary>
    /// Each relation is its base value plus the relation modifier. Without force, nothing is done
    /// while the modifier is the one last applied.
    /// </summary>
    public void UpdateRelation(bool force)
    {
        GlobalPlayer player = GlobalManager.Instance.Player;
        if (!force && player.RelationModifier == appliedRelationModifier)
        {
            return;
        }

        foreach (KeyValuePair<string, float> baseRelation in player.BaseRelations)
        {
            player.Relations[baseRelation.Key] = baseRelation.Value + player.RelationModifier;
        }
        appliedRelationModifier = player.RelationModifier;
    }
}
