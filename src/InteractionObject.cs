using UnityEngine;

/// <summary>
/// Base for objects a unit interacts with; it adds nothing to GridObject.
/// </summary>
public class InteractionObject : GridObject
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
