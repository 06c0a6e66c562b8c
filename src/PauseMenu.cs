using UnityEngine;

/// <summary>
/// Pauses the battle: while GameIsPaused, battle and tile input is ignored.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// True while the game is paused.
    /// </summary>
    public static bool GameIsPaused = false;

    void Update()
    {
        if (Input.GetKeyDown("escape"))
        {
            GameIsPaused = !GameIsPaused;
        }
    }
}
