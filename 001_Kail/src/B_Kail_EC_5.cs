/*
 * Converts the holder's speed into attack, clamped to the range 0 to 3.
 */
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class B_Kail_EC_5:Buff
    {
        public override void Init()
        {
            base.Init();
            // Starting from 0, speed 5 ends at 3 and speed -2 ends at 0.
            PlusStat.atk += BChar.GetStat.spd;
            if(PlusStat.atk < 0)
            {
                PlusStat.atk = 0.0f;
            }
            if(PlusStat.atk > 3)
            {
                PlusStat.atk = 3.0f;
            }
        }
    }
}
