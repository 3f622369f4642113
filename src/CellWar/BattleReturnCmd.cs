/*
 * Starts the transition to MainScene, then closes the battle context and unsubscribes itself the
 * first time the transition-begin event fires.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class BattleReturnCmd : CmdBase
    {
        /// <summary>
        /// 关闭上下文
        /// </summary>
        public override void Execute()
        {
            EventDispatcher.AddEventListener(EventID.SCENE_TRANSITION_BEGIN, CloseContext);
            Singleton<GameSceneManager>.Instance.PerformTransition("MainScene");
        }


        /// <summary>
        /// 异步加载过场景后，跳转主界面成功时，关闭旧界面上下文
        /// </summary>
        void CloseContext()
        {
            Singleton<ContextManager>.Instance.Close<BattleEntry>(true);
            EventDispatcher.RemoveEventListener(EventID.SCENE_TRANSITION_BEGIN, CloseContext);
            // Shows the SDK ball view again, which BattleSceneInit hides when the battle scene
            // loads.
            TinySDK.API.SDKShowBallView();
        }
    }
}
