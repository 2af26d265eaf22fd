/*
 * An empty buff. CounterDices reads its StackNum, adding one die damage per three stacks.
 */
using GameDataEditor;

namespace Kail
{
    class B_Kail_P: Buff
    {

    }
}
