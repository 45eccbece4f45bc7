/*
 * Marker component: Bullet and AimLine stop at colliders that carry it while it is enabled.
 */
using UnityEngine;

public class BulletDestroyer : MonoBehaviour
{
    
}
