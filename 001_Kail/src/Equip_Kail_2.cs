/*
 * Equipment giving +10% damage, +10% healing and 10 Penetration through its stat bonuses.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
    public class Equip_Kail_2: EquipBase, IP_SkillUse_User
    {
        public override void Init()
        {
            base.Init();
            PlusPerStat.Damage = 10;
            PlusPerStat.Heal = 10;
            PlusStat.Penetration = 10.0f;
        }
        public void SkillUse(Skill SkillD, List<BattleChar> Targets)
        {
        }
    }
}
