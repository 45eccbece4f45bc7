/*
 * Draws a predicted bullet path with the LineRenderer each frame. It sphere-casts from BulletPos
 * along its flattened forward direction and reflects off each hit surface, up to MaxReflections
 * times. The path ends early when a cast misses. It also ends early when a cast hits an enabled
 * BulletDestroyer, and then both hit indicators move to the hit point.
 */
using UnityEngine;

public class AimLine : MonoBehaviour
{
    public Transform BulletPos;
    public int MaxReflections = 3;
    public Transform HitIndicator;
    public Transform HitIndicatorBehind;
    
    private LineRenderer _line;
    private int _mask;

    void Awake()
    {
        _line = GetComponent<LineRenderer>();
        // Combines the Wall, Default and Enemy layers, so casts pass through every other layer,
        // such as Floor.
        _mask = 1 << LayerMask.NameToLayer("Wall") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Enemy");
    }

    void Update()
    {
        // The indicators are parked far away each frame and are brought back only when the path
        // ends on a BulletDestroyer.
        HitIndicator.transform.position = new Vector3(10000f, 0f);
        HitIndicatorBehind.transform.position = new Vector3(10000f, 0f);
        _line.positionCount = MaxReflections + 1;
        _line.SetPosition(0, BulletPos.position);

        Vector3 position = BulletPos.position;
        Vector3 velocity = BulletPos.forward;
        velocity.y = 0f;

        for (int i = 0; i < MaxReflections; i++)
        {
            // This 18-unit end point is used only when the cast below misses; a hit replaces it.
            Vector3 pos = position + velocity * 18f;

            // A 0.3-radius sphere also catches surfaces that a thin ray would just graze.
            if (Physics.SphereCast(new Ray(position, velocity), 0.3f, out RaycastHit hit, Mathf.Infinity, _mask))
            {
                pos = hit.point;
                velocity = Vector3.Reflect(velocity, hit.normal);
                // Zeroing y keeps the path flat, matching Bullet, which flattens its reflection
                // normal.
                velocity.y = 0f;
                var destroyer = hit.transform.GetComponent<BulletDestroyer>();
                if (destroyer != null && destroyer.enabled)
                {

                    _line.SetPosition(i+1, pos);
                    // Shrinking positionCount drops the trailing points set by the count at the
                    // top of Update.
                    _line.positionCount = i + 2;
                    HitIndicator.transform.position = hit.point;
                    HitIndicatorBehind.transform.position = hit.point;
                    return;
                }

                
            }
            else
            {
                _line.SetPosition(i + 1, pos);
                _line.positionCount = i + 2;
                return;
            }

            _line.SetPosition(i + 1, pos);
            position = pos;
        }
    }
}
