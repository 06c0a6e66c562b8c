using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the units' portraits in turn order, side by side.
/// </summary>
public class TurnOrderUI : MonoBehaviour
{
    /// <summary>
    /// Distance between two portraits in the row.
    /// </summary>
    public float spacing = 100f;

    private List<GameObject> portraits = new List<GameObject>();

    /// <summary>
    /// Takes away the portraits shown before and shows a copy of each unit's portrait in the
    /// list's order.
    /// </summary>
    public void UpdateTurnOrder(List<BattleCharacter> characters)
    {
        foreach (GameObject portrait in portraits)
        {
            Destroy(portrait);
        }
        portraits.Clear();
        foreach (BattleCharacter character in characters)
        {
            if (character.portraitPrefab != null)
            {
                GameObject portrait = Instantiate(character.portraitPrefab);
                portrait.transform.SetParent(transform);
                portrait.transform.localPosition = new Vector3(portraits.Count * spacing, 0, 0);
                portraits.Add(portrait);
            }
        }
    }
}
