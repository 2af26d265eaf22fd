/*
 * Equipment adding 15 DOT resistance and 2 reg, and cutting defense-ignoring damage to 75%.
 */
using System;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
    /// <summary>
    /// 오염 저항15% 턴 회복 2 방어시 적 방어무시 데미지 25% 감소
    /// </summary>
    public class Equip_Kail_B2 : EquipBase, IP_DamageTakeChange
    {
        public override void Init()
        {
            base.Init();
            PlusStat.RES_DOT = 15.0f;
            PlusStat.reg = 2.0f;
        }
        public int DamageTakeChange(BattleChar User, int Dmg, bool Cri, bool NODEF = false, bool NOEFFECT = false)
        {
            // Convert.ToInt32 rounds half to even: 10 becomes 7.5, so 8, and 14 becomes 10.5, so
            // 10.
            if (NODEF) return Convert.ToInt32(Dmg * 0.75);
            else
                return Dmg;
        }
    }
}
