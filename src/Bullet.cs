/*
 * Moves a projectile at a constant Speed along a stored direction, resetting the Rigidbody
 * velocity every physics step so collisions cannot change it. On each collision it either destroys
 * itself against an enabled BulletDestroyer or reflects off the averaged contact normal. After
 * more than MaxReflections bounces it spawns hitFX and destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float Speed = 3f;
    public int MaxReflections = 3;
    public AudioSource ShootSound;
    public AudioSource BounceSound;
    public GameObject hitFX;

    private Vector3 _direction;
    private int _reflectionCount;

    private void Start()
    {
        _direction = transform.forward;
        ShootSound.Play();
    } 
    
    private void FixedUpdate()
    {
        var rb = GetComponent<Rigidbody>();
        rb.velocity = _direction * Speed;
        rb.rotation = Quaternion.LookRotation(_direction, Vector3.up);
    }
    
    void OnCollisionEnter(Collision other)
    {
        var destroyer = other.collider.GetComponent<BulletDestroyer>();
        if (destroyer != null && destroyer.enabled)
        {
            Destroy(gameObject);
            return;
        }

        BounceSound.Play();
        Vector3 pos = Vector3.zero;
        Vector3 normal = Vector3.zero;
        for (int i = 0; i < other.contactCount; i++)
        {
            var contact = other.GetContact(i);
            normal += contact.normal;
            pos += contact.point;
        }

        // Normals and points are averaged over all contacts, and y is removed so the bullet keeps
        // moving horizontally.
        normal.y = 0f;
        normal /= other.contactCount;
        pos /= other.contactCount;
        _direction = Vector3.Reflect(_direction, normal);
        _reflectionCount++;
        // With MaxReflections 3, the bullet survives three bounces; the fourth raises the count to
        // 4 and destroys it.
        if (_reflectionCount > MaxReflections)
        {
            Instantiate(hitFX, pos, Quaternion.LookRotation(_direction));
            Destroy(gameObject);
        }
    }
}
