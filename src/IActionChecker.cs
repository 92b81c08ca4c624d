using System;

/// <summary>
/// Records which item ids have been actioned and tells listeners when an id is saved.
/// </summary>
public interface IActionChecker
{
    bool Check(string id);

    void SaveAction(string id);

    void AddActionListener(string id, Action handler);
}
