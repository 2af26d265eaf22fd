/*
 * Counts the holder's skill uses up to 13. At 13, each further use gives every living ally
 * B_Kail_EC_7_Ex and adds 13 to the ally team's WaitCount, and non-DOT damage the holder deals
 * gains an extra 13% hit until turn end resets the count.
 */
using System;
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_EC_7 : Buff, IP_TurnEnd, IP_DealDamage, IP_SkillUse_User_After
    {
        public int usedCard = 0;
        public override void Init()
        {
            base.Init();
        }
        public void TurnEnd()
        {
            // The count resets only at 13; a lower count carries over into the next turn.
            if(usedCard == 13)
            {
                usedCard = 0;
            }
        }
        public void DealDamage(BattleChar battleChar, int dmg, bool cri, bool dot)
        {
            if(usedCard == 13 && !dot)
            {
                // For example, a 40 damage hit adds Convert.ToInt32(5.2) = 5. The extra is dealt as
                // a DOT-flagged hit, so it cannot trigger itself again.
                battleChar.Damage(BChar, Convert.ToInt32(dmg * 0.13), cri, true, false, 0, false, false, false);
            }
        }
        public void SkillUseAfter(Skill skill)
        {
            // Once capped, usedCard stays at 13, so every later skill use in the same turn repeats
            // the grant below.
            ++usedCard;
            if(usedCard >= 13)
            {
                usedCard = 13;
            }
            if(usedCard == 13 && PlusStat.dod != 13)
            {
                foreach(var bc in BattleSystem.instance.AllyTeam.AliveChars)
                {
                    bc.BuffAdd("B_Kail_EC_7_Ex", BChar);
                }
                BattleSystem.instance.AllyTeam.WaitCount += 13;
            }
        }
        public override string DescExtended()
        {
            return base.DescExtended().Replace("&a", usedCard.ToString());
        }
    }
}
