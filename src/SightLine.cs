using UnityEngine;

public class SightLine : MonoBehaviour
{
    LineRenderer _lineRenderer;
    public float MaxLength = 5.5f;

    void Awake()
    {
        _lineRenderer = GetComponent<LineRenderer>();
    }

    void Update()
    {
        _lineRenderer.positionCount = 2;

        _lineRenderer.SetPosition(0, transform.position);
        //Uses the forward vector of the gun, flattened onto the floor plane
        Vector3 shootTrajectory = transform.parent.forward;
        // Dropping y keeps the line on the floor plane even when the gun tilts.
        shootTrajectory.y = 0;

        // Use raycast to check for collision with walls in the direction of shootTrajectory
        RaycastHit hit;

        // Only colliders on the Wall layer end the line.
        if (Physics.Raycast(this.transform.position, shootTrajectory, out hit, 1000, (1 << LayerMask.NameToLayer("Wall"))))
        {
            Vector3 endpos = hit.point;

            if (hit.distance > MaxLength)
            {
                // A wall beyond MaxLength cuts the line at MaxLength along the same path. For
                // example, a wall at 8 with MaxLength 5.5 gives an end 5.5 from the gun.
                endpos = Vector3.MoveTowards(transform.position, endpos, MaxLength);
            }

            _lineRenderer.SetPosition(1, endpos);
        }
        else
        {
            _lineRenderer.SetPosition(1, transform.position + shootTrajectory.normalized * MaxLength);
        }
    }
}
