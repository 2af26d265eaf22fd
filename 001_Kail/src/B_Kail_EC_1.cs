/*
 * Scales the holder's percent damage bonus with how low its own HP is, set once in Init and
 * recomputed whenever the HP change hook fires.
 */
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_EC_1 : Buff, IP_HPChange
    {
        public override void Init()
        {
            base.Init();
            // Tiers are tested from the lowest HP upward and every bound is inclusive. With maxhp
            // 100 and HP 20, the first test fails (20 > 10) and the second holds, giving +35%.
            // Above half HP the bonus is 0.
            if (BChar.HP <= BChar.GetStat.maxhp * 0.10)
            {
                PlusPerStat.Damage = 50;
            }
            else if (BChar.HP <= BChar.GetStat.maxhp * 0.25)
            {
                PlusPerStat.Damage = 35;
            }
            else if (BChar.HP <= BChar.GetStat.maxhp * 0.35)
            {
                PlusPerStat.Damage = 25;
            }
            else if (BChar.HP <= BChar.GetStat.maxhp * 0.50)
            {
                PlusPerStat.Damage = 15;
            }
            else
                PlusPerStat.Damage = 0;
        }
        /// <summary>
        /// Because the tier is recomputed here, healing back above a bound lowers the bonus again,
        /// not only damage raising it.
        /// </summary>
        public void HPChange(BattleChar bc, bool Healed)
        {
            // The same tiers as Init, read from BChar, not from bc.
            if (BChar.HP <= BChar.GetStat.maxhp * 0.10)
            {
                if (PlusPerStat.Damage != 50) PlusPerStat.Damage = 50;
            }
            else if (BChar.HP <= BChar.GetStat.maxhp * 0.25)
            {
                if (PlusPerStat.Damage != 35) PlusPerStat.Damage = 35;
            }
            else if (BChar.HP <= BChar.GetStat.maxhp * 0.35)
            {
                if (PlusPerStat.Damage != 25) PlusPerStat.Damage = 25;
            }
            else if (BChar.HP <= BChar.GetStat.maxhp * 0.50)
            {
                if (PlusPerStat.Damage != 15) PlusPerStat.Damage = 15;
            }
            else
                PlusPerStat.Damage = 0;
        }
    }
}
