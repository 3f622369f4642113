/*
 * Defines named event keys for EventDispatcher as static EventID instances, each wrapping a fixed
 * integer. Dispatch is keyed by that integer, so every value must be distinct; the numbers are
 * grouped into ranges by feature. The gameEventNotifyAll overloads let an event fire itself with
 * zero to four arguments and log any exception through Unity instead of letting it reach the
 * caller.
 */
namespace BelriLix
{
    /// <summary>
    /// 事件ID
    /// 事件ID数值，将作为事件回调返回参数使用。
    /// </summary>
    public class EventID
    {
        /// <summary>
        /// Set only in the constructor, so an EventID always maps to the same dispatch key.
        /// </summary>
        private int eventType;
        /// <summary>
        /// The constructor is public, so other code can build an EventID for any integer, including
        /// one that collides with a value defined here.
        /// </summary>
        public EventID(int _type)
        {
            eventType = _type;
        }
        public int EventType
        {
            get { return eventType; }
        }


        /// <summary>
        /// roleLogin界面登录返回
        /// </summary>
        public static readonly EventID ROLE_LOGIN_RESULT    = new EventID(1);
        /// <summary>
        /// Its argument types are not stated here, so they are fixed by whoever registers and
        /// triggers it.
        /// </summary>
        public static readonly EventID ROLE_LOGIN_IN_GAME   = new EventID(2);


        /// <summary>
        /// 系统返回消息事件
        /// 事件参数string
        /// 事件参数object
        /// </summary>
        public static readonly EventID EVENT_SYSTEM_CONTROL = new EventID(11);

        /// <summary>
        /// 场景切换开始
        /// 事件参数int
        /// </summary>
        public static readonly EventID SCENE_TRANSITION_BEGIN = new EventID(100);
        /// <summary>
        /// 场景切换进入
        /// </summary>
        public static readonly EventID SCENE_TRANSITION_ENTER = new EventID(101);
        /// <summary>
        /// 场景切换完成
        /// </summary>
        public static readonly EventID SCENE_TRANSITION_END = new EventID(102);



        /// <summary>
        /// The ready-phase events use consecutive values from 150 to 152. A new event in this group
        /// needs a value that no other field in this class uses.
        /// </summary>
        public static readonly EventID READY_INFO_LIST = new EventID(150);
        public static readonly EventID READY_INFO_CHANGE = new EventID(151);
        public static readonly EventID READY_RESULT = new EventID(152);



        public static readonly EventID FIGHT_STARTGAME_NOTIFY = new EventID(210);
        public static readonly EventID FIGHT_GAMESTATE_NOTIFY = new EventID(211);
        public static readonly EventID FIGHT_ENGGAME_NOTIFY = new EventID(212);
        public static readonly EventID FIGHT_ENGGAME_OK = new EventID(213);


        /// <summary>
        /// 由Action触发技能（开始技能）
        /// </summary>
        public static readonly EventID ENTITY_SKILL_BEGIN = new EventID(260);
        /// <summary>
        /// 由Action触发技能（攻击阶段）
        /// </summary>
        public static readonly EventID ENTITY_SKILL_ATTACK = new EventID(261);
        /// <summary>
        /// 由Action触发技能（技能收尾）
        /// </summary>
        public static readonly EventID ENTITY_SKILL_WAITEND = new EventID(262);

        /// <summary>
        /// 加速buffer 高优先级
        /// </summary>
        public static readonly EventID ENTITY_BUFFER_SPEED = new EventID(1291);


        /// <summary>
        /// 队伍创建完毕
        /// </summary>
        public static readonly EventID RACE_CREATE = new EventID(350);

        /// <summary>
        /// 触发通用事件通知
        /// </summary>
        public void gameEventNotifyAll()
        {
            try
            {
                // Passes this instance as the key; EventDispatcher reduces it to EventType before
                // dispatching.
                EventDispatcher.TriggerEvent(this);
            }
            catch (System.Exception e)
            {
                // Any exception from the trigger, including one thrown by a listener, is logged
                // and swallowed, so the caller carries on as if the event had fired.
                UnityEngine.Debug.LogException(e);
            }
        }
        /// <summary>
        /// 触发通用事件通知
        /// </summary>
        public void gameEventNotifyAll<T>(T t)
        {
            try
            {
                EventDispatcher.TriggerEvent<T>(this, t);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
        /// <summary>
        /// 触发通用事件通知
        /// </summary>
        public void gameEventNotifyAll<T, TU>(T t, TU u)
        {
            try
            {
                EventDispatcher.TriggerEvent<T, TU>(this, t, u);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
        /// <summary>
        /// Works like the overloads above, passing three arguments in order to TriggerEvent.
        /// </summary>
        public void gameEventNotifyAll<T, TU, TV>(T t, TU u, TV v)
        {
            try
            {
                EventDispatcher.TriggerEvent<T, TU, TV>(this, t, u, v);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        public void gameEventNotifyAll<T, TU, TV, TW>(T t, TU u, TV v, TW w)
        {
            try
            {
                EventDispatcher.TriggerEvent<T, TU, TV, TW>(this, t, u, v, w);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
