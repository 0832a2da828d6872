using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProjectUV;

/// <summary>
/// A task given to the player: what the designer set, the conditions that offer it and those that
/// complete it, and its run-time state.
/// </summary>
[Serializable]
public class Task
{
    private const string IS_ACTIVE = "{0}_{1}_IS_ACTIVE";
    private const string DAY_WHEN_BE_AVIABLE = "{0}_{1}_DAY_WHEN_BE_AVIABLE";

    public string uniqueId;
    public string title;
    public string titlenKey;
    public string desctiption;
    public string desctiptionKey;
    public string eventIdWhenWin;
    public int eventStartDelay;

    public int scoreWhenWin;
    public int scoreWhenResign;
    public float moneyWhenWin;
    public int actionPointsWhenWin;
    public float warmongerWhenWin;

    public string TutorialToShow;
    public bool DisableResign;
    public bool ShowTasksWindow;
    public bool specificForCountry;
    public string specificCountrytId;

    // When set, the task targets the player with TargetPlayerSelectionId instead of the player.
    public bool TargetPlayerSelection;
    public int TargetPlayerSelectionId;
    public bool TargetProvinceSelection;
    public bool ExcludeCapitalProvinceSelection;

    // Success conditions, checked on the target player.
    public List<PropertyTaskCondition> conditions = new List<PropertyTaskCondition>();
    // Conditions under which the task can be offered, checked on the player.
    public List<PropertyTaskCondition> triggerConditions = new List<PropertyTaskCondition>();

    public bool IsActive { get; set; }
    public int DayWhenBeAviable { get; set; }
    public GlobalPlayer TargetPlayer { get; private set; }

    public void LoadLocalization()
    {
        title = LanguageManager.Instance.GetValue(titlenKey);
        desctiption = LanguageManager.Instance.GetValue(desctiptionKey);
    }

    public void SelectTargetPlayer(GlobalPlayer player, int targetPlayerId)
    {
        TargetPlayer = TargetPlayerSelection ? GlobalManager.Instance.Players.Find(p => p.Id == targetPlayerId) : player;
    }

    public bool CheckTriggerConditions(GlobalPlayer player)
    {
        return triggerConditions.TrueForAll(condition => condition.IsFulfilled(player));
    }

    /// <summary>
    /// A run without a target player found runs on the player.
    /// </summary>
    public void SetupConditions(GlobalPlayer player)
    {
        if (TargetPlayer == null)
        {
            TargetPlayer = player;
        }
    }

    public bool CheckConditions(GlobalPlayer player)
    {
        GlobalPlayer target = TargetPlayer ?? player;
        return conditions.TrueForAll(condition => condition.IsFulfilled(target));
    }

    public virtual void SerializeMe(string tag, int index, SerializationInfo info)
    {
        info.AddValue(string.Format(IS_ACTIVE, tag, index), IsActive);
        info.AddValue(string.Format(DAY_WHEN_BE_AVIABLE, tag, index), DayWhenBeAviable);
    }

    public virtual void DeserializeMe(string tag, int index, SerializationInfo info)
    {
        IsActive = info.GetBoolean(string.Format(IS_ACTIVE, tag, index));
        DayWhenBeAviable = info.GetInt32(string.Format(DAY_WHEN_BE_AVIABLE, tag, index));
    }

    /// <summary>
    /// Takes the run-time state of a loaded task.
    /// </summary>
    public void LoadValues(Task task)
    {
        IsActive = task.IsActive;
        DayWhenBeAviable = task.DayWhenBeAviable;
    }
}
