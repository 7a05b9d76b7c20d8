/*
 * Holds a clamped stat for an animal. The setter keeps Value between 0 and maxValue, fires
 * OnLowValue or OnNormalValue when lowValue is crossed, and for the player sets the bar's fill to
 * value over maxValue. Assignments are ignored entirely while inMenu is set.
 */
using UnityEngine;

public class StatAbility : PassiveAbility
{
	public StatBar statBar;

    [SerializeField]
	private float value;
	public float lowValue=0.25f;
	public float maxValue=100;
    

	public int[] perLevelStats;

    public float Value
    {
        get { return value; }
        set
        {
            if (!inMenu)
            {
                // Compares the new value with the stored one before saving: going from 0.3 to 0.2
                // with lowValue 0.25 fires OnLowValue once, and staying below fires nothing.
                if (value < lowValue && this.value >= lowValue)
                {
                    OnLowValue();
                }
                else if (value >= lowValue && this.value < lowValue)
                {
                    OnNormalValue();
                }

                // With maxValue 100, 130 is stored as 100 and -5 as 0.
                if (value <= maxValue)
                {
                    if (value > 0)
                    {
                        this.value = value;
                    }
                    else
                    {
                        this.value = 0;
                    }
                }
                else
                {
                    this.value = maxValue;
                }
                if (playerAbility)
                {
                    statBar.FillAmount = this.value/maxValue;
                }
            }
        }
    }

    protected override void Awake()
    {
        // Set on the field directly, so reads before Start see a full stat; Start then assigns it
        // through the setter, which also fills the bar.
        value = maxValue;
        base.Awake();
    }

    protected override void Start()
	{
        base.Start();
        Value = maxValue;
    }

    protected virtual void OnNormalValue()
    {
    }

    protected virtual void OnLowValue()
    {
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // Level indexes perLevelStats directly; the current value is not rescaled, and
        // UpdateToMaxValue refills it.
        maxValue = perLevelStats[level];
    }

    public void UpdateToMaxValue()
    {
        Value = maxValue;
    }
}
