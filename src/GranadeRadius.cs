/*
 * Controls the lure area under a thrown granade. Its collider and mesh stay off until the parent
 * Rigidbody slows below _activationVelocity, then it fades in at twice its alpha per second. It
 * follows the parent flat on the ground with no rotation. After _maxLifetime seconds visible it
 * fades out and destroys the parent granade, which also ends any Enemy lure tied to it.
 */
using UnityEngine;

public class GranadeRadius : MonoBehaviour
{
    public float _activationVelocity = 0.5f;
    public float _maxLifetime = 5f;

    private Rigidbody _rb;
    private MeshRenderer _meshRenderer;
    private Collider _collider;
    private float _alpha;
    private float _currentLifetime;

    void Awake()
    {
        _rb = GetComponentInParent<Rigidbody>();
        _meshRenderer = GetComponent<MeshRenderer>();
        _collider = GetComponent<Collider>();
        if (_collider)
        {
            _collider.enabled = false;
        }
        _meshRenderer.enabled = false;
    }

    void Update()
    {
        // After the lifetime passes this branch stops running, so it cannot undo the fade-out
        // below.
        if (_rb.velocity.magnitude < _activationVelocity && _currentLifetime < _maxLifetime)
        {
            if (_collider)
            {
                _collider.enabled = true;
            }
            _meshRenderer.enabled = true;
            _alpha = Mathf.Clamp01(_alpha + Time.deltaTime*2f);
        }

        var c = _meshRenderer.material.color;
        c.a = Mathf.Clamp01(_alpha);
        _meshRenderer.material.color = c;

        Vector3 pos = transform.parent.position;
        pos.y = 0.05f;
        transform.position = pos;
        transform.rotation = Quaternion.identity;

        if (_meshRenderer.enabled)
        {
            _currentLifetime += Time.deltaTime;
            if (_currentLifetime > _maxLifetime)
            {
                _alpha -= Time.deltaTime*2f;
                if (_alpha <= 0f)
                {
                    Destroy(transform.parent.gameObject);
                }
            }
        }
    }
}
