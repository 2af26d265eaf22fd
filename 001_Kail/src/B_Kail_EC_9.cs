/*
 * Halves the holder's max HP and feeds the shared CounterDices pool one die of 2 to 6 at Init and
 * another at the start of each player turn.
 */
using GameDataEditor;

namespace Kail
{
    class B_Kail_EC_9 : Buff, IP_PlayerTurn
    {
        public override void Init()
        {
            base.Init();
            PlusPerStat.MaxHP = -50;
            BattleSystem.instance.GetBattleValue<CounterDices>().dices.Add(new S_Kail_Extended.Dice() { max = 6, min = 2 , kind = "CounterDice"});
        }
        public void Turn()
        {
            if (BattleSystem.instance.GetBattleValue<CounterDices>() != null)
            {
               // CounterDice removes each die from the list as it is used.
               BattleSystem.instance.GetBattleValue<CounterDices>().dices.Add(new S_Kail_Extended.Dice() { max = 6, min = 2 , kind = "CounterDice" });
            }
        }
    }
}
