/*
 * Moves its object toward the position that would put target at the centre of the main camera's
 * view, smoothing with SmoothDamp over roughly dampTime seconds, then clamps each axis to its
 * limits range.
 */
using UnityEngine;

public class SmoothCamera2D : MonoBehaviour
{
    public Transform target;
    public float dampTime = 0.15f;
    public float unitsPerPixel = 64f;
    public Vector2 boundarySize = new Vector2(32f, 24f);
    public Vector2 limitsOnX = Vector2.zero;
    public Vector2 limitsOnY = Vector2.zero;
    public Vector2 limitsOnZ = Vector2.zero;
    private Vector3 _velocity = Vector3.zero;


    void Update()
    {
        if (target)
        {
            Vector3 point = Camera.main.WorldToViewportPoint(target.position);
            Vector3 delta = target.position - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
            Vector3 destination = transform.position + delta;

            transform.position = Vector3.SmoothDamp(transform.position, destination, ref _velocity, dampTime);
            // Each limits vector holds the minimum then the maximum; left at zero, it pins that
            // axis to 0.
            transform.position = new Vector3(
            Mathf.Clamp(transform.position.x, limitsOnX.x, limitsOnX.y),
            Mathf.Clamp(transform.position.y, limitsOnY.x, limitsOnY.y),
            Mathf.Clamp(transform.position.z, limitsOnZ.x, limitsOnZ.y)
            );
        }
    }
}
