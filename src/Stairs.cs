/*
 * Acts as a level exit: while the player stands in its trigger it shows whether morale meets
 * LevelData's target, and on Interact either loads the next scene or plays a refusal sound. It
 * also goes back to the Start scene when LevelData reports death, and copies the player's morale
 * into Statics every frame. Once any load begins, Update does nothing more.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Stairs : MonoBehaviour
{
    public AudioSource _cantAdvanceSound;
    public AudioSource AdvanceSound;

    public GameObject NotEnoughParent;
    public GameObject AdvanceParent;

    public bool ToWinScreen;
    public GameObject Arrow;

    bool _playerInRange;
    bool _loading;

    public string Next;

    void Start()
    {
        // Bobs the arrow to local z 0.9 and back, one second each way, forever.
        Arrow.transform.DOLocalMoveZ(.9f, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Player>() != null)
        {
            _playerInRange = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<Player>() != null)
        {
            _playerInRange = false;
        }
    }

    void Update()
    {
        if (_loading) return;

        if (LevelData.Instance.Dead)
        {
            Debug.Log("Dead");
            StartCoroutine(LoadLevel("Start", true));
        }

        Statics.Morale = Player.Instance.Morale;

        // Reaching the target exactly counts; morale 0.5 with target 0.5 allows advancing.
        bool adv = Player.Instance.Morale >= LevelData.Instance.MoraleTarget;

        if (_playerInRange)
        {
            NotEnoughParent.SetActive(!adv);
            AdvanceParent.SetActive(adv);

            if (Input.GetButtonDown("Interact"))
            {
                Debug.Log("Interact");
                if (adv)
                {
                    Advance();
                    AdvanceSound.Play();
                }
                else
                {
                    _cantAdvanceSound.Play();
                }
            }
        }
        else
        {
            NotEnoughParent.SetActive(false);
            AdvanceParent.SetActive(false);
        }

        // The arrow shows readiness even when the player is out of range.
        Arrow.gameObject.SetActive(adv);
    }

    public void Advance()
    {
        // ToWinScreen takes precedence over Next.
        if (ToWinScreen)
        {
            StartCoroutine(LoadLevel("Win", false));
        }
        else
        {
            StartCoroutine(LoadLevel(Next, false));
        }
    }

    /// <summary>
    /// _loading is set before the optional wait, so no second load starts during it. The wait uses
    /// real time, so it still runs when timeScale is zero.
    /// </summary>
    public IEnumerator LoadLevel(string name, bool wait)
    {
        if (!_loading)
        {
            _loading = true;
            if (wait) yield return new WaitForSecondsRealtime(3);
            Debug.Log("Loading.");
            yield return Fader.Instance.Fade();
            SceneManager.LoadScene(name);
        }
    }
}
