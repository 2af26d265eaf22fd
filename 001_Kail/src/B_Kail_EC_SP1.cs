/*
 * Draws three cards on gain. On the next player turn it deletes the whole hand as excepted cards,
 * converts the count of deleted cards into bonuses, then draws again.
 */
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_EC_SP1 : Buff, IP_PlayerTurn
    {
        int removed = 0;
        bool firstTurn = true;
        public override void Init()
        {
            base.Init();
            BattleSystem.instance.AllyTeam.Draw(3);
        }
        public void Turn()
        {
            // firstTurn limits the hand wipe to the first player turn after gaining the buff.
            if (firstTurn)
            {
                try
                {
                    // Each pass deletes whichever card is at index 0, which shrinks the list until
                    // it is empty.
                    while (BattleSystem.instance.AllyTeam.Skills.Count != 0)
                    {
                        Skill skill = BattleSystem.instance.AllyTeam.Skills[0];
                        skill.isExcept = true;
                        skill.Delete(false);
                        ++removed;
                    }
                }
                catch
                {
                    MonoBehaviour.print("SP1");
                }
                // Four deleted cards give +40% damage, +40% healing and 20 defense. If a deletion
                // throws, only the cards deleted before it are counted.
                PlusPerStat.Damage = 10 * removed;
                PlusPerStat.Heal = 10 * removed;
                PlusStat.def = 5 * removed;
                firstTurn = false;
                BattleSystem.instance.AllyTeam.Draw();
            }
        }
    }
}
