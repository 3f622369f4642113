/*
 * Command whose Execute only runs the base command's behaviour.
 */
using UnityEngine;

namespace BelriLix
{
    public class MonsterEndCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
        }

    }
}
