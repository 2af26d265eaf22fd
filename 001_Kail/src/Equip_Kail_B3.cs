/*
 * Equipment adding 15 crowd control resistance and 10 defense. At battle start, every living enemy
 * gets B_Taunt from the wearer.
 */
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
    public class Equip_Kail_B3 : EquipBase, IP_BattleStart_Ones
    {
        public override void Init()
        {
            base.Init();
            PlusStat.RES_CC = 15.0f;
            PlusStat.def = 10.0f;
        }
        public void BattleStart(BattleSystem battleSystem)
        {
            foreach (var enemy in BattleSystem.instance.EnemyTeam.AliveChars)
            {
                enemy.BuffAdd("B_Taunt", BChar);
            }
        }
    }
}
