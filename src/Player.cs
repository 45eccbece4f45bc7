/*
 * Controls the player: aims at the mouse's floor point, fires bullets and granades on cooldowns,
 * and moves with raw axis input. Pleasure drains over time and refills while pleasuring, which
 * blocks moving and firing. At zero pleasure firing stops and movement slows. Shooting, throwing,
 * pleasuring and enemy contact each start an ashamed timer, during which enemies hunt. Morale
 * starts from Statics.Morale and moves to and from enemies through StealMorale and
 * GetMoraleStolen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public float ShootInterval = 0.5f;
    public float GranadeInterval = 1f;
    public float MoveSpeed = 2f;
    
    [Space] 
    public float Morale = 0.1f;
    public float MoraleSteal = 0.03f;
    public float Pleasure = 1f;
    public float PleasureDecrease = 0.05f;
    public float PleasureIncrease = 0.05f;
    public float MinPleasureTime = 1f;
    public float NoPleasureSpeedMult = 0.3f;
    
    [Space]
    public float ShootAshamedTime = 2f;
    public float GranadeAshamedTime = 4f;
    public float PleasureAshamedTime = 5f;
    public float ChaseAshamedTime = 3f;
    
    public GameObject BulletRoot;
    public GameObject LineParent;
    public GameObject GunParent;
    public GameObject BulletSpawnPos;
    public GameObject BulletPrefab;
    public GameObject GranadePrefab;
    public GameObject NoPleasure;
    public GameObject Ashamed;
    public AudioSource MoraleGainSound;

    private float _timeSinceLastShot;
    private float _timeSinceLastGranade;
    private float _ashamedTime;
    private float _totalAshamedTime;
    private float _pleasureTime;
    /// <summary>
    /// Each act overwrites the duration. For example, a shot 1 second after a granade restarts the
    /// timer with 2 seconds instead of the 3 left.
    /// </summary>
    public bool IsAshamed => _ashamedTime < _totalAshamedTime;
    /// <summary>
    /// Pleasuring continues while the button is held, and for at least MinPleasureTime after a
    /// press starts it.
    /// </summary>
    public bool Pleasuring => Input.GetButton("Pleasure") || _pleasureTime < MinPleasureTime;

    private Rigidbody _rb;
    public static Player Instance;
    public SpriteRenderer[] PleasureRnds;
    public AudioSource[] PleasureSounds;
    private int _pleasureIdx;
    /// <summary>
    /// Exceeds 1 once GranadeInterval has passed, and is infinite at start.
    /// </summary>
    public float GranadeAmount => _timeSinceLastGranade / GranadeInterval;

    void Awake()
    {
        _rb = GetComponent<Rigidbody>();
        Instance = this;
    }

    void Start()
    {
        // Infinity lets the first shot and granade fire at once, and starts the player neither
        // ashamed nor pleasuring.
        _timeSinceLastShot = Mathf.Infinity;
        _timeSinceLastGranade = Mathf.Infinity;
        _ashamedTime = Mathf.Infinity;
        _pleasureTime = Mathf.Infinity;
        Morale = Statics.Morale;
    }

    void Update()
    {
        NoPleasure.SetActive(Pleasure <= 0f);
        Ashamed.SetActive(IsAshamed);
        GetComponent<MeshRenderer>().material.color = Color.white;
        // Only Floor is hit, so aim follows the ground under the cursor; y is zeroed so the gun
        // turns only around the vertical axis.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Floor")))
        {
            Vector3 v = hit.point - transform.position;
            v.y = 0;
            BulletRoot.transform.rotation = Quaternion.LookRotation(v, Vector3.up);
        }

        // Firing needs pleasure left, no pleasuring and a passed cooldown; bullets and granades
        // share the ashamed timer.
        if (Input.GetButton("Fire1") && Pleasure > 0f && !Pleasuring && _timeSinceLastShot > ShootInterval)
        {
            GameObject.Instantiate(BulletPrefab, BulletSpawnPos.transform.position, BulletSpawnPos.transform.rotation);
            _timeSinceLastShot = 0f;
            _ashamedTime = 0f;
            _totalAshamedTime = ShootAshamedTime;
        }
        if (Input.GetButton("Fire2") && Pleasure > 0f && !Pleasuring && _timeSinceLastGranade > GranadeInterval)
        {
            GameObject.Instantiate(GranadePrefab, BulletSpawnPos.transform.position, BulletSpawnPos.transform.rotation);
            _timeSinceLastGranade = 0f;
            _ashamedTime = 0f;
            _totalAshamedTime = GranadeAshamedTime;
        }
        
        _timeSinceLastShot += Time.deltaTime;
        _timeSinceLastGranade += Time.deltaTime;
        _ashamedTime += Time.deltaTime;
        _pleasureTime += Time.deltaTime;
        
        // At the default 0.05 per second, full pleasure drains to zero in 20 seconds.
        Pleasure -= PleasureDecrease * Time.deltaTime;
        Pleasure = Mathf.Clamp01(Pleasure);
        // A press starts the minimum time only when pleasure is below 0.99; holding the button
        // still counts through Pleasuring.
        if (Input.GetButtonDown("Pleasure") && Pleasure < 0.99f)
        {
            _pleasureTime = 0f;
        }
        if (Pleasuring)
        {
            GetComponent<MeshRenderer>().material.color = Color.green;
            Pleasure += PleasureIncrease * Time.deltaTime;
            Pleasure = Mathf.Clamp01(Pleasure);
            // Resetting every frame keeps the player ashamed until PleasureAshamedTime after
            // pleasuring ends.
            _ashamedTime = 0f;
            _totalAshamedTime = PleasureAshamedTime;
        }

        Pleasure = Mathf.Clamp01(Pleasure);
        
        // With no morale left the player is never ashamed, so enemies stop hunting.
        if (Morale <= 0f)
            _ashamedTime = Mathf.Infinity;

        LineParent.gameObject.SetActive(Pleasure > 0f && !Pleasuring);
        GunParent.gameObject.SetActive(Pleasure > 0f && !Pleasuring);
        GetComponent<RigReplace>().enabled = !Pleasuring;
    }

    void FixedUpdate()
    {
        if (Pleasuring)
        {
            // -1 means no sprite is chosen yet. One random sprite and its sound are kept for the
            // whole spell. PleasureSounds needs at least as many entries as PleasureRnds.
            if (_pleasureIdx == -1)
            {
                _pleasureIdx = Random.Range(0, PleasureRnds.Length);
                for (int i = 0; i < PleasureRnds.Length; i++)
                {
                    PleasureRnds[i].enabled = i == _pleasureIdx;

                    if (i == _pleasureIdx && !PleasureSounds[i].isPlaying)
                    {
                        PleasureSounds[i].Play();
                    }
                }
            }
        }
        else
        {
            _pleasureIdx = -1;
            for (int i = 0; i < PleasureRnds.Length; i++)
            {
                PleasureRnds[i].enabled = false;
                if (PleasureSounds[i].isPlaying)
                {
                    PleasureSounds[i].Stop();
                }
            }
        }
        // Raw axes reach length about 1.41 on diagonals. With no pleasure, speed becomes, e.g., 2
        // × 0.3 = 0.6.
        _rb.velocity = new Vector3(Input.GetAxisRaw("Horizontal"), 0f, Input.GetAxisRaw("Vertical")) * MoveSpeed * (Pleasure > 0f ? 1f : NoPleasureSpeedMult);
        if (Pleasuring)
            _rb.velocity = Vector3.zero;
        GetComponent<RigReplace>().Velocity = new Vector3(Input.GetAxisRaw("Horizontal"), 0f, Input.GetAxisRaw("Vertical"));
        if (Pleasuring)
            GetComponent<RigReplace>().DisableAll();
    }
    
    public void StealMorale(Enemy other)
    {
        StartCoroutine(DoStealMorale(other));
    }

    public IEnumerator DoStealMorale(Enemy other)
    {
        // Runs only if the gain keeps morale at or below 1. The enemy loses MoraleSteal at once,
        // but the player gains it two seconds later.
        if (Morale + MoraleSteal <= 1f)
        {
            other.Morale -= MoraleSteal;
            yield return new WaitForSeconds(2f);
            Morale += MoraleSteal;
            MoraleGainSound.Play();
        }
    }
    
    public void GetMoraleStolen(Enemy other, float amount)
    {
        // Moves the amount only if the player stays at or above zero; otherwise nothing is
        // transferred.
        if (Morale - amount >= 0f)
        {
            other.Morale += amount;
            Morale -= amount;
        }
    }

    /// <summary>
    /// Enemy calls this on direct contact, restarting the timer with ChaseAshamedTime so a chase
    /// sustains itself.
    /// </summary>
    public void ResetAshamed()
    {
        _ashamedTime = 0f;
        _totalAshamedTime = ChaseAshamedTime;
    }
}
