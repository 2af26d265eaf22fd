/*
 * Sets Counting to 1 and turns on CountingExtedned when this skill extension is initialized.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Kail
{
    class Relic_Kail_1_Ex : S_Kail_Extended
    {
        public override void Init()
        {
            Counting = 1;
            CountingExtedned = true;
        }
    }
}
