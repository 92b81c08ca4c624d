using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class WalkBehaviour : MonoBehaviour
{
    /// <summary>
    /// Gaze angular speed in degrees per second below which the pointer fills toward a walk.
    /// </summary>
    private const float MAX_POINTER_DELTA = 15f; 

    [SerializeField]
    private GazePointer pointer;
    public LayerMask LayerMask;
    [SerializeField]
    private int splineResolution = 10;
    [SerializeField]
    private Spline.SplineTypes splineType;
    [SerializeField]
    private List<AudioClip> stepClips;

    [Inject]
    private IAdProvider adProvider;

    private NavMeshAgent agent;
    private LineRenderer line;
    private bool walking;
    private float iconAngle;
    private bool controllerMoving;
    private Vector3 controllerMove;
    private Quaternion lastPointerDir;
    private NavMeshHit navTarget;
    private NavMeshPath navPath;
    private List<Vector3> smoothedPath;
    private bool canWalk = true;
    private AudioSource audioSource;
    private GazeFocusable focusable;

    private void Awake()
    {
        //Get the components
        this.line = this.GetComponent<LineRenderer>();
        this.agent = this.GetComponent<NavMeshAgent>();
        // The agent moves the player but never turns it, because the view is controlled by the
        // head or device.
        this.agent.updateRotation = false;
        this.navPath = new NavMeshPath();
        this.smoothedPath = new List<Vector3>();
        this.audioSource = this.GetComponent<AudioSource>();

        //Get the focusable
        this.focusable = this.GetComponent<GazeFocusable>();
        //Subscribe to the fucusable events
        this.focusable.OnFocusExit += this.OnFocusExit;
        this.focusable.OnAction += this.OnAction;
    }

    private void Start()
    {
        adProvider.OnAdVisibilityChanged += AdVisibilityChanged;
    }

    private void AdVisibilityChanged(bool visible)
    {
        CanWalk = !visible;
    }

    public GazeFocusable Focusable
    {
        get{
            return this.focusable;
        }
    }

    private void OnFocusExit(GazeFocusable sender)
    {
        this.agent.ResetPath();
        this.walking = false;
    }

    private void OnAction(GazeFocusable sender)
    {
        this.walking = true;
    }

    /// <summary>
    /// Samples the gaze point onto the navmesh within the agent radius, builds a path and a spline
    /// preview; returns false while walking is blocked or controller input is moving the player.
    /// </summary>
    public bool CanPrepareGazeWalk(Vector3 target)
    {
        //Check if the the walk is restricted
        if(!this.canWalk)
            return false;

        //Check if the player is moving by using the controller
        if(this.controllerMoving)
            return false;

        //Set the target, it is okay if it's not exactly on the target but
        //is within range. The Nav Mesh Agent's radius will be used.
        if(!NavMesh.SamplePosition(target, out navTarget, this.agent.radius, NavMesh.AllAreas))
            return false;

        //If no path was retirmed, out of range of the paths of the mesh, then return
        if(!NavMesh.CalculatePath(this.transform.position, navTarget.position, NavMesh.AllAreas, this.navPath))
            return false;

        //Get the length of the path
        Vector3 last = this.transform.position;
        float pathLength = 0f;

        foreach (var wayPoint in navPath.corners)
        {
            pathLength += Vector3.Distance(last, wayPoint);
            last = wayPoint;
        }

        //Create a smoother path using splines
        this.smoothedPath.Clear();

        var controlPoints = navPath.corners.ToList();
        // Repeats the first and last corners twice so the spline passes through the real
        // endpoints.
        controlPoints.Insert(0, controlPoints[0]);
        controlPoints.Insert(0, controlPoints[0]);
        controlPoints.Add(controlPoints[controlPoints.Count - 1]);
        controlPoints.Add(controlPoints[controlPoints.Count - 1]);

        // Point count grows with length, e.g. 3.2 units at resolution 10 gives 32 segments; a
        // zero-length path gives res 0 and a single point.
        int res = Mathf.RoundToInt(pathLength * this.splineResolution);

        for (int i = 0; i <= res; i++)
        {
            Vector3 v = Spline.Interpolate(controlPoints, i/Mathf.Max(res,1f), this.splineType);
            this.smoothedPath.Add(v);
        }

        return true;
    }

    // Update is called once per frame
    private void Update()
    {
        this.UpdateControllerInput();
        this.SetWalkPath();
        this.DrawFootsteps();
        this.UpdatePointerIconAngle();
        this.UpdatePointerFill();
        this.UpdateSound();

        // Space toggles walking by hand, using the same path as the ad pause.
        if(Input.GetKeyUp(KeyCode.Space))
            this.CanWalk = !this.CanWalk;
    }   

    public bool CanWalk
    {
        get{
            return this.canWalk;
        }
        // Changes only on a real switch; blocking also stops focus and cancels any gaze or
        // controller movement.
        set{
            if(value == this.canWalk)
                return;

            this.canWalk = value;
            this.focusable.CanFocus = this.canWalk;
            this.walking = false;
            this.controllerMoving = false;
        }
    }

    /// <summary>
    /// Controller movement is ignored during a gaze walk so the two never fight over position.
    /// </summary>
    private void UpdateControllerInput()
    {
        //Check if the the walk is restricted
        if(!this.canWalk)
            return;

        //Check if the player is moving by using the gaze.
        if(this.walking)
            return;

        //Get the input from the controller
        controllerMove.x = Input.GetAxis("Horizontal");
        controllerMove.z = Input.GetAxis("Vertical");
        //Sprint
        if(Input.GetKey(KeyCode.LeftShift))
            controllerMove *= 5f;
        //Apply Agent's speed
        controllerMove *= this.agent.speed * Time.deltaTime;
        //Adapt the input to the target frame
        controllerMove = this.pointer.transform.rotation * controllerMove;
        //Project it on a plane facing upwards
        controllerMove = Vector3.ProjectOnPlane(controllerMove, Vector3.up);
        //Update the position of the player
        this.transform.Translate(controllerMove, Space.World);
        //Store wether the player is moving this frame
        this.controllerMoving = !Mathf.Approximately(controllerMove.magnitude, 0f);


    }

    private void SetWalkPath()
    {
        if(!this.walking)
            return;

        //Set the path of the agent by using the current path.
        this.agent.SetPath(this.navPath);
    }

    private void DrawFootsteps()
    {
        //Only draw footsteps if the object is focused
        if(this.focusable.IsFocused)
        {
            //Display the footsteps on the line renderer
            this.line.positionCount = this.smoothedPath.Count;
            this.line.SetPositions(this.smoothedPath.ToArray());
        }
        else //Clear the previews footsteps
        {
            this.line.positionCount = 0;
            this.line.SetPositions(new Vector3[0]);
        }

        //Move the texture offset to create the "flowing" effect of the footsteps
        this.line.sharedMaterial.mainTextureOffset += Vector2.right * this.agent.velocity.magnitude * Time.deltaTime;
    }

    private void UpdatePointerIconAngle()
    {
        //Only update the icon angle if the pointer is focused
        if(!this.focusable.IsFocused)
            return;

        //Convert the last point in the path to a 2D position
        Vector3 localTargetPos = this.navPath.corners[this.navPath.corners.Length - 2];
        Vector2 localTargetViewPos = Camera.main.WorldToViewportPoint(localTargetPos);

        //Center the position around the middle of the view
        localTargetViewPos -= Vector2.one * 0.5f;
        //Normalize it
        localTargetViewPos.Normalize();
        //Convert it to degrees
        float angle = Mathf.Atan2(localTargetViewPos.y, localTargetViewPos.x) * Mathf.Rad2Deg;
        //Offset it by 90 degrees
        angle += 90f;
        //Clamp so it rotates around the clock
        angle = Mathf.Clamp(angle, -90, 90);

        //Update the angle of the pointer
        iconAngle = Mathf.Lerp(iconAngle, angle, 4f * Time.deltaTime);
        this.pointer.IconRotation = iconAngle;
    }

    private void UpdatePointerFill()
    {
        //Only update if the pointer is Focused
        if(!this.focusable.IsFocused)
            return;

        //Only work if the user is not walking
        if(this.walking)
            return;

        //Calculate the angular velocity in degress/second
        float angularVelocity = Quaternion.Angle(this.pointer.transform.rotation, this.lastPointerDir) / Time.deltaTime;
        this.pointer.TriggerFillAmount = angularVelocity < MAX_POINTER_DELTA ? 1:-1;
        //Store the last rotation
        this.lastPointerDir = this.pointer.transform.rotation;
    }

    private void UpdateSound()
    {
        //Don't continue if the user's not going anywhere
        if(!this.walking && !this.controllerMoving)
            return;

        //Don't interrupt the step sound that is playing
        if(this.audioSource.isPlaying)
            return;

        //Pick a random clip, randomly sort & take 1.
        var clip = this.stepClips.OrderBy(c => Random.Range(0f, 1f)).First();

        //Play the clip!
        this.audioSource.PlayOneShot(clip);
    }
}
