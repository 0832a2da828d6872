/// <summary>
/// Maps a parameter type to the object on a player whose properties effects and conditions name.
/// </summary>
public static class ParameterProvider
{
    public enum ParameterMappingType
    {
        PLAYER_MONEY,
        PLAYER_RESOURCES,
        PLAYER_RELATION,
        ORGANIZATION_RELATIONS
    }

    public static object GetParameterObject(ParameterMappingType mappingType, GlobalPlayer player)
    {
        switch (mappingType)
        {
            case ParameterMappingType.PLAYER_MONEY:
                return player.Economy.Money;
            case ParameterMappingType.PLAYER_RESOURCES:
                return player.Economy.NaturalResources;
            case ParameterMappingType.PLAYER_RELATION:
                return player;
            default:
                return player.OrganizationRelations;
        }
    }
}
