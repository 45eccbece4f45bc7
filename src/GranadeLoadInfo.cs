/*
 * Shows granade cooldown as an image fill. The image is white once the ratio reaches 1 and gray
 * while recharging.
 */
using UnityEngine;
using UnityEngine.UI;

public class GranadeLoadInfo : MonoBehaviour
{
    private Image _image;
    
    void Awake()
    {
        _image = GetComponent<Image>();
    }

    void Update()
    {
        _image.color = Player.Instance.GranadeAmount >= 1f ? Color.white : Color.gray;
        _image.fillAmount = Player.Instance.GranadeAmount;
    }
}
