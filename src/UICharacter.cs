using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UICharacter is used for creating the PlayerUI prefab on the level. Using the easy HpSliders method and subsequent calculations to display health values from BattleCharacters
/// </summary>
public class UICharacter : MonoBehaviour
{
    /// <summary>
    /// HpSlider for displaying unit health. We decided on using sliders (Bars) because we knew we'd won't need exact values since that would obstruct the view on the battlefield.
    /// </summary>
	public Slider currentHp;

    /// <summary>
    /// Second hp slider to predict how much damage the unit would take
    /// </summary>
    public Slider predictedHp;

    // The Sprite image GameObject for visibiliy information
    private Image iconImage;

    /// <summary>
    /// An instance of the BattleCharacter this UI prefab is related to
    /// </summary>
    public BattleCharacter character;

    // The direction in which the current health bar is being animated
    private int updatingHealth;

    // The direction in which the predicted health bar is being animated back
    private int endPrediction;

    // This function is called in the first frame after enabling the GameObject
    void Start()
    {
        // Initialize runs first. The visibility icon then stays hidden until SetVisibilityIcon is
        // called.
        Initialize();
        iconImage = GetComponent<Image>();
        iconImage.enabled = false;
    }

    /// <summary>
    /// Links this UI to its character, sets up the health bars and colours them by faction
    /// </summary>
    public void Initialize()
	{
        if (character != null)
        {
            character.characterUI = this;
            currentHp.maxValue = character.maxHp;
            predictedHp.maxValue = character.maxHp;
            UpdateHealth();
            // Enemies are red, demons dark red and everything else blue. The current bar is
            // translucent (alpha 77), and the predicted bar is opaque.
            if (character.faction != GridObject.Faction.Enemy)
            {
                if (character.faction == GridObject.Faction.Demon)
                {
                    currentHp.fillRect.GetComponent<Image>().color = new Color32(170, 0, 0, 77);
                    predictedHp.fillRect.GetComponent<Image>().color = new Color32(180, 40, 40, 255);
                }
                else
                {
                    currentHp.fillRect.GetComponent<Image>().color = new Color32(0, 155, 211, 77);
                    predictedHp.fillRect.GetComponent<Image>().color = new Color32(0, 155, 211, 255);
                }
            }
            else
            {
                currentHp.fillRect.GetComponent<Image>().color = new Color32(211, 0, 0, 77);
                predictedHp.fillRect.GetComponent<Image>().color = new Color32(227, 65, 65, 255);
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
        // The current bar finishes animating before the predicted bar starts moving back.
        if (updatingHealth != 0)
        {
            // The bar moves 0.25 HP per frame, so a 10 HP change takes 40 frames. The step is
            // exact in float, so from a whole value it lands exactly on the integer target.
            currentHp.value += 0.25f * updatingHealth;
            if (currentHp.value == character.currentHp)
            {
                updatingHealth = 0;
            }
        }
        else if (endPrediction != 0)
        {
            predictedHp.value += 0.25f * endPrediction;
            if (predictedHp.value == character.currentHp)
            {
                endPrediction = 0;
            }
        }
    }

    /// <summary>
    /// A simple function for updating the health from the BattleCharacter to the UI
    /// </summary>
    public void UpdateHealth()
    {
        currentHp.value = character.currentHp;
        predictedHp.value = character.currentHp;
    }

    /// <summary>
    /// A function for making the Health Update more fluid
    /// </summary>
    public void UpdateHealthLerp()
    {
        // This only sets the direction; Update moves the bar. Call it after character.currentHp
        // has changed.
        if (currentHp.value > character.currentHp)
        {
            updatingHealth = -1;
        }
        else if(currentHp.value < character.currentHp)
        {
            updatingHealth = 1;
        }
        else
        {
            updatingHealth = 0;
        }
    }

    /// <summary>
    /// A function to predict how much HP the Object would have after a an attack hits
    /// </summary>
    /// <param name="damage">The damage the attack would deal</param>
    public void PredictHp(int damage)
    {
        // Any running return animation is stopped. The preview is clamped at 0: 5 HP with 8 damage
        // shows 0.
        endPrediction = 0;
        predictedHp.value = Mathf.Max(character.currentHp - damage, 0);
    }

    /// <summary>
    /// A function for ending the fluid HpPrediction
    /// </summary>
    public void PredictFinish()
    {
        // Starts moving the predicted bar back to the actual HP, for example after a target is
        // deselected.
        if (predictedHp.value < character.currentHp)
        {
            endPrediction = 1;
        }
        else if (predictedHp.value > character.currentHp)
        {
            endPrediction = -1;
        }
        else
        {
            endPrediction = 0;
        }
    }

    /// <summary>
    /// Changes the visibility according to the detected player using the UICharacter's Image
    /// </summary>
    /// <param name="icon">The Sprite the Image gets overridden by</param>
    public void SetVisibilityIcon(Sprite icon)
    {
        iconImage.enabled = true;
        iconImage.sprite = icon;
    }

    /// <summary>
    /// Resets the visibility of the player on the UICharacter's Image
    /// </summary>
    public void DisableVisibilityIcon()
    {
        iconImage.enabled = false;
    }
}
