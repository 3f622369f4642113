/*
 * Checks rename requests from the dialog and sends legal names to the server. The view dispatches
 * SendRenameSignal with the typed text. SendRename checks it and either shows a tip on the view or
 * calls ReNameServer.SendRename. On success the server dispatches PlayerSignal.RenameSignal, which
 * closes the dialog the same way the close signal does.
 */
using BelriLix;
using ProtoVO;

namespace CellWar
{
    public class ReNameMediator : MediatorBase
    {
        /// <summary>
        /// 视图
        /// </summary>
        [Inject]
        public ReNameView ViewContext { get; set; }

        /// <summary>
        /// 服务器
        /// </summary>
        [Inject]
        public ReNameServer server { get; set; }

        [Inject]
        public ReNameSignal signal { get; set; }

        //注册
        public override void OnRegister()
        {
            base.OnRegister();
            server.RegisterNetMsg();
            Singleton<ReNameSignal>.Instance.SendRenameSignal.AddListener(SendRename);
            Singleton<ReNameSignal>.Instance.CloseViewSignal.AddListener(CloseView);

            Singleton<PlayerSignal>.Instance.RenameSignal.AddListener(RenameSuccess);
        }

        //移除
        public override void OnRemove()
        {
            base.OnRemove();
            server.RemoveNetMsg();
            Singleton<ReNameSignal>.Instance.SendRenameSignal.RemoveListener(SendRename);
            Singleton<ReNameSignal>.Instance.CloseViewSignal.RemoveListener(CloseView);
            Singleton<PlayerSignal>.Instance.RenameSignal.RemoveListener(RenameSuccess);
        }

        /// <summary>
        /// The checks run in this order: empty, same as the current name, contains a space, then
        /// character legality and length. The first check that fails shows its tip and stops.
        /// </summary>
        private void SendRename(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                UICommonTool.TipEvent("名字不能为空", ViewContext.transform);
                return;
            }
            if (name.Equals(Singleton<GameData>.Instance.SelfSession.Name))
            {
                UICommonTool.TipEvent("不能和原来名字一样", ViewContext.transform);
                return;
            }
            if (name.IndexOf(' ') >= 0)
            {
                UICommonTool.TipEvent("名字不能有空格", ViewContext.transform);
                return;
            }
            int length = 0;
            bool isLegal = true;
            foreach(char c in name)
            {
                int code = c;
                // Rejects ASCII codes 1-47, 58-64, 91-96 and 123-127, so the only ASCII characters
                // that pass are digits and letters. Codes 128 and up are allowed.
                if((code > 0 && code < 48) || (code > 57 && code < 65) || (code > 90 && code < 97) || (code > 122 && code < 128))
                {
                    isLegal = false;
                    break;
                }
                // An ASCII character counts 1 toward the length and any other character counts 2.
                // For example, two letters plus two Chinese characters give 1 + 1 + 2 + 2 = 6,
                // within the limit of 12.
                if(code < 128)
                {
                    length++;
                }
                else
                {
                    length += 2;
                }
            }
            if (isLegal)
            {
                if (length <= 12)
                {
                    server.SendRename(name);
                }
                else
                {
                    UICommonTool.TipEvent("名字长度过长", ViewContext.transform);
                }
            }
            else
            {
                UICommonTool.TipEvent("名字不合法", ViewContext.transform);
            }
        }

        private void RenameSuccess()
        {
            CloseView();
        }

        private void CloseView()
        {
            Singleton<ContextManager>.Instance.Close<ReNameEntry>(true);
        }
    }
}
