/*
 * Adds 1 to MPR and rewrites incoming damage: 2 or 3 is added to it, defense-ignoring damage
 * becomes 0, and any hit is capped at 25% of max HP.
 */
using System;
using GameDataEditor;

namespace Kail
{
    class B_Kail_EC_SP2: Buff, IP_DamageTakeChange
    {
        public override void Init()
        {
            base.Init();
            PlusStat.MPR = 1;
        }
        public int DamageTakeChange(BattleChar User, int Dmg, bool Cri, bool NODEF = false, bool NOEFFECT = false)
        {
            System.Random random_Damage_v = new System.Random();
            Dmg += random_Damage_v.Next(2, 4);
            // NODEF is checked after the random addition, so those hits return 0 whatever the
            // roll.
            if (NODEF) return 0;
            else if (Dmg >= Convert.ToInt32(Misc.PerToNum(BChar.GetStat.maxhp, 25)))
            {
                return Convert.ToInt32(Misc.PerToNum(BChar.GetStat.maxhp, 25));
            }
            else
                return Dmg;
        }
    }
}
