using System.Collections.Generic;
using DLC.NGO;
using UnityEngine;

/// <summary>
/// Holds the managers that every script reaches through Instance, and starts a new game.
/// </summary>
public class GlobalManager : MonoBehaviour
{
    public static GlobalManager Instance { get; private set; }

    public EventManager events;
    public Timer timer;
    public RelationsManager relations;
    public NotificationCenter notificationCenter;

    public GlobalPlayer Player { get; set; }
    public SoundsManager SoundManager { get; private set; }

    /// <summary>
    /// Every player of the game, the one playing included; tasks pick their targets from it.
    /// </summary>
    public List<GlobalPlayer> Players { get; } = new List<GlobalPlayer>();

    /// <summary>
    /// The timer and the sound manager are found on this object. Its IInitializable components
    /// (the NGO manager) are initialized last, once the managers exist.
    /// </summary>
    void Awake()
    {
        Instance = this;
        events = new EventManager();
        relations = new RelationsManager();
        notificationCenter = new NotificationCenter();
        timer = GetComponent<Timer>();
        SoundManager = GetComponent<SoundsManager>();

        foreach (IInitializable initializable in GetComponents<IInitializable>())
        {
            initializable.Initialize();
        }
    }

    /// <summary>
    /// Events tick once a game day; the NGO manager rebuilds its events and registers itself.
    /// </summary>
    public void StartNewGame(GlobalPlayer player)
    {
        Player = player;
        if (!Players.Contains(player))
        {
            Players.Add(player);
        }

        timer.AddObjectToUpdate(events, TimerLoop.Type.CURR_DAY);
        NgoManager.Instance.Refresh();
    }
}
