/*
 * Links a gaze-focusable object to an entry in the injected item repository by its ID, and records
 * the action through the action checker the first time the object is acted on.
 */
using UnityEngine;

[RequireComponent(typeof(GazeFocusable))]
public class IdentifiedItem : MonoBehaviour
{
    public string ID
    {
        get{ 
            if(string.IsNullOrEmpty(id))
                GenerateID();

            return id;
        }
    }

    public IdentifiedItemData Data
    {
        get
        {
            // A found item is cached, but a missing item is queried again on every access.
            if(this.data == null)
            {
                this.data = identifiedRepository.GetItem(this.ID);
            }

            return this.data;
        }
    }

    [SerializeField] private string id;
    [Inject] private IIdentifiedRepository identifiedRepository;
    [Inject] private IActionChecker actionChecker;
    private IdentifiedItemData data;

    private void Start()
    {
        if(this.Data == null)
        {
            Debug.LogWarningFormat(gameObject, "Identified Item \"{0}\" is not on the Collection!", this.name);
            // Items missing from the repository never subscribe, so their actions are never saved.
            return;
        }
        
        this.GetComponent<GazeFocusable>().OnAction += OnAction;
    }

    private void OnAction(GazeFocusable sender)
    {
        // Unsubscribing first means each item saves its action at most once.
        sender.OnAction -= OnAction;
        this.actionChecker.SaveAction(this.ID);
    }

    public void GenerateID()
    {
        this.id = string.Empty;
    }
}
