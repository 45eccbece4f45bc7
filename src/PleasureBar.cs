/*
 * Sizes a scrollbar handle to the player's Pleasure, from 0 to 1, each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PleasureBar : MonoBehaviour
{
    private Scrollbar _scrollbar;
    
    void Awake()
    {
        _scrollbar = GetComponent<Scrollbar>();
    }

    void Update()
    {
        _scrollbar.size = Player.Instance.Pleasure;
    }
}
