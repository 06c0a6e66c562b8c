using UnityEngine;
using UnityEngine.UI;

public class CharacterPortrait : MonoBehaviour
{
    /// <summary>
    /// Pose sprites for one character's portrait.
    /// </summary>
    public Sprite[] characterPoses;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
