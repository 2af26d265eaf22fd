/*
 * Halves healing received by the holder, and AttackEffect heals the holder for 60% of the DMG it
 * reports, via Misc.PerToNum.
 */
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_EC_6 : Buff, IP_SkillUse_Target
    {
        public override void Init()
        {
            base.Init();
            PlusStat.HEALTaken = -50.0f;
        }
        public void AttackEffect(BattleChar hit, SkillParticle SP, int DMG, bool Cri)
        {
            if(DMG != 0 && Misc.PerToNum(DMG, 15) >= 1)
            BChar.Heal(BChar, Misc.PerToNum(DMG, 60));
        }
    }
}
