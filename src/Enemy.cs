/*
 * Drives an enemy through a state machine on a NavMeshAgent: roaming between waypoints, lured to a
 * granade area, hunting the player, or dead. Seeing the player, or a hunting enemy, starts a hunt
 * while the player is ashamed. Touching the player drains the player's morale into this enemy.
 * While lured, the enemy is vulnerable: its BulletDestroyer is on, bullet hits move its morale to
 * the player, and morale at or below zero kills it. Models, indicators and sounds follow the state
 * every frame.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    public enum EnemyState
    {
        Roaming,
        GranadeBlinded,
        Hunting,
        Dead
    }
    
    public enum Pathing
    {
        Random,
        Path
    }

    public float Morale = 1f;
    public Pathing MovementType;
    public float MoraleSteal = 0.05f;
    public float RotationSpeed = 200f;
    /// <summary>
    /// Only a lured enemy can be hurt; Update copies this flag into the BulletDestroyer, so bullets
    /// end on the enemy only then.
    /// </summary>
    public bool Vulnerable => _state == EnemyState.GranadeBlinded;

    public Transform SightParent;
    public Transform WaypointsParent;
    public GameObject HuntingIndicator;
    public GameObject BaitIndicator;
    public AudioSource DeathSound;
    public AudioSource HitSound;
    public AudioSource DrainSound;
    public AudioSource SpottedSound;
    public GameObject Normal;
    public GameObject Dead;

    private int _pathIndex;
    private NavMeshAgent _agent;
    private EnemyState _state;
    public bool Hunting => _state == EnemyState.Hunting;

    private GameObject _granade;

    void Awake()
    {
        _agent = GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        SightParent.gameObject.SetActive(_state != EnemyState.Dead);
        Normal.gameObject.SetActive(_state != EnemyState.Dead);
        Dead.gameObject.SetActive(_state == EnemyState.Dead);
        
        // The lure ends once its granade object is destroyed; Unity's null comparison is true for
        // destroyed objects.
        if (_state == EnemyState.GranadeBlinded && _granade == null)
        {
            _state = EnemyState.Roaming;
        }

        if (_state != EnemyState.GranadeBlinded)
        {
            BaitIndicator.SetActive(false);
        }
        // A new waypoint is picked only after the current one is reached. Random may pick the same
        // point again; Path walks the children in order and wraps back to the first.
        if (_state == EnemyState.Roaming && PathfindingDone())
        {
            if (MovementType == Pathing.Random)
            {
                int i = Random.Range(0, WaypointsParent.childCount);
                _agent.SetDestination(WaypointsParent.GetChild(i).position);
            }
            else if (MovementType == Pathing.Path)
            {
                _agent.SetDestination(WaypointsParent.GetChild(_pathIndex).position);
                _pathIndex++;
                Debug.Log("Stopped");
                if (_pathIndex >= WaypointsParent.childCount)
                    _pathIndex = 0;
            }
        }

        if (_state == EnemyState.Hunting)
        {
            _agent.SetDestination(Player.Instance.transform.position);
            // A hunt lasts only while the player stays ashamed; direct contact renews that through
            // ResetAshamed.
            if (!Player.Instance.IsAshamed)
            {
                _state = EnemyState.Roaming;
                HuntingIndicator.SetActive(false);
            }
        }

        GetComponentInChildren<RigReplace>().Velocity = GetComponent<NavMeshAgent>().velocity;
        GetComponent<BulletDestroyer>().enabled = Vulnerable;
        // Drain emissions reset this timer about every 0.5 seconds. The drain sound therefore
        // keeps playing during steady contact and stops 0.6 seconds after contact ends.
        _emitTime += Time.deltaTime;
        if (_emitTime > 0.6f)
        {
            if (DrainSound.isPlaying)
                DrainSound.Stop();
        }
    }

    void LateUpdate()
    {
        if (_agent.hasPath && _state != EnemyState.Dead)
        {
            // Turns toward the next path corner, not the final destination, at RotationSpeed
            // degrees per second, with y removed so the body does not tilt.
            Vector3 dir = _agent.steeringTarget - transform.position;
            dir.y = 0f;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), RotationSpeed*Time.deltaTime);
        }
    }
    
    private float _emitTime;

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.GetComponent<Bullet>() != null && Vulnerable)
        {
            // StealMorale lowers this enemy's Morale right away, before its coroutine first
            // yields, so the death check below sees the new value.
            Player.Instance.StealMorale(this);
            _emitTime = 0f;
            GetComponentInChildren<ParticleSystem>().Emit(1);
            if (Morale <= 0f)
            {
                _state = EnemyState.Dead;
                DeathSound.Play();
            }
            else
                HitSound.Play();
        }
    }

    void OnTriggerStay(Collider other)
    {
        // The other collider counts as seen only if no Wall lies on the line to it; the ray
        // reaches 0.2 past it. Seeing the player chases and drains, while seeing a hunting enemy
        // only spreads the hunt.
        if (!Physics.Raycast(transform.position, other.transform.position - transform.position, Vector3.Distance(transform.position, other.transform.position) + 0.2f, 1 << LayerMask.NameToLayer("Wall")))
        {
            var enemy = other.gameObject.GetComponent<Enemy>();
            var player = other.gameObject.GetComponent<Player>();
            if (player || (enemy && enemy.Hunting))
            {
                ChasePlayer(player != null);
            }
        }
        

        // Only a roaming enemy can be lured. The bait indicator grows from zero to scale 13 in 0.4
        // seconds, then settles to 8 in 0.2 seconds.
        if (other.gameObject.GetComponent<GranadeRadius>() && _state == EnemyState.Roaming)
        {
            _state = EnemyState.GranadeBlinded;
            _agent.SetDestination(other.transform.position);
            _granade = other.gameObject;
            if (!BaitIndicator.activeSelf)
            {
                BaitIndicator.SetActive(true);
                BaitIndicator.transform.localScale = Vector3.zero;
                var seq = DOTween.Sequence();
                seq.Append(BaitIndicator.transform.DOScale(13f, 0.4f));
                seq.Append(BaitIndicator.transform.DOScale(8f, 0.2f));
                seq.Play();
            }
        }
    }

    /// <summary>
    /// Hunts only if the player is ashamed, has morale left, and this enemy is alive. With direct
    /// set, the drain is MoraleSteal times the step time, e.g. 0.05 × 0.02 = 0.001 per physics
    /// step.
    /// </summary>
    public void ChasePlayer(bool direct)
    {
        var p = Player.Instance;
        if (p && p.IsAshamed && p.Morale > 0f && _state != EnemyState.Dead)
        {
            if (_state != EnemyState.Hunting)
            {
                HuntingIndicator.SetActive(true);
                SpottedSound.Play();
                HuntingIndicator.transform.localScale = Vector3.zero;
                var seq = DOTween.Sequence();
                seq.Append(HuntingIndicator.transform.DOScale(13f, 0.4f));
                seq.Append(HuntingIndicator.transform.DOScale(8f, 0.2f));
                seq.Play();
                
                _state = EnemyState.Hunting;
            }
        
            if (direct)
            {
                p.ResetAshamed();
                if (_emitTime > 0.5f && p.Morale > 0f)
                {
                    _emitTime = 0f;
                    // Limits the player's particle forces to this enemy's force field, so the
                    // emitted particle is pulled toward this enemy.
                    var force = p.GetComponentInChildren<ParticleSystem>().externalForces;
                    force.influenceFilter = ParticleSystemGameObjectFilter.List;
                    force.RemoveAllInfluences();
                    force.AddInfluence(GetComponentInChildren<ParticleSystemForceField>());
                    p.GetComponentInChildren<ParticleSystem>().Emit(1);
                }

                p.GetMoraleStolen(this, MoraleSteal * Time.deltaTime);
                if (!DrainSound.isPlaying)
                {
                    DrainSound.Play();
                }
            }
                
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving the area ends the lure even while the granade still exists.
        if (other.gameObject.GetComponent<GranadeRadius>() && _state == EnemyState.GranadeBlinded)
        {
            _state = EnemyState.Roaming;
        }
    }
    
    /// <summary>
    /// True when no path is being computed, the agent is within stopping distance, and it either
    /// has no path or has stopped moving.
    /// </summary>
    bool PathfindingDone()
    {
        if (!_agent.pathPending)
        {
            if (_agent.remainingDistance <= _agent.stoppingDistance)
            {
                if (!_agent.hasPath || _agent.velocity.sqrMagnitude == 0f)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
