using System.Collections.Generic;
using DLC.NGO;

/// <summary>
/// A player: its country, economy, relations with other countries and with the organizations.
/// </summary>
public class GlobalPlayer
{
    public GlobalPlayer(int id, string countryId)
    {
        Id = id;
        Country = new Country { id = countryId };
        Economy = new Economy();
        OrganizationRelations = new OrganizationRelations(ParameterProvider.ParameterMappingType.ORGANIZATION_RELATIONS, this);
    }

    public int Id { get; private set; }
    public Country Country { get; private set; }
    public Economy Economy { get; private set; }
    public OrganizationRelations OrganizationRelations { get; private set; }

    /// <summary>
    /// Relation with each country before modifiers.
    /// </summary>
    public Dictionary<string, float> BaseRelations { get; } = new Dictionary<string, float>();

    /// <summary>
    /// Relation with each country, as RelationsManager.UpdateRelation last computed it.
    /// </summary>
    public Dictionary<string, float> Relations { get; } = new Dictionary<string, float>();

    /// <summary>
    /// Added to every base relation.
    /// </summary>
    public float RelationModifier { get; set; }
}

public class Country
{
    public string id;
}

public class Economy
{
    public Money Money { get; } = new Money();
    public NaturalResources NaturalResources { get; } = new NaturalResources();
}

public class Money
{
    /// <summary>
    /// GDP before modifiers.
    /// </summary>
    public float GdpBlock { get; set; }

    /// <summary>
    /// In percent of the block value.
    /// </summary>
    public float GdpModifier { get; set; }

    public float Gdp { get; private set; }

    public void RecalculateGdpFromBlock()
    {
        Gdp = GdpBlock * (1 + GdpModifier / 100);
    }
}

public class NaturalResources
{
    /// <summary>
    /// Resources before modifiers.
    /// </summary>
    public float ResourcesBlock { get; set; }

    /// <summary>
    /// In percent of the block value.
    /// </summary>
    public float ResourcesModifier { get; set; }

    public float Resources { get; private set; }

    public void UpdateResources()
    {
        Resources = ResourcesBlock * (1 + ResourcesModifier / 100);
    }
}
