/*
 * Handles the server's COMMON_PROMPT message. It decodes the prompt, sends the prompt id to
 * TipSignal for display and sends the protocol code to NetSignal.ErrorTipSignal.
 */
using BelriLix;
using cocosocket4unity;
using Network;
using ProtoVO;
using ConfigData;
using UnityEngine.UI;

namespace CellWar
{
    public class TipServer : ServerBase
    {
        public TipServer()
        {
            
        }

        public void RegisterNetMsg()
        {
            Singleton<NetManager>.Instance.AddMsgEvent(Game.COMMON_PROMPT, CommonPrompt);
        }

        public void RemoveNetMsg()
        {
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.COMMON_PROMPT);
        }

        void CommonPrompt(ByteBuf msg)
        {
            S2CPrompt s2cPrompt = ProtoUtil.decode<S2CPrompt>(msg);
            Singleton<TipSignal>.Instance.DispatchIdSignal.Dispatch(s2cPrompt.promptId);
            Singleton<NetSignal>.Instance.ErrorTipSignal.Dispatch(s2cPrompt.protocolCode);
        }
    }
}
