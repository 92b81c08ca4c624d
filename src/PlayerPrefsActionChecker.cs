/*
 * Holds three IActionChecker variants that record which item ids have been actioned and call
 * per-id listeners when an action is saved. The PlayerPrefs variant stores the id list as one
 * comma-joined string under a single key; it loads the list in its constructor and rewrites it on
 * each new save. The runtime variant keeps ids in memory only. The non-persistent variant records
 * nothing and reports every id as not actioned, but it still notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerPrefsActionChecker : IActionChecker
{
    public const string PLAYER_PREFS_KEY = "actioned_items";
    /// <summary>
    /// Ids are joined on save and split on load by this character, so an id must not contain it.
    /// </summary>
    private const char VALUE_SEPARATOR = ',';

    private IList<string> actionedItems = new List<string>();

    private IDictionary<string, Action> handlers = new Dictionary<string, Action>();

    public PlayerPrefsActionChecker()
    {
        LoadActionedItems();
    }

    public bool Check(string id)
    {
        return actionedItems.Contains(id);
    }

    public void SaveAction(string id)
    {
        // A repeat save returns here, so listeners for an id run only on that id's first save.
        if (Check(id))
        {
            return;
        }

        if (string.IsNullOrEmpty(id))
        {
            Debug.LogWarning("Trying to save action with empty id.");
            return;
        }

        actionedItems.Add(id);
        SaveActionedItems();

        if (handlers.ContainsKey(id))
        {
            handlers[id].Invoke();
        }
    }

    /// <summary>
    /// Listeners for an id are chained into one multicast delegate; a null entry is added first so
    /// that += can combine onto it.
    /// </summary>
    public void AddActionListener(string id, Action handler)
    {
        if (!handlers.ContainsKey(id))
        {
            handlers.Add(id, null);
        }

        handlers[id] += handler;
    }

    private void LoadActionedItems()
    {
        if (!PlayerPrefs.HasKey(PLAYER_PREFS_KEY))
        {
            return;
        }

        string concatenated = PlayerPrefs.GetString(PLAYER_PREFS_KEY);
        // Replaces the empty default list with the stored ids; for example, a stored "key,door"
        // loads as two ids.
        actionedItems = concatenated.Split(VALUE_SEPARATOR).ToList();
    }

    private void SaveActionedItems()
    {
        string concatenated = string.Join(VALUE_SEPARATOR.ToString(), actionedItems);
        PlayerPrefs.SetString(PLAYER_PREFS_KEY, concatenated);
    }
}

internal class RuntimeActionChecker : IActionChecker
{
    private IList<string> actionedItems = new List<string>();

    private IDictionary<string, Action> handlers = new Dictionary<string, Action>();

    public void AddActionListener(string id, Action handler)
    {
        if (!handlers.ContainsKey(id))
        {
            handlers.Add(id, null);
        }

        handlers[id] += handler;
    }

    public bool Check(string id)
    {
        return actionedItems.Contains(id);
    }

    public void SaveAction(string id)
    {
        // Unlike the PlayerPrefs variant, this one runs listeners on every save of an id,
        // including repeats.
        if (!Check(id))
        {
            actionedItems.Add(id);
        }

        if (handlers.ContainsKey(id))
        {
            handlers[id].Invoke();
        }
    }
}

internal class NonPersistentActionChecker : IActionChecker
{
    private IDictionary<string, Action> handlers = new Dictionary<string, Action>();

    public void AddActionListener(string id, Action handler)
    {
        if (!handlers.ContainsKey(id))
        {
            handlers.Add(id, null);
        }

        handlers[id] += handler;
    }

    public bool Check(string id)
    {
        return false;
    }

    public void SaveAction(string id)
    {
        if (handlers.ContainsKey(id))
        {
            handlers[id].Invoke();
        }
    }
}
