/*
 * At Init and at the start of each player turn, one randomly chosen living enemy receives
 * B_Kail_7_T, the dodge-lowering taunt, from this buff's holder.
 */
using System;
using GameDataEditor;

namespace Kail
{
    class B_Kail_EC_10 : Buff, IP_PlayerTurn
    {
        public override void Init()
        {
            base.Init();
            BattleSystem.instance.EnemyTeam.AliveChars.Random().BuffAdd("B_Kail_7_T", BChar,false,50,false,-1,false);
        }
        public void Turn()
        {
            BattleSystem.instance.EnemyTeam.AliveChars.Random().BuffAdd("B_Kail_7_T", BChar, false, 50, false, -1, false);
        }
    }
}
