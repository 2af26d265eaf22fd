/*
 * Lowers the holder's dodge by 20 and, through the shared CounterDices event, lays B_Kail_R11 on
 * whatever enemy each counter die hits.
 */
using System;
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_EC_11: Buff
    {
        public override void Init()
        {
            base.Init();
            PlusStat.dod = -20.0f;
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null) 
            { 
                // Subscribes to every counter dice use, once even when Init runs again;
                // SelfdestroyPlus unsubscribes.
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect -= CounterEffectPlus;
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect += CounterEffectPlus; 
            }
        }
        public override void SelfdestroyPlus()
        {
            base.SelfdestroyPlus();
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                BattleSystem.instance.GetBattleValue<CounterDices>().counterEffect -= CounterEffectPlus;
            }
        }
        /// <summary>
        /// Runs after every counter dice use, whoever the user is. Next(0, 3) yields 0, 1 or 2, so
        /// each use adds up to two B_Kail_R11 applications, each of which sets a -15% damage
        /// modifier on the target.
        /// </summary>
        public void CounterEffectPlus(BattleChar User, BattleChar target, bool Top)
        {
            int dice = S_Kail_Extended.rnd.Next(0, 3);
            for (var i = 0; i < dice; i++) 
            {
                target.BuffAdd("B_Kail_R11", BChar);
            }
        }
    }
}
