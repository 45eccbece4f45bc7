/*
 * Launches a thrown object on spawn by applying Force and Torque in its own local space, so they
 * follow the spawn rotation. On every collision it plays a bounce sound. On Wall or Floor layers
 * it also adds a flat push along the first contact's normal, scaled by the impulse: 25 times for
 * walls, 15 for floors.
 */
using DG.Tweening;
using UnityEngine;

public class Granade : MonoBehaviour
{
    private Rigidbody _rb;
    public Vector3 Force = new Vector3(0f, 7f, 20f);
    public Vector3 Torque = new Vector3(0f, 2f, 0f);
    public AudioSource ShootSound;
    public AudioSource BounceSound;

    void Awake()
    {
        _rb = GetComponent<Rigidbody>();
    }

    void Start()
    {
        _rb.AddForce(transform.TransformDirection(Force));
        _rb.AddTorque(transform.TransformDirection(Torque));
        ShootSound.Play();
    }

    void OnCollisionEnter(Collision other)
    {
        Vector3 norm = other.GetContact(0).normal;
        norm.y = 0f;
        if (other.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            _rb.AddForce(25f*norm*other.impulse.magnitude);
        }
        if (other.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            _rb.AddForce(15f*norm*other.impulse.magnitude);
        }
        BounceSound.Play();
    }
}
