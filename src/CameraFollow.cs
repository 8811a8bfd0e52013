/*
 * Moves the camera each physics step towards a point between the target and the world point under
 * the mouse, smoothing the motion with SmoothDamp; SetTarget reaches the camera through the static
 * instance set in Awake.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
    public static CameraFollow instance;


    public Transform target;
    public float scope;
    public Color startColor;
    public Color endColor;

    public float dampTime = 0.15f;
    private Vector3 velocity = Vector3.zero;

    void Awake() {
        instance = this;    
    }

    // Update is called once per frame
    void Update () {
    }

    void FixedUpdate() {
        if (target != null)
            FollowTarget(Vector3.Lerp(target.position, MousePosition(), scope));
    }

    public static void SetTarget(Transform t) {
        instance.target = t;
    }

    /// <summary>
    /// Shifts the camera by the gap between the goal and the viewport centre at the goal's depth,
    /// so the goal ends up centred; a positive scope uses a 0.01 s smooth time instead of dampTime.
    /// </summary>
    void FollowTarget(Vector3 _target) {
        Vector3 point = GetComponent<Camera>().WorldToViewportPoint(_target);
        Vector3 delta = _target - GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
        Vector3 destination = transform.position + delta;
        float time = scope > 0 ? .01f : dampTime;
        transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, time);
    }

    Vector3 MousePosition() {
        Vector3 v3 = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10.0f);
        return Camera.main.ScreenToWorldPoint(v3);
    }
}
