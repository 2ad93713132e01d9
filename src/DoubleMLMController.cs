/*
 * Tracks a double level-up reward promotion. Setup stores a priority callback and the end time of
 * the first promo whose Id contains "LevelUpReward" and whose Group isn't
 * "DoubleLevelUpRewardDisabled". CheckState sets State to Running only while that end time is
 * ahead of UTC now, refreshes MeterHasPriority and notifies StatusChange. Setup has to run before
 * CheckState, which calls the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;

#pragma warning disable // 162, warning CS0162: Unreachable code detected

public class DoubleMLMController : Singleton<DoubleMLMController>
{
    public enum ActiveStates
    {
        Disabled,
        Running
    }

    public ActiveStates State { get; private set; }
    public bool MeterHasPriority { get; private set; }

    public delegate void DoubleMLMStatusChange();

    public DoubleMLMStatusChange StatusChange;
    Func<bool> PriorityGained;

    DateTime? DoubleMLMEndTime;
    bool eventOver;

    public void Setup(List<IPromo> promos, Func<bool> priorityGained)
    {
        PriorityGained = priorityGained;
        MeterHasPriority = PriorityGained();

        // Id matches by substring and Group by exact text; list order decides which match wins.
        IPromo doubleMLM = promos.Where(x => (x.Id.Contains("LevelUpReward") && x.Group != "DoubleLevelUpRewardDisabled")).FirstOrDefault();
        if (doubleMLM != null)
        {
            DoubleMLMEndTime = doubleMLM.Until;
            eventOver = false;
        }
        else
        {
            eventOver = true;
        }
        CheckState();
        // CheckState has already notified, so Setup raises StatusChange twice.
        if (StatusChange != null)
        {
            StatusChange();
        }
    }

    public TimeSpan GetTimeRemaining()
    {
        if (DoubleMLMEndTime == null)
        {
            return TimeSpan.Zero;
        }
        else
        {
            // Compared in UTC; e.g. an end 300 s after now gives 300 s.
            TimeSpan dt = DoubleMLMEndTime.Value.ToUniversalTime().Subtract(DateTime.UtcNow);
            // Once the end has passed it returns zero and, on every such call, sets State to
            // Disabled and notifies listeners.
            if (dt.TotalSeconds < 0)
            {
                dt = TimeSpan.Zero;
                State = ActiveStates.Disabled;
                if (StatusChange != null)
                {
                    StatusChange();
                }
            }
            return dt;
        }
    }

    public void CheckState()
    {
        MeterHasPriority = PriorityGained();
        if (!eventOver && DoubleMLMEndTime != null && DoubleMLMEndTime.Value.ToUniversalTime() > DateTime.UtcNow)
        {
            State = ActiveStates.Running;
        }
        else
        {
            State = ActiveStates.Disabled;
        }
        if (StatusChange != null)
        {
            StatusChange();
        }
    }

    public void Cheat_SetTime()
    {
        // Does not touch eventOver, so a later CheckState keeps Running only if Setup found a
        // promo.
        DoubleMLMEndTime = DateTime.UtcNow.AddMinutes(5);
        State = ActiveStates.Running;
        if (StatusChange != null)
        {
            StatusChange();
        }
    }
}
