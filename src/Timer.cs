using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game time: one day passes per secondsPerDay of frame time, and each day ticks the objects of
/// the CURR_DAY loop.
/// </summary>
public class Timer : MonoBehaviour
{
    [SerializeField] private float secondsPerDay = 1;
    // The game starts on the first of January of this year.
    [SerializeField] private int startYear = 2000;

    private readonly Dictionary<TimerLoop.Type, TimerLoop> loops = new Dictionary<TimerLoop.Type, TimerLoop>();
    private float secondsOfDayPassed;

    /// <summary>
    /// Game day, counted from 0 at the start date.
    /// </summary>
    public int CurrTime { get; set; }

    public bool CurrDayIsLastInTheMonth
    {
        get
        {
            DateTime currDay = new DateTime(startYear, 1, 1).AddDays(CurrTime);
            return currDay.AddDays(1).Month != currDay.Month;
        }
    }

    public int GetCurentTime()
    {
        return CurrTime;
    }

    /// <summary>
    /// An object is registered once, however often it is added.
    /// </summary>
    public void AddObjectToUpdate(ITick objectToUpdate, TimerLoop.Type loopType)
    {
        GetLoop(loopType).Add(objectToUpdate);
    }

    public void ReleaseObjectToUpdate(ITick objectToUpdate, TimerLoop.Type loopType)
    {
        GetLoop(loopType).Remove(objectToUpdate);
    }

    void Update()
    {
        secondsOfDayPassed += Time.deltaTime;
        while (secondsOfDayPassed >= secondsPerDay)
        {
            secondsOfDayPassed -= secondsPerDay;
            CurrTime++;
            GetLoop(TimerLoop.Type.CURR_DAY).Tick();
        }
    }

    private TimerLoop GetLoop(TimerLoop.Type loopType)
    {
        TimerLoop loop;
        if (!loops.TryGetValue(loopType, out loop))
        {
            loop = new TimerLoop();
            loops.Add(loopType, loop);
        }
        return loop;
    }
}

/// <summary>
/// The objects of one timer loop.
/// </summary>
public class TimerLoop
{
    public enum Type
    {
        CURR_DAY
    }

    private readonly List<ITick> objectsToUpdate = new List<ITick>();

    public void Add(ITick objectToUpdate)
    {
        if (!objectsToUpdate.Contains(objectToUpdate))
        {
            objectsToUpdate.Add(objectToUpdate);
        }
    }

    public void Remove(ITick objectToUpdate)
    {
        objectsToUpdate.Remove(objectToUpdate);
    }

    /// <summary>
    /// Ticks over a copy, so a tick may release an object.
    /// </summary>
    public void Tick()
    {
        foreach (ITick objectToUpdate in objectsToUpdate.ToArray())
        {
            objectToUpdate.Tick();
        }
    }
}
