using UnityEngine;
using UnityEngine.UI;

public class GranadeLoadInfo : MonoBehaviour
{
    private Image _sr;
    
    void Awake()
    {
        _sr = GetComponent<Image>();
    }

    void Update()
    {
        _sr.color = Player.Instance.GranadeAmount >= 1f ? Color.white : Color.gray;
        _sr.fillAmount = Player.Instance.GranadeAmount;
    }
}
