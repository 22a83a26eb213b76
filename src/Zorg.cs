/*
 * Enemy run by a finite-state machine of coroutines: Idle, Chase, Attack and Die. Each state
 * records itself in _currentState and starts the next state's coroutine before ending. Pausing
 * stops every coroutine, and resuming restarts whichever state was recorded. Idle and Chase raise
 * the static StartAggro and StopAggro events that the energy bar counts. Particle hits lower
 * health and health bar; at zero it dies, spawns an energy cube, and is destroyed. HitPlayer is
 * the actual damage check, separate from the attack loop.
 */
using Teldavia;
using Teldavia.UI;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;

public class Zorg : InteractableBase
{
    private enum FSM { Idle, Chase, Attack, Die }

    [Header("Parameters")]
    [SerializeField] private int _maxHealth;
    /// <summary>
    /// Counts down from _maxHealth by one per particle collision and never goes below 0.
    /// </summary>
    private int currentHealth;

    [SerializeField] private float _visionDistance;
    [SerializeField] private bool _aggresive;
    [SerializeField] private float _attackRange;
    [SerializeField] private int _attackDamage;
    [SerializeField] private float _attackCooldown;
    [SerializeField] private LayerMask _layerHitMask;

    [Header("Components")]
    [SerializeField] private GameObject _energyCubePrefab;
    [SerializeField] private GameObject _dieFX;
    [SerializeField] private Animator _animator;
    [SerializeField] private NavMeshAgent _agent;
    [SerializeField] private AudioSource _audio;
    [SerializeField] private ParticleSystem _hitFX;

    [Header("Health Bar")]
    [SerializeField] private Gradient _healthColor;
    [SerializeField] private UnityEngine.UI.Image _healthBarImage;
    [SerializeField] private GameObject _healthBarCanvasGO;

    [Header("Events")]
    public UnityEvent OnDie;
    public Cinematic OnDeathCinematic;

    private Transform _playerTransform;
    private Transform _myTransform;
    private FSM _currentState;

    public static event Action<Zorg> StartAggro;
    public static event Action<Zorg> StopAggro;

    #region Unity Functions
    private void Start()
    {
        currentHealth = _maxHealth;
        SetHealthBar();

        _myTransform = transform;
        _playerTransform = PlayerController.instance.transform;
        StartCoroutine(Idle());
        // canInteract comes from the base class; the health bar is shown only when the Zorg can be
        // interacted with.
        _healthBarCanvasGO.SetActive(canInteract);
    }

    public override void OnValidate()
    {
    }
    #endregion

    #region FSM Proccess
    public IEnumerator Idle()
    {
        _currentState = FSM.Idle;
        _animator.SetBool(AnimationsID.ZorgMove, false);
        var wait = new WaitForSeconds(0.5f);
        StopMove();

        for (; ; )
        {
            // Checked every 0.5 s: only aggressive Zorgs ever leave Idle, and only when the player
            // is inside vision distance.
            if (_aggresive && Vector3.Distance(_myTransform.position, _playerTransform.position) < _visionDistance)
            {
                if (StartAggro != null)
                {
                    StartAggro(this);
                }
                StartCoroutine(Chasing());
                yield break;
            }
            yield return wait;
        }
    }

    public IEnumerator Chasing()
    {
        _currentState = FSM.Chase;
        AudioManager.Instance.PlaySFX(SFX.ZORG_CHASE_START, transform);
        var wait = new WaitForSeconds(0.3f);
        AudioManager.Instance.PlaySFXSustain(SFX.ZORG_MOVE_SUSTAIN, _audio, 0.5f);

        Vector3 correctPosition, direction = Vector3.zero;
        float distance = 0;
        _animator.SetBool(AnimationsID.ZorgMove, true);
        _agent.isStopped = false;

        for (; ; )
        {
            distance = Vector3.Distance(_myTransform.position, _playerTransform.position);

            if (distance < _attackRange)
            {
                AudioManager.Instance.StopSFXSustain(_audio);
                AudioManager.Instance.PlaySFX(SFX.ZORG_CHASE_END, transform);
                StartCoroutine(Attacking());
                yield break;
            }
            else if (distance > _visionDistance * 1.1f)
            {
                if (StopAggro != null)
                {
                    StopAggro(this);
                }
                AudioManager.Instance.StopSFXSustain(_audio);
                AudioManager.Instance.PlaySFX(SFX.ZORG_CHASE_END, transform);
                StartCoroutine(Idle());
                yield break;
            }

            // Aims at a point 0.9 of the attack range short of the player along the line between
            // them. With range 2, the target is 1.8 units away from the player, inside the range
            // that the next check switches to Attack.
            direction = (_playerTransform.position - _myTransform.position).normalized;
            correctPosition = _playerTransform.position - direction * _attackRange * 0.9f;

            _agent.SetDestination(correctPosition);
            yield return wait;
        }
    }

    public IEnumerator Attacking()
    {
        _animator.SetBool(AnimationsID.ZorgMove, false);
        _currentState = FSM.Attack;
        var wait = new WaitForSeconds(_attackCooldown);
        StopMove();

        // Do-while runs at least one attack, then repeats every _attackCooldown seconds while the
        // player stays within 1.1 times the attack range.
        do
        {
            _myTransform.DOLookAt(_playerTransform.position, 0.3f, AxisConstraint.Y);
            _animator.SetTrigger(AnimationsID.ZorgAttack);
            Invoke(0.6f, () =>
            {
                AudioManager.Instance.PlaySFX(SFX.ZORG_ATTACK_01, transform);
            });
            yield return wait;
        }
        while (Vector3.Distance(_myTransform.position, _playerTransform.position) <= _attackRange * 1.1f);

        StartCoroutine(Chasing());
    }

    private void StopMove()
    {
        // The agent is only stopped and its path cleared while it is on a NavMesh.
        if (_agent.isOnNavMesh)
        {
            _agent.isStopped = true;
            _agent.ResetPath();
        }
    }

    public override void Interact(Action endOfInteractionCallback)
    {
        // A dying Zorg ignores interaction; otherwise interaction makes the player attack it.
        if (_currentState == FSM.Die)
        {
            return;
        }

        PlayerController.instance.Attack(this);
    }

    private void OnParticleCollision(GameObject go)
    {
        // Collisions after death are ignored, so Die cannot start twice.
        if (currentHealth == 0)
            return;

        currentHealth--;
        if (currentHealth == 0)
        {
            // Stopping the FSM first keeps any running state from carrying on alongside Die.
            PauseFSM();
            StartCoroutine(Die());
        }
        else
            StartCoroutine(Hit());

        SetHealthBar();
    }

    private void SetHealthBar()
    {
        // Integer health is cast to float before dividing; for example, 3 of 5 gives 0.6, which
        // picks the bar's colour and fill.
        float percentage = (float)currentHealth / _maxHealth;
        _healthBarImage.CrossFadeColor(_healthColor.Evaluate(percentage), 0.3f, false, true, true);
        DOTween.To(() => _healthBarImage.fillAmount, (x) => _healthBarImage.fillAmount = x, percentage, 0.3f);
    }

    public IEnumerator Hit()
    {
        _animator.SetBool(AnimationsID.ZorgMove, false);
        // Stops the current state, plays the hit reaction for 0.5 s, then ResumeFSM restarts the
        // state saved in _currentState.
        PauseFSM();

        _animator.SetTrigger(AnimationsID.ZorgTakeDamage);
        AudioManager.Instance.PlaySFX(SFX.ZORG_HIT, transform);
        _hitFX.transform.LookAt(PlayerController.instance.transform);
        _hitFX.Play(true);

        yield return new WaitForSeconds(0.5f);

        ResumeFSM();
    }

    public IEnumerator Die()
    {
        // Only aggressive Zorgs raise StopAggro here, matching Idle, where only they raise
        // StartAggro.
        if (_aggresive && StopAggro != null)
        {
            StopAggro(this);
        }

        _animator.SetBool(AnimationsID.ZorgMove, false);
        // Setting Die makes Interact ignore input and leaves ResumeFSM with nothing to restart.
        _currentState = FSM.Die;
        _animator.SetTrigger(AnimationsID.ZorgDie);

        // Destroys the health bar's parent object, not just the image.
        Destroy(_healthBarImage.transform.parent.gameObject);
        var vfx = Instantiate(_dieFX, transform.position, transform.rotation);
        AudioManager.Instance.PlaySFX(SFX.ZORG_DIE, transform);
        Invoke(1, () =>
        {
            AudioManager.Instance.PlaySFX(SFX.ZORG_DIE_2, transform);
        });
        if (OnDeathCinematic != null)
        {
            OnDeathCinematic.Execute(this, null);
        }
        OnDie.Invoke();

        // The energy cube spawns, and the death effect and the Zorg are removed, only after a 4
        // second wait.
        yield return new WaitForSeconds(4);

        Instantiate(_energyCubePrefab, transform.position, Quaternion.identity);
        Destroy(vfx);
        Destroy(gameObject);
    }
    #endregion

    #region Utils
    private void PauseFSM()
    {
        // Stops every coroutine on this Zorg, not only the state loop.
        StopAllCoroutines();
    }

    public void ResumeFSM()
    {
        // Works only because each state coroutine writes _currentState when it starts; a Die state
        // restarts nothing.
        switch (_currentState)
        {
            case FSM.Idle:
                StartCoroutine(Idle());
                break;
            case FSM.Chase:
                StartCoroutine(Chasing());
                break;
            case FSM.Attack:
                StartCoroutine(Attacking());
                break;
            default:
                break;
        }
    }

    private void OnDrawGizmosSelected()
    {
    }

    public void HitPlayer()
    {
        RaycastHit hit;
        // Casts a sphere of radius 1 from one unit above the Zorg along its forward direction, up
        // to the attack range, and counts trigger colliders. The player takes damage only if
        // something on the hit mask is struck.
        if (Physics.SphereCast(new Ray(transform.position + Vector3.up, transform.forward), 1f, out hit, _attackRange,
             _layerHitMask, QueryTriggerInteraction.Collide))
        {
            PlayerController.instance.Hit(_attackDamage, this, hit.point);
        }
    }
    #endregion
}
