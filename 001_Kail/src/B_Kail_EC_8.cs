/*
 * When damage is taken and Target carries B_Neardeath, the buff removes itself and heals Target by
 * the absolute value of its HP, plus Dmg, plus 5.
 */
using GameDataEditor;
using Debug = System.Diagnostics.Debug;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
    class B_Kail_EC_8 : Buff, IP_DamageTake
    {
        public override void Init()
        {
            base.Init();
        }
        public void DamageTake(BattleChar User, int Dmg, bool Cri, ref bool resist, bool NODEF = false, bool NOEFFECT = false, BattleChar Target = null)
        {
            if (Target.BuffFind(GDEItemKeys.Buff_B_Neardeath, false))
            {
                SelfDestroy();
                // HP -4 and Dmg 10 give a heal of 19.
                Target.Heal(Target, Mathf.Abs(Target.HP) + Dmg+5);
            }
        }
    }
}
