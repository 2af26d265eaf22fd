using System;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
    /// <summary>
    /// 적에게 주는 피해 10%상승 턴회복 +1 턴 시작시 당신은 최대체력의 20%에 해당하는 체력을 잃습니다
    /// </summary>
    public class Equip_Kail_B1 : EquipBase, IP_PlayerTurn
    {
        public override void Init()
        {
            base.Init();
            PlusStat.MPR = 1;
            PlusPerStat.Damage = 10;
        }
        public void Turn()
        {
            // Loses 20% of max HP every player turn; for example, 45 max HP loses 9.
            BChar.Damage(BChar, Convert.ToInt32(BChar.GetStat.maxhp * 0.2));
        }
    }
}
