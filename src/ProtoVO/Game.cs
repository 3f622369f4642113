
/*
 * Maps each protocol message name to a numeric ID that protobuf-net writes as the enum's integer
 * value. The ID is what goes on the wire, so changing an existing number breaks any peer built
 * against the old table. Every ProtoEnum attribute repeats its member's value in Value; when
 * adding an entry, keep the two identical and pick an unused number. The thousands digit groups
 * related messages. The 2xxx, 3xxx and 6xxx groups are used here but are not listed in the summary
 * below.
 */
namespace ProtoVO
{
    /// <summary>
    /// 1xxx系统模块
    /// 4xxx战斗模块
    /// 5xxx玩家与卡组模块
    /// 11xxx战局模块
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Game")]
    public enum Game
    {

        /// <summary>
        /// 1001 is the only entry in the 10xx range.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"AUTH_LOGIN_CHECK", Value = 1001)]
        AUTH_LOGIN_CHECK = 1001,

        /// <summary>
        /// The 11xx entries run 1101 to 1104 with no gaps.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"GT_PLAYER_HEARTBEAT", Value = 1101)]
        GT_PLAYER_HEARTBEAT = 1101,
        [global::ProtoBuf.ProtoEnum(Name = @"GT_PLAYER_INFO", Value = 1102)]
        GT_PLAYER_INFO = 1102,
        [global::ProtoBuf.ProtoEnum(Name = @"GT_PLAYER_RECONNECT", Value = 1103)]
        GT_PLAYER_RECONNECT = 1103,
        [global::ProtoBuf.ProtoEnum(Name = @"GT_PLAYER_KICK_OFFLINE", Value = 1104)]
        GT_PLAYER_KICK_OFFLINE = 1104,

        /// <summary>
        /// The 2001 and 2002 item messages sit in the 2xxx range.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"ITEM_BACKPACK_DATA", Value = 2001)]
        ITEM_BACKPACK_DATA = 2001,
        [global::ProtoBuf.ProtoEnum(Name = @"ITEM_PUSH_UPDATE", Value = 2002)]
        ITEM_PUSH_UPDATE = 2002,

        /// <summary>
        /// 2101 starts a separate 21xx run within the same 2xxx range as the item IDs.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"PLAYER_RENAME", Value = 2101)]
        PLAYER_RENAME = 2101,


        /// <summary>
        /// 匹配开始
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"MATCH_START", Value = 3001)]
        MATCH_START = 3001,
        /// <summary>
        /// 匹配取消
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"MATCH_CANCEL", Value = 3002)]
        MATCH_CANCEL = 3002,
        /// <summary>
        /// 推送匹配人员信息
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"MATCH_PUSH_PLAYER_INFO", Value = 3003)]
        MATCH_PUSH_PLAYER_INFO = 3003,


        /// <summary>
        /// 通知开始游戏
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_START_GAME", Value = 4001)]
        FIGHT_START_GAME = 4001,
        /// <summary>
        /// 4002 directly follows FIGHT_START_GAME at 4001 in the 4xxx range.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_SETTLEMENT", Value = 4002)]
        FIGHT_SETTLEMENT = 4002,


        /// <summary>
        /// 获取卡组列表
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"RACE_CARD_DECK_LIST", Value = 5001)]
        RACE_CARD_DECK_LIST = 5001,
        /// <summary>
        /// 卡组保存
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"RACE_SAVE_CARD_DECK", Value = 5002)]
        RACE_SAVE_CARD_DECK = 5002,
        /// <summary>
        /// 种族列表
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"RACE_LIST", Value = 5003)]
        RACE_LIST = 5003,
        /// <summary>
        /// 启用卡组
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"RACE_CARD_DECK_USE", Value = 5004)]
        RACE_CARD_DECK_USE = 5004,


        /// <summary>
        /// 排行榜列表
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"RANK_OBJECT_LIST", Value = 5101)]
        RANK_OBJECT_LIST = 5101,
        /// <summary>
        /// 个人排行榜信息
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"RANK_INFO_UPDATE", Value = 5102)]
        RANK_INFO_UPDATE = 5102,


        /// <summary>
        /// 通用提示
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"COMMON_PROMPT", Value = 6001)]
        COMMON_PROMPT = 6001,

        /// <summary>
        /// The 11xxx block runs 11001 to 11010 with no gaps. It keeps its own prefix, separate from
        /// the 4xxx FIGHT IDs.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_ENTRY", Value = 11001)]
        FIGHT_ROOM_ENTRY = 11001,
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_SYNC_PLAYER", Value = 11002)]
        FIGHT_ROOM_SYNC_PLAYER = 11002,
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_STATE", Value = 11003)]
        FIGHT_ROOM_STATE = 11003,
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_PLAYER_ACTION", Value = 11004)]
        FIGHT_ROOM_PLAYER_ACTION = 11004,
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_FRAME_DATA", Value = 11005)]
        FIGHT_ROOM_FRAME_DATA = 11005,
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_SYNC_FRAME_DATA", Value = 11006)]
        FIGHT_ROOM_SYNC_FRAME_DATA = 11006,
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_HEARTBEAT", Value = 11007)]
        FIGHT_ROOM_HEARTBEAT = 11007,
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_FIGHT_END", Value = 11008)]
        FIGHT_ROOM_FIGHT_END = 11008,
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_SOCKET_CLOSE", Value = 11009)]
        FIGHT_ROOM_SOCKET_CLOSE = 11009,
        [global::ProtoBuf.ProtoEnum(Name = @"FIGHT_ROOM_RECONNECT", Value = 11010)]
        FIGHT_ROOM_RECONNECT = 11010,
    }
}
