/*
 * Draws a beam from this object toward a target point that callers set with Show and clear with
 * Hide. While it is visible, each frame re-aims the object, sets both line ends, scrolls and
 * rescales the shared material's texture, and moves the impact group to the beam end.
 */
using UnityEngine;

public class AttackBeam : MonoBehaviour, IAttackEffect
{
    [SerializeField]
    private LineRenderer lineRenderer;
    [SerializeField]
    private Transform beamImpactGroup;
    [SerializeField]
    private float endOffset = 1f;
    [SerializeField]
    private float beamSpeed = 3f;
    [SerializeField]
    private float lengthScale = 1f;

    private Vector3 targetPos;

    private bool visible;

    private void Awake()
    {
        this.SetVisible(false);
    }

    public void Show(Vector3 targetPos)
    {
        this.targetPos = targetPos;
        if(!this.visible)
            this.SetVisible(true);
    }

    public void Hide()
    {
        this.SetVisible(false);
    }

    private void Update()
    {
        if(!visible)
            return;

        // Pulls the end back toward this object by endOffset: origin (0,0,0), target (10,0,0) and
        // offset 1 give (9,0,0).
        Vector3 adjustedPos = targetPos + (transform.position - targetPos).normalized * endOffset;

        transform.LookAt(adjustedPos);

        this.lineRenderer.SetPosition(0, this.transform.position);
        this.lineRenderer.SetPosition(1, adjustedPos);
        this.lineRenderer.sharedMaterial.mainTextureOffset -= new Vector2(this.beamSpeed * Time.deltaTime, 0f);

        float distance = Vector3.Distance(this.transform.position, adjustedPos);

        // The texture repeats once per lengthScale units, so a 9-unit beam at scale 1 tiles it 9
        // times.
        this.lineRenderer.sharedMaterial.mainTextureScale = new Vector2(distance/this.lengthScale, 1f);

        this.beamImpactGroup.position = adjustedPos;
    }

    private void SetVisible(bool visible)
    {
        this.visible = visible;

        this.gameObject.SetActive(visible);

        // Drawing at once sets the line ends before the first visible frame.
        if(visible)
            this.Update();
    }
}
