/*
 * A defense buff that grows with the run's bMist level. Each damaging hit on the holder removes
 * one stack unless the player holds Relic_Kail_1. At level 3 or more, drawing S_Transcendence_Main
 * draws another card and grants 1 AP.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_R10_S : Buff, IP_Hit, IP_Draw
    {
        bool holdsRelic = false;
        int level = 0;
        public override void Init()
        {
            base.Init();
            PlusStat.def = 10.0f;
            // Without save data, only the base 10 defense applies and level stays 0.
            if (PlayData.TSavedata != null)
            {
                foreach (var ba in PlayData.TSavedata.Passive_Itembase)
                {
                    if (ba != null)
                    {
                        // Holding Relic_Kail_1 sets holdsRelic, which stops damaging hits from
                        // removing stacks.
                        if (ba.itemkey == "Relic_Kail_1")
                        {
                            holdsRelic = true;
                            break;
                        }
                    }
                }
                // The levels build on each other: level 1 raises defense to 15 and level 2 adds
                // Strength.
                if (PlayData.TSavedata.bMist != null) level = PlayData.TSavedata.bMist.Level;
                if (level >= 1)
                {
                    PlusStat.def = 15.0f;
                }
                if (level >= 2)
                {
                    PlusStat.Strength = true;
                }
                if (level >= 4)
                {
                    // At level 4 or more, both stat fields are replaced by the bMist enemy rule
                    // stats, so Strength and 15 defense are set again afterward.
                    PlusPerStat = PlayData.TSavedata.bMist.RuleChange.EnemyPerStat;
                    PlusStat = PlayData.TSavedata.bMist.RuleChange.EnemyStat;
                    PlusStat.Strength = true;
                    PlusStat.def = 15;
                }
            }
        }
        public void Hit(SkillParticle sp, int dmg, bool cri)
        {
            if (sp.SkillData.IsDamage && !holdsRelic)
            {
                // The queued coroutine calls SelfStackDestroy, taking one stack per damaging hit.
                BattleSystem.DelayInput(RemoveStack());
            }
        }
        public System.Collections.IEnumerator RemoveStack()
        {
            SelfStackDestroy();
            yield return null;
        }
        public System.Collections.IEnumerator Draw(Skill Drawskill, bool NotDraw)
        {
            if (level >= 3)
            {
                if(Drawskill.MySkill.KeyID == GDEItemKeys.Skill_S_Transcendence_Main)
                {
                    BattleSystem.instance.AllyTeam.Draw();
                    BattleSystem.instance.AllyTeam.AP += 1;
                }
            }
            yield return null;
        }
    }
}
