using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_EC_SP1 : Buff, IP_PlayerTurn
    {
        int i = 0;
        bool ta = true;
        public override void Init()
        {
            base.Init();
            // Draws three cards when the buff is gained.
            BattleSystem.instance.AllyTeam.Draw(3);
        }
        public void Turn()
        {
            // ta limits the hand wipe to the first player turn after gaining the buff.
            if (ta)
            {
                try
                {
                    // Removes every hand card as excepted and counts them. On an exception, the
                    // count so far is kept.
                    while (BattleSystem.instance.AllyTeam.Skills.Count != 0)
                    {
                        Skill skill = BattleSystem.instance.AllyTeam.Skills[0];
                        skill.isExcept = true;
                        skill.Delete(false);
                        ++i;
                    }
                }
                catch
                {
                    MonoBehaviour.print("SP1");
                }
                // For example, 5 removed cards give +50% damage and heal and 25 def, then one card
                // is drawn.
                PlusPerStat.Damage = 10 * i;
                PlusPerStat.Heal = 10 * i;
                PlusStat.def = 5 * i;
                ta = false;
                BattleSystem.instance.AllyTeam.Draw();
            }
        }
    }
}
