/// <summary>
/// Holds integer economy values as public compile-time constants with no logic or state. The
/// constants fall into groups by prefix: eleven sword groups with three numbered tiers each, whose
/// values rise from tier 1 to tier 3, then pizza menu income and reward values, five daily rewards
/// rising from 50 to 200, and single values for gate unlocking, lives refill and play-on. Because
/// C# copies const values into each caller at compile time, every assembly that reads them must be
/// rebuilt after a value changes.
/// </summary>
public class DefsEconomics
{
    public const int SWORD_FREEZE_1 = 1424;
    public const int SWORD_FREEZE_2 = 2492;
    public const int SWORD_FREEZE_3 = 3987;
    public const int SWORD_DOUBLE_1 = 1032;
    public const int SWORD_DOUBLE_2 = 1806;
    public const int SWORD_DOUBLE_3 = 2890;
    public const int SWORD_PUMPKIN_1 = 1784;
    public const int SWORD_PUMPKIN_2 = 3122;
    public const int SWORD_PUMPKIN_3 = 4995;
    public const int SWORD_DEFLECT_1 = 2920;
    public const int SWORD_DEFLECT_2 = 5110;
    public const int SWORD_DEFLECT_3 = 8176;
    public const int SWORD_FREEDOM_1 = 3320;
    public const int SWORD_FREEDOM_2 = 5810;
    public const int SWORD_FREEDOM_3 = 8176;
    public const int SWORD_COMBO_1 = 3540;
    public const int SWORD_COMBO_2 = 6195;
    public const int SWORD_COMBO_3 = 9912;
    public const int SWORD_CRITICAL_1 = 3880;
    public const int SWORD_CRITICAL_2 = 6790;
    public const int SWORD_CRITICAL_3 = 10864;
    public const int SWORD_MONEY_1 = 4796;
    public const int SWORD_MONEY_2 = 8393;
    public const int SWORD_MONEY_3 = 13429;
    public const int SWORD_VAJCE_1 = 5220;
    public const int SWORD_VAJCE_2 = 9135;
    public const int SWORD_VAJCE_3 = 14616;
    public const int SWORD_LIVES_1 = 4345;
    public const int SWORD_LIVES_2 = 8038;
    public const int SWORD_LIVES_3 = 12861;
    public const int SWORD_BUBBLE_1 = 7560;
    public const int SWORD_BUBBLE_2 = 13230;
    public const int SWORD_BUBBLE_3 = 21168;

    public const int PIZZAMENU_MAXREWARD = 2880;
    public const int PIZZAMENU_STARTINCOME = 60;
    public const int PIZZAMENU_INCOMEPERNEXTPIZZA = 15;

    public const int DAILY_REWARD_1 = 50;
    public const int DAILY_REWARD_2 = 80;
    public const int DAILY_REWARD_3 = 120;
    public const int DAILY_REWARD_4 = 160;
    public const int DAILY_REWARD_5 = 200;

    public const int GATE_UNLOCK = 1999;
    public const int LIVES_REFILL = 3800;
    public const int PLAY_ON = 3440;
}
