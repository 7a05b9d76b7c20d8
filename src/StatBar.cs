using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar whose image eases to FillAmount; FillRaw sets it at once.
/// </summary>
public class StatBar : MonoBehaviour
{
    public Image image;
    public float speed = 2;

    private float fillAmount = 1;

    public float FillAmount
    {
        get { return fillAmount; }
        set { fillAmount = value; }
    }

    public void FillRaw(float value)
    {
        fillAmount = value;
        image.fillAmount = value;
    }

    void Update()
    {
        image.fillAmount = Mathf.MoveTowards(image.fillAmount, fillAmount, speed * Time.unscaledDeltaTime);
    }
}
