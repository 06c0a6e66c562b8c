using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UIDestructable is a class used to handle th visibility of the healthbar over a Destructable
/// </summary>
public class UIDestructable : MonoBehaviour
{
    // Refer to UICharacter.cs class. Not detailed here.
	public Slider currentHp;
    public Slider predictedHp;
    // An instance of the destructableObject
    public DestructableObject destructableObject;
    // Refer to the UICharacter.cs class. Not detailed here.
    private int updatingHealth;
    private int endPrediction;
    // Start is called before the first frame update
    void Start()
    {
        Initialize();
    }
    // Refer to the UICharacter.cs class. Not detailed here.
    public void Initialize()
	{
        // The object gets a reference to these bars. Unlike UICharacter, there is no null check,
        // so destructableObject must be assigned.
        destructableObject.objectUI = this;
        currentHp.maxValue = destructableObject.destructableMaxHP;
        predictedHp.maxValue = destructableObject.destructableMaxHP;
        UpdateHealth();
        // Fixed yellow colours are used: the current bar is translucent and the predicted bar
        // opaque.
        currentHp.fillRect.GetComponent<Image>().color = new Color32(129, 129, 68, 77);
        predictedHp.fillRect.GetComponent<Image>().color = new Color32(229, 229, 122, 255);
    }
	
	// Update is called once per frame
	void Update ()
	{
        // As in UICharacter: 0.25 HP per frame, and the current bar finishes before the predicted
        // bar moves back.
        if (updatingHealth != 0)
        {
            currentHp.value += 0.25f * updatingHealth;
            if (currentHp.value == destructableObject.destructableCurrentHP)
            {
                updatingHealth = 0;
            }
        }
        else if (endPrediction != 0)
        {
            predictedHp.value += 0.25f * endPrediction;
            if (predictedHp.value == destructableObject.destructableCurrentHP)
            {
                endPrediction = 0;
            }
        }
    }
    // Calculates the HP number for HP sliders.
    public void UpdateHealth()
    {
        currentHp.value = destructableObject.destructableCurrentHP;
        predictedHp.value = destructableObject.destructableCurrentHP;
    }
    // Lerps the health bar (makes transition more fluid)
    public void UpdateHealthLerp()
    {
        // This only sets the direction; Update moves the bar after destructableCurrentHP changes.
        if (currentHp.value > destructableObject.destructableCurrentHP)
        {
            updatingHealth = -1;
        }
        else if (currentHp.value < destructableObject.destructableCurrentHP)
        {
            updatingHealth = 1;
        }
        else
        {
            updatingHealth = 0;
        }
    }
    // Shows the health that would remain after the given damage.
    public void PredictHp(int damage)
    {
        endPrediction = 0;
        // The preview is clamped at 0 so the bar never goes below empty. 3 HP with 5 damage shows
        // 0.
        predictedHp.value = Mathf.Max(destructableObject.destructableCurrentHP - damage, 0);
    }

    /// <summary>
    /// Ends the prediction of the predicted damage.
    /// </summary>
    public void PredictFinish()
    {
        // Starts moving the predicted bar back to the actual HP.
        if (predictedHp.value < destructableObject.destructableCurrentHP)
        {
            endPrediction = 1;
        }
        else if (predictedHp.value > destructableObject.destructableCurrentHP)
        {
            endPrediction = -1;
        }
        else
        {
            endPrediction = 0;
        }
    }
}
