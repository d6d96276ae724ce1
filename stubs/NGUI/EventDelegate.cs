// Stand-in for NGUI's EventDelegate: a callback kept in a list that a widget or tween runs when its
// event happens; one-shot entries leave the list after they ran.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;
    readonly bool oneShot;

    EventDelegate(Callback callback, bool oneShot)
    {
        this.callback = callback;
        this.oneShot = oneShot;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        EventDelegate d = new EventDelegate(callback, oneShot);
        list.Add(d);
        return d;
    }

    /// <summary>Runs the entries present now; entries added meanwhile wait for the next time.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray())
        {
            if (d.oneShot) list.Remove(d);
            d.callback();
        }
    }
}
