/*
 * Keeps a gaze object locked until the action checker records a needed item's id. It then switches
 * the object's action type to the unlocked one and raises OnUnlocked. It unlocks at once when no
 * id is set, when the repository has no such item, or when that item was already actioned;
 * otherwise it listens for that id being saved. The two write-only properties set the action type
 * for each state, applying it immediately only when it matches the current state.
 */
using UnityEngine;

[RequireComponent(typeof(GazeFocusable))]
public class Unlockable : MonoBehaviour
{
    public delegate void UnlockedHandler(Unlockable sender);
    public event UnlockedHandler OnUnlocked = delegate { };

    public string neededPickableId;

    private IdentifiedItemData neededPickable;

    private GazeFocusable focusable;

    [Inject]
    private IIdentifiedRepository identifiedRepository;

    [Inject]
    private IActionChecker actionChecker;

    private bool locked = true;

    private GazeFocusable.ActionTypes unlockedActionType = GazeFocusable.ActionTypes.Unlock;

    private void Start()
    {
        focusable = GetComponent<GazeFocusable>();
        // Sets the locked action type while still locked; any early unlock below then replaces it.
        LockedActionType = GazeFocusable.ActionTypes.Default;

        if (string.IsNullOrEmpty(neededPickableId))
        {
            Unlock();
            return;
        }

        neededPickable = identifiedRepository.GetItem(neededPickableId);

        if (neededPickable == null)
        {
            Debug.LogWarningFormat(gameObject, "The needed Pickable Item for the Unlockable Item {0} is not on the Collection!", name);
            Unlock();
            return;
        }

        if (actionChecker.Check(neededPickable.id))
        {
            Unlock();
            return;
        }

        actionChecker.AddActionListener(neededPickable.id, NeededPickable_OnPicked);
    }

    private void NeededPickable_OnPicked()
    {
        Unlock();
    }

    private void Unlock()
    {
        locked = false;
        focusable.ActionType = unlockedActionType;
        OnUnlocked(this);
    }

    public GazeFocusable.ActionTypes LockedActionType
    {
        set
        {
            if (locked)
            {
                focusable.ActionType = value;
            }
        }
    }

    public GazeFocusable.ActionTypes UnlockedActionType
    {
        set
        {
            unlockedActionType = value;
            if (!locked)
            {
                focusable.ActionType = unlockedActionType;
            }
        }
    }

    public bool Locked
    {
        get { return locked; }
    }
}
