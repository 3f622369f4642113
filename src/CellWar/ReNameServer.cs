/*
 * Sends rename requests and handles the PLAYER_RENAME reply. The name is remembered when sent. It
 * is written to the session only if the reply reports success, after which
 * PlayerSignal.RenameSignal is dispatched.
 */
using BelriLix;
using cocosocket4unity;
using Network;
using ProtoVO;

namespace CellWar
{
    public class ReNameServer : ServerBase
    {
        /// <summary>
        /// Last name sent. The reply handler copies it into the session, so it must hold the name
        /// of the pending request.
        /// </summary>
        private string m_rename = string.Empty;

        public void RegisterNetMsg()
        {
            Singleton<NetManager>.Instance.AddMsgEvent(Game.PLAYER_RENAME, PlayerReNameCallBack);
        }

        public void RemoveNetMsg()
        {
            Singleton<NetManager>.Instance.RemoveMsgEvent(Game.PLAYER_RENAME);
        }

        public void SendRename(string name)
        {
            m_rename = name;
            var msg = new C2SRename();
            msg.name = name;
            Singleton<NetManager>.Instance.Send(Game.PLAYER_RENAME, false, msg);
        }

        private void PlayerReNameCallBack(ByteBuf msg)
        {
            S2CRename s2cRename = ProtoUtil.decode<S2CRename>(msg);
            if (s2cRename.success)
            {
                Singleton<GameData>.Instance.SelfSession.Name = m_rename;
                Singleton<PlayerSignal>.Instance.RenameSignal.Dispatch();
            }
        }
    }
}
