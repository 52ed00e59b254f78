/*
 * Moves the main camera to follow a target at an offset and eases its orthographic size toward a
 * zoom goal. After StopFollow it slides sideways to a fixed point instead. Start snaps the camera
 * onto the target, and FixedUpdate then tracks it on each physics step.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{

    public bool LockX;
    public bool LockY = true;
    public Transform FollowTarget;
    public Vector2 FollowOffset;

    private Transform camTransform;
    private Camera cam;
    private Vector3 startPosition;
    private Vector3 newPosition;
    private Vector3 stopPosition;
    private float _ortographicSize;
    private float _newOrtographicSize;
    private float _zoom;

    float shakeAmount = 0.25f;
    bool shaking = false;
    bool _following = true;

    private void Awake()
    {
        camTransform = Camera.main.transform;
        cam = Camera.main;
        startPosition = camTransform.position;
    }

    void Start()
    {
        newPosition.x = FollowTarget.transform.position.x + FollowOffset.x;
        newPosition.y = FollowTarget.transform.position.y + FollowOffset.y;
        newPosition.z = camTransform.position.z;
        camTransform.position = newPosition;
        _ortographicSize = camTransform.GetComponent<Camera>().orthographicSize;
        _newOrtographicSize = _ortographicSize;
        _zoom = 1;
    }

    void FixedUpdate()
    {
        // The size covers a fixed fraction of the remaining gap per step (deltaTime × 5, which is
        // 0.1 at a 0.02 s step), so the zoom slows as it nears its goal.
        cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, _newOrtographicSize, Time.deltaTime * 5f);

        // Once following stops, only x changes; y and z keep their last followed values.
        if (!_following)
        {
            newPosition.x = Mathf.Lerp(transform.position.x, stopPosition.x, Time.deltaTime * 5f);
            camTransform.position = newPosition;
            return;
        }

        // A locked axis uses the offset as an absolute coordinate: with LockY and FollowOffset.y
        // 2, the camera stays at y 2 whatever the target does.
        newPosition.x = LockX ? FollowOffset.x : (FollowTarget.transform.position.x + FollowOffset.x);
        newPosition.y = LockY ? FollowOffset.y : (FollowTarget.transform.position.y + FollowOffset.y);
        newPosition.z = camTransform.position.z;
        camTransform.position = newPosition;
    }

    private void CameraShake()
    {
        camTransform.position = newPosition + Random.insideUnitSphere * shakeAmount;
    }

    /// <summary>
    /// The camera eases toward its starting size divided by zoom, so zoom 2 shows half as much.
    /// </summary>
    public void SetZoomSmooth(float zoom)
    {
        _zoom = zoom;
        _newOrtographicSize = _ortographicSize / _zoom;
    }

    public void StopFollow()
    {
        // Repeated calls keep the first stop point instead of pushing it further right.
        if (!_following)
            return;
        
        _following = false;
        // The stop point is 3 world units right of where the camera was when following ended.
        stopPosition = camTransform.position + Vector3.right * 3;
    }
}
