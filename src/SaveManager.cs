using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DLC.NGO;
using UnityEngine;

/// <summary>
/// Saves the game day and the NGO state to a file, and loads them into a freshly started game.
/// </summary>
public static class SaveManager
{
    public static void Save(string path)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        using (FileStream stream = File.Create(path))
        {
            formatter.Serialize(stream, GlobalManager.Instance.timer.CurrTime);
            formatter.Serialize(stream, NgoManager.Instance.GetNgoManagerState());
        }
    }

    /// <summary>
    /// The file is read before anything changes: one that holds no save logs an error, returns
    /// false and leaves the game as it was. Player-relation modifiers get their late pass after.
    /// </summary>
    public static bool Load(string path)
    {
        int day;
        NgoManagerState ngoManagerState;
        BinaryFormatter formatter = new BinaryFormatter();
        try
        {
            using (FileStream stream = File.OpenRead(path))
            {
                day = (int)formatter.Deserialize(stream);
                ngoManagerState = (NgoManagerState)formatter.Deserialize(stream);
            }
        }
        catch (SerializationException exception)
        {
            Debug.LogErrorFormat("Can't load the save {0}: {1}", path, exception.Message);
            return false;
        }

        GlobalManager.Instance.timer.CurrTime = day;
        NgoManager ngoManager = NgoManager.Instance;
        ngoManager.LoadValues(ngoManagerState);
        ngoManager.FinishLoading();

        foreach (Organization organization in ngoManager.Organizations)
        {
            if (organization.OrganizationState == Organization.EOrganizationState.ACTIVE)
            {
                ngoManager.CheckForPlayerRelationModifiersHack(organization.organizationModifiers, organization);
            }
        }
        return true;
    }
}
