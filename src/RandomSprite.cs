/*
 * At start, shows a random entry of Sprites; the integer Range excludes Length.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
    public Sprite[] Sprites;

    private void Start()
    {
        GetComponent<SpriteRenderer>().sprite = Sprites[Random.Range(0, Sprites.Length)];
    }
}
