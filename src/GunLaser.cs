/*
 * Each frame, Update records whether the puppet is fully unpinned, then draws a two-point line or
 * clears it. rayEnabled and rayShown are set separately, and the line draws only while both are
 * true. The disabling calls empty the line at once, without waiting for the next Update.
 */
using RootMotion.Dynamics;
using UnityEngine;

/// <summary>
/// The aiming laser drawn from the barrel along its forward. It shows only while both enabled for
/// the held gun and not hidden; unPinned tells that the player's puppet has lost its pins.
/// </summary>
public class GunLaser : MonoBehaviour
{
    [SerializeField] private LineRenderer lineRenderer;
    [SerializeField] private float maxDistance = 100f;

    public bool unPinned;

    private bool rayEnabled;
    private bool rayShown = true;
    private PuppetMaster puppet;
    private Quaternion startRotation;

    private void Awake()
    {
        if (!lineRenderer)
        {
            lineRenderer = GetComponent<LineRenderer>();
        }
        // The search starts at the transform root, so the puppet can sit anywhere under the
        // player; without one, unPinned stays false.
        puppet = transform.root.GetComponentInChildren<PuppetMaster>();
        // Kept so ResetAim can return the barrel to its starting local rotation.
        startRotation = transform.localRotation;
    }

    private void Update()
    {
        unPinned = puppet && puppet.pinWeight <= 0f;

        if (rayEnabled && rayShown)
        {
            // Without a hit, the line ends maxDistance ahead, 100 units by default.
            Vector3 end = transform.position + transform.forward * maxDistance;
            if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, maxDistance))
            {
                end = hit.point;
            }
            lineRenderer.positionCount = 2;
            lineRenderer.SetPosition(0, transform.position);
            lineRenderer.SetPosition(1, end);
        }
        else
        {
            lineRenderer.positionCount = 0;
        }
    }

    /// <summary>
    /// Clears the line so a disabled gun leaves no segment on screen.
    /// </summary>
    private void OnDisable()
    {
        lineRenderer.positionCount = 0;
    }

    public void EnableRay()
    {
        rayEnabled = true;
    }

    public void DisableRay()
    {
        rayEnabled = false;
        lineRenderer.positionCount = 0;
    }

    public void showRay()
    {
        rayShown = true;
    }

    public void hideRay()
    {
        rayShown = false;
        lineRenderer.positionCount = 0;
    }

    public void ResetAim()
    {
        transform.localRotation = startRotation;
    }
}
