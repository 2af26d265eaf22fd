/*
 * Plays a dice sound, then queues a coroutine that keeps calling CounterDice on the first target
 * while the battle's CounterDices value has dice left and enemies are alive. Init adds a
 * CounterDice entry with range 28 to 42 to the inherited dices list.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;
using DarkTonic.MasterAudio;

namespace Kail
{
    class S_Kail_R11 : S_Kail_Extended
    {
        public override void SkillUseSingle(Skill SkillD, List<BattleChar> Targets)
        {
            MasterAudio.PlaySound("Kail_CharacterMod-ModtheArk\\music.asset:Dice");
            BattleSystem.DelayInput(CounterDicesUse(Targets));
            base.SkillUseSingle(SkillD, Targets);
        }

        public System.Collections.IEnumerator CounterDicesUse(List<BattleChar> Targets)
        {
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
                int count = 0;
                // The 100-pass cap ends the loop even if the dice count never reaches zero. Each
                // pass waits 0.15 s of real time, so the loop runs for at most about 15 s.
                while (BattleSystem.instance.GetBattleValue<CounterDices>().dices.Count != 0
                    && BattleSystem.instance.EnemyTeam.AliveChars.Count != 0
                    && count < 100)
                {
                    CounterDice(Targets[0], true);

                    yield return new WaitForSecondsRealtime(0.15f);
                    count++;

                }
            }

        }

        public override void Init()
        {
            base.Init();
            dices.Add(new Dice
            {
                min = 28,
                max = 42,
                kind = "CounterDice"
            });
        }
    }
}
