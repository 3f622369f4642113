using System.Collections;

namespace CellWar
{
    /// <summary>
    /// 登录接口
    /// </summary>
    public interface ILoginLogic
    {
        /// <summary>
        /// SDK登录
        /// Q:对接SDK过程中可能出现隐患问题
        /// A:1.检测SDK是否成功初始化，这样不会出现卡界面问题
        /// </summary>
        void SDKLogin();
        /// <summary>
        /// 注册账户
        /// Q:对接SDK过程中可能出现隐患问题
        /// A:1.防止连连点击出现脏数据
        /// </summary>
        /// <param name="sdkData">SDK数据</param>
        void Register(Hashtable sdkData);
    }
}
