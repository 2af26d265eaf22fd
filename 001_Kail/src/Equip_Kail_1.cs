/*
 * Equipment adding 2 attack, 10 crit chance and 15 crit damage. Each time the wearer uses a skill
 * that spent 4 or more AP, the ally team gets 2 AP back.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
    /// <summary>
    /// 공격력 2 상승 치명타율 10%,치명타피해 15% 상승, AP소모가 4 이상인 카드를 사용시 AP +2  
    /// </summary>
    public class Equip_Kail_1: EquipBase, IP_SkillUse_User
    {
        public override void Init()
        {
            base.Init();
            PlusStat.atk = 2.0f;
            PlusStat.cri = 10.0f;
            PlusStat.PlusCriDmg = 15.0f;
        }
        public void SkillUse(Skill SkillD,List<BattleChar> Targets)
        {
            if (SkillD.UsedApNum >= 4)
            {
                BattleSystem.instance.AllyTeam.AP += 2;
            }
        }
    }
}
