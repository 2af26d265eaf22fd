/*
 * A debuff that sets the bearer's damage to -15%. If any living ally holds B_Kail_EC_18, it also
 * gains a damage tick of 15% of Usestate_F's attack, computed in Init and again whenever a buff is
 * added.
 */
using System;
using GameDataEditor;

namespace Kail
{
    class B_Kail_R11: Buff,IP_BuffAdd
    {
        public override void Init()
        {
            try
            {
                bool allyHasEC18 = false;
                foreach (var ally in BattleSystem.instance.AllyTeam.AliveChars)
                {
                    if (ally.BuffFind("B_Kail_EC_18"))
                        allyHasEC18 = true;
                }
                if (allyHasEC18)
                    PlusDamageTick = Convert.ToInt32(Usestate_F.GetStat.atk * 0.15f);
                else
                    PlusDamageTick = 0;
            }
            catch { PlusDamageTick = 0; }
            PlusPerStat.Damage = -15;
            base.Init(); 
        }
        public void Buffadded(BattleChar BuffUser, BattleChar BuffTaker, Buff addedbuff)
        {
            try
            {
                bool allyHasEC18 = false;
                foreach (var ally in BattleSystem.instance.AllyTeam.AliveChars)
                {
                    if (ally.BuffFind("B_Kail_EC_18"))
                        allyHasEC18 = true;
                }
                if (allyHasEC18)
                    PlusDamageTick = Convert.ToInt32(Usestate_F.GetStat.atk * 0.15f);
                else
                    PlusDamageTick = 0;
            }
            catch { PlusDamageTick = 0; }
            // The damage modifier is reassigned on each buff add, so it holds at -15 rather than
            // stacking.
            PlusPerStat.Damage = -15;
        }
    }
}
