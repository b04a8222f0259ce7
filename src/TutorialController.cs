using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

/// <summary>
/// The table of start-of-level tutorials. Built on each read, so the texts follow the current
/// language. The game shows an entry only while its level is the player's current level.
/// </summary>
public static class TutorialController
{
    public static List<Tutorial> tutorialGame
    {
        get
        {
            LanguageManager lm = LanguageManager.Instance;
            return new List<Tutorial>
            {
                // Level 1: the first cut.
                new Tutorial { Level = 1, CookType = ScriptCook.Type.RukaHore, PosX = -320, Flip = false,
                               Text = lm.GetTextValue("TutorialGame.FirstCut") },
                // Level 2: ingredients left over at the target become the bonus wave.
                new Tutorial { Level = 2, CookType = ScriptCook.Type.RukaHore, PosX = -320, Flip = false,
                               Text = lm.GetTextValue("TutorialGame.BonusIngredientsIntro") },
                // Level 8: what must not be sliced (the popup repeats it during play).
                new Tutorial { Level = 8, CookType = ScriptCook.Type.RukaHore, PosX = 320, Flip = true,
                               Text = lm.GetTextValue("TutorialGame.DontSlice1"), icons = new [] { "bomb_icon" } }
            };
        }
    }
}
