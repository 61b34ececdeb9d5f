/*
 * Holds tournament state: players, prize table, start time and an optional duration. Times are
 * stored in long tick fields, with DateTime and TimeSpan properties built over them. A tournament
 * counts as complete when the local clock passes its end, or when the local player holds position
 * 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public class Tournament
{
    public string name;

    public List<PlayerData> players;

    public int[] prices;

    public long startDateTicks;

    public DateTime startDate
    {
        get { return new DateTime(startDateTicks); }
        set { startDateTicks = value.Ticks; }
    }

    public long durationTicks;

    public TimeSpan duration
    {
        get { return new TimeSpan(durationTicks); }
        set { durationTicks = value.Ticks; }
    }

    public bool hasDuration;
    public int dayNumber;

    public Tournament()
    {

    }

    public int GetPositionPrice(int positionIndex)
    {
        if (prices == null || prices.Length == 0)
        {
            return 0;
        }

        // The last position and any index beyond it get no prize. With 3 players, index 2 returns
        // 0, since 3 <= 3. Indexes past the end of the table reuse its last prize: with prices
        // {100, 50} and 5 players, index 3 gives 50.
        if (players.Count <= positionIndex+1)
        {
            return 0;
        }

        if (prices.Length <= positionIndex)
        {
            return prices[prices.Length - 1];
        }

        return prices[positionIndex];
    }

    public bool PlayerWon()
    {
        if (!hasDuration)
        {
            return false;
        }

        // The first player with position 1 decides the result, which is true only if that player
        // is the local one.
        for (int i = 0; i < players.Count; i++)
        {
            PlayerData p = players[i];
            if (p.position == 1)
            {
                return p.isMe;
            }
        }
        return false;
    }

    public bool Timeout()
    {
        if (hasDuration)
        {
            return RemainingTime.Ticks <= 0;
        }

        return false;
    }
    public bool IsCompleted()
    {
        if (Timeout())
        {
            return true;
        }

        if (PlayerWon())
        {
            return true;
        }

        return false;
    }

    public string RemainingTimeString
    {
        get
        {
            if (!hasDuration)
            {
                return string.Empty;
            }

            return Utils.RemainingTimeToString(RemainingTime);
        }
    }

    public TimeSpan RemainingTime
    {
        get
        {
            // Measured against local time and clamped at zero, so Timeout becomes true once the
            // end time is reached.
            long ticks = (startDate.Add(duration).Ticks - DateTime.Now.Ticks);
            if (ticks < 0)
            {
                ticks = 0;
            } 
            return new TimeSpan(ticks);
        }
    }

    /// <summary>
    /// Returns the first entry marked as the local player, or null if there is none.
    /// </summary>
    public PlayerData GetPlayerData()
    {
        for (int i = 0; i < players.Count; i++)
        {
            PlayerData p = players[i];
            if (p.isMe)
            {
                return p;
            }
        }

        return null;
    }

}
