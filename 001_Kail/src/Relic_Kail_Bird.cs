/*
 * A passive item adding 7 max HP, +7% damage and healing, 7 defense and 1 MPR.
 */
using GameDataEditor;
using UnityEngine;

namespace Kail
{
    class Relic_Kail_Bird: PassiveItemBase
    {
        public override void Init()
        {
            PlusStat.maxhp = 7;
            PlusPerStat.Damage = 7;
            PlusPerStat.Heal = 7;
            PlusStat.def = 7.0f;
            PlusStat.MPR = 1;
        }
    }
}
