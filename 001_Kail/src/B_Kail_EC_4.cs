/*
 * Grants the holder 35 resistance each to crowd control, debuffs and damage over time.
 */
using GameDataEditor;

namespace Kail
{
    class B_Kail_EC_4: Buff
    {
        public override void Init()
        {
            base.Init();
            PlusStat.RES_CC = 35f;
            PlusStat.RES_DEBUFF = 35f;
            PlusStat.RES_DOT = 35f;
        }
    }
}
