/*
 * Carries one action's outcome and turns it into a '~'-separated string and back. DamageCalculator
 * and ItemCalculator fill it in. ToString writes the ten fields in a fixed order and the string
 * constructor reads them by position, so the two must change together. A null field marks an
 * effect that did not happen and is written as an empty field.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class RoundResult
{
    /// <summary>
    /// DamageCalculator uses -1 for a miss and sets 0 when a receiver card cancels the damage.
    /// </summary>
    public float Damage { get; set; }
    public bool CriticalHit { get; set; }
    public bool IsAttack { get; set; }
    /// <summary>
    /// DamageCalculator sets ChangedStatus for the sender's side and the Opponent fields for the
    /// other side; null means no change.
    /// </summary>
    public RobotStatus? ChangedStatus { get; set; }
    public RobotStatus? OpponentChangedStatus { get; set; }
    public RobotStatus? OpponentChangedSecondaryStatus { get; set; }
    public RobotStatus? ReasonNotMove { get; set; }
    public Climates? NewClimate { get; set; }
    /// <summary>
    /// Keys are boost names such as "batk" with numeric changes. Both constructors create the
    /// dictionaries, so they are never null.
    /// </summary>
    public Dictionary<string, object> ChangedProperties { get; private set; }
    public Dictionary<string, object> OpponentChangedProperties { get; private set; }

    public RoundResult()
    {
        ChangedProperties = new Dictionary<string, object>();
        OpponentChangedProperties = new Dictionary<string, object>();
    }

    /// <summary>
    /// Parses the ToString format: ten '~' fields, where empty fields mean null, and property lists
    /// are "key;value|" pairs. Numbers are read and written in the invariant culture, so both sides
    /// agree whatever their own.
    /// </summary>
    public RoundResult(string data)
    {
        ChangedProperties = new Dictionary<string, object>();
        OpponentChangedProperties = new Dictionary<string, object>();

        string[] splittedMessage = data.Split('~');
        Damage = float.Parse(splittedMessage[0], System.Globalization.CultureInfo.InvariantCulture);
        CriticalHit = bool.Parse(splittedMessage[1]);
        IsAttack = bool.Parse(splittedMessage[2]);
        if (!string.IsNullOrEmpty(splittedMessage[3]))
        {
            ChangedStatus = (RobotStatus)int.Parse(splittedMessage[3]);
        }
        if (!string.IsNullOrEmpty(splittedMessage[4]))
        {
            OpponentChangedStatus = (RobotStatus)int.Parse(splittedMessage[4]);
        }
        if (!string.IsNullOrEmpty(splittedMessage[5]))
        {
            OpponentChangedSecondaryStatus = (RobotStatus)int.Parse(splittedMessage[5]);
        }
        if (!string.IsNullOrEmpty(splittedMessage[6]))
        {
            ReasonNotMove = (RobotStatus)int.Parse(splittedMessage[6]);
        }
        if (!string.IsNullOrEmpty(splittedMessage[7]))
        {
            NewClimate = (Climates)int.Parse(splittedMessage[7]);
        }

        if (!string.IsNullOrEmpty(splittedMessage[8]))
        {
            string[] pairs = splittedMessage[8].Split('|');
            foreach (string item in pairs)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string[] itemParts = item.Split(';');
                    // Values are parsed back as int, so a property survives the round trip only as
                    // a whole number.
                    ChangedProperties.Add(itemParts[0], int.Parse(itemParts[1]));
                }
            }
        }

        if (!string.IsNullOrEmpty(splittedMessage[9]))
        {
            string[] pairs = splittedMessage[9].Split('|');
            foreach (string item in pairs)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    string[] itemParts = item.Split(';');
                    OpponentChangedProperties.Add(itemParts[0], int.Parse(itemParts[1]));
                }
            }
        }
    }

    public override string ToString()
    {
        // Invariant formatting writes Damage with a '.' decimal point, and the bools print as True
        // or False, which bool.Parse reads back. For example, 30.5 damage, a crit, no statuses and
        // ChangedProperties {batk: 1} give "30.5~True~True~~~~~~batk;1|~".
        StringBuilder result = new StringBuilder(FormattableString.Invariant($"{Damage}~{CriticalHit}~{IsAttack}~"));
        if (ChangedStatus != null)
        {
            result.Append((int)ChangedStatus);
        }
        result.Append("~");
        if (OpponentChangedStatus != null)
        {
            result.Append((int)OpponentChangedStatus);
        }
        result.Append("~");
        if (OpponentChangedSecondaryStatus != null)
        {
            result.Append((int)OpponentChangedSecondaryStatus);
        }
        result.Append("~");
        if (ReasonNotMove != null)
        {
            result.Append((int)ReasonNotMove);
        }
        result.Append("~");
        if (NewClimate != null)
        {
            result.Append((int)NewClimate);
        }
        result.Append("~");
        // Each pair ends with '|', which leaves an empty last piece after Split, and the parser
        // skips it. No '~' follows the last list, so Split gives exactly ten fields.
        foreach (string item in ChangedProperties.Keys)
        {
            result.Append(item);
            result.Append(';');
            result.Append(ChangedProperties[item]);
            result.Append('|');
        }
        result.Append('~');
        foreach (string item in OpponentChangedProperties.Keys)
        {
            result.Append(item);
            result.Append(';');
            result.Append(OpponentChangedProperties[item]);
            result.Append('|');
        }
        return result.ToString();
    }
}
