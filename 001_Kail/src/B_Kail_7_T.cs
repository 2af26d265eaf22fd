/*
 * A taunt buff that also lowers dodge by 10 and sets Weak, then runs the base taunt setup.
 */
using GameDataEditor;
using Debug = System.Diagnostics.Debug;
using UnityEngine;
using UnityEngine.UI;

namespace Kail
{
    class B_Kail_7_T: B_Taunt
    {
        public override void Init()
        {
            PlusStat.dod = -10;
            PlusStat.Weak = true;
            base.Init();
        }
    }
}
