/*
 * Hooks into the shared CounterDices event so that every counter die used heals its user. It
 * subscribes in Init and unsubscribes when the buff is destroyed.
 */
using System;
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_EC_2:Buff
    {
        public override void Init()
        {
            base.Init();
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                // Removing first keeps one subscription when Init runs again.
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
        public void CounterEffectPlus(BattleChar User, BattleChar target, bool Top)
        {
            // Next(2, 7) excludes its upper bound, so the heal is 2 to 6. The one healed is the
            // die's user, not this buff's holder.
            User.Heal(User, S_Kail_Extended.rnd.Next(2, 7));
            
        }
    }
}
