using UnityEngine;

/// <summary>
/// UIClimbArrow is a class for controlling the arrow animator based on the BattleField methods
/// </summary>
public class UIClimbArrow : MonoBehaviour
{
    // The animator controlling the visual presentation of the Arrow
    private Animator climbAnimator;
    /// <summary>
    /// This starts as true, so a first call with true leaves the animator's isActive at its own
    /// initial value.
    /// </summary>
    private bool climbActive = true;

    // This function is called in the first frame after enabling the GameObject
    void Start()
    {
        climbAnimator = this.gameObject.GetComponent<Animator>();
    }

    /// <summary>
    /// A function for updating the animator state based on whether climbing is possible
    /// </summary>
    public void SetClimbingActive(bool climbAbility)
    {
        // The parameter is only written when the requested state changes.
        if (climbAbility != climbActive)
        {
            climbAnimator.SetBool("isActive", climbAbility);
            climbActive = climbAbility;
        }
    }
}
