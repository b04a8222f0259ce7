using UnityEngine;
using System.Collections;
using SmartLocalization;

/// <summary>
/// Spawns the small floating texts of the game scene where something happened: deflects left,
/// coins from a money bag, critical hits and combos. Each text is a ScriptText, which shows
/// itself and goes away on its own.
/// </summary>
public class TextController : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private ScriptText textPrefab;

    #endregion Inspector

    public void CreateDeflectText(Vector3 position, int deflectsLeft)
    {
        CreateText(position, string.Format(LanguageManager.Instance.GetTextValue("Game.DeflectsLeft"), deflectsLeft));
    }

    public void CreateCoinsText(Vector3 position, int coins)
    {
        CreateText(position, "+" + coins.ToString());
    }

    public void CreateCriticalText(Vector3 position, int score)
    {
        CreateText(position, string.Format(LanguageManager.Instance.GetTextValue("Game.Critical"), score));
    }

    /// <summary>
    /// The combo modifier of the sword's Combo ability is shown as a separate addition.
    /// </summary>
    public void CreateComboText(Vector3 position, int score, int comboModifier)
    {
        string text = string.Format(LanguageManager.Instance.GetTextValue("Game.Combo"), score);
        if (comboModifier > 0)
        {
            text += " +" + comboModifier.ToString();
        }
        CreateText(position, text);
    }

    private void CreateText(Vector3 position, string text)
    {
        ScriptText scriptText = Instantiate(textPrefab, position, Quaternion.identity) as ScriptText;
        scriptText.Text = text;
    }
}
