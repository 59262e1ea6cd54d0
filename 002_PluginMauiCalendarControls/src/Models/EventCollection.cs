/*
 * Keys day events by date only. Each hiding member cuts the key to its date part, so 9:30 and
 * midnight of one day share an entry, and each changing member raises CollectionChanged
 * afterwards. These members hide the base ones with new rather than overriding them, so calls
 * through a Dictionary or IDictionary reference skip both the trimming and the event.
 */
using System.Collections;

namespace Plugin.Maui.Calendar.Models;

/// <summary>Events of the calendar by day; it tells the calendar when it changes, even when refilled in place.</summary>
public class EventCollection : Dictionary<DateTime, ICollection>
{
    internal event EventHandler? CollectionChanged;

    public new void Add(DateTime key, ICollection value)
    {
        base.Add(key.Date, value);
        CollectionChanged?.Invoke(this, EventArgs.Empty);
    }

    public new void Clear()
    {
        base.Clear();
        CollectionChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The event is raised even when the key was absent and nothing was removed.
    /// </summary>
    public new bool Remove(DateTime key)
    {
        var removed = base.Remove(key.Date);
        CollectionChanged?.Invoke(this, EventArgs.Empty);
        return removed;
    }

    public new ICollection this[DateTime key]
    {
        get => base[key.Date];
        set
        {
            base[key.Date] = value;
            CollectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public new bool ContainsKey(DateTime key) => base.ContainsKey(key.Date);

    public new bool TryGetValue(DateTime key, out ICollection value) => base.TryGetValue(key.Date, out value!);
}
