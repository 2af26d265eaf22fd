/*
 * On gain, kills every other living ally, then scales the holder's bonuses with the number of dead
 * allies, recounted whenever anyone dies.
 */
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_EC_SP3 : Buff,IP_SomeOneDead
    {
        public override void Init()
        {
            base.Init();
            foreach (var p in BattleSystem.instance.AllyTeam.AliveChars)
            {
                if (p != BChar)
                {
                    p.Dead(false);
                }
            }
            PlusStat.PlusDraw = 1;
            PlusStat.HEALTaken = -10;
            // Passing null makes the stats reflect the deaths just caused; SomeOneDead never reads
            // its argument.
            SomeOneDead(null);
        }
        public int deadAlly = 0;
        public void SomeOneDead(BattleChar DeadChar)
        {
            // With four allies and three of them dead, this gives +51% damage, +90% healing,
            // DMGTaken -30, DeadImmune 75, and MPR and spd of 3.
            deadAlly = BattleSystem.instance.AllyTeam.Chars.Count - BattleSystem.instance.AllyTeam.AliveChars.Count;
            PlusPerStat.Damage = deadAlly * 17;
            PlusPerStat.Heal = deadAlly * 30;
            PlusStat.DMGTaken = -deadAlly * 10;
            PlusStat.DeadImmune = deadAlly *25;
            PlusStat.MPR = deadAlly;
            PlusStat.spd = deadAlly;
        }
    }
}
