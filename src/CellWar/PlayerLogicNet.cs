/*
 * Forwards matching, room entry, frame requests, fight end and message registration to the
 * injected PlayerServer. The m_ps property is filled by the [Inject] attribute and not by the
 * constructor, so it must be set before any method that forwards is called. FightFrameDataParse
 * does not forward. It repeats the local conversion of raw player actions into NetAction objects
 * and hands them to FrameDataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using BelriLix;
namespace CellWar
{
    public class PlayerLogicNet : IPlayerLogic
    {
        public PlayerLogicNet()
        {
            
        }
        /// <summary>
        /// The constructor is empty, so this stays null until injection assigns it.
        /// </summary>
        [Inject]
        public PlayerServer m_ps { get; set; }

        /// <summary>
        /// Handler registration and removal are left entirely to the server object.
        /// </summary>
        public void RegisterNetMsg()
        {
            m_ps.RegisterNetMsg();
        }

        public void RemoveNetMsg()
        {
            m_ps.RemoveNetMsg();
        }

        public void RequestMatch()
        {
            m_ps.RequestMatch();
        }

        public void RequestCanceMatch()
        {
            m_ps.RequestCanceMatch();
        }

        public void RequestEnterRoom()
        {
            m_ps.RequestEnterRoom();
        }

        /// <summary>
        /// Does nothing here, while RequestEnterRoom above forwards to the server.
        /// </summary>
        public void RequestEnterRoomCallback()
        {
            
        }


        /// <summary>
        /// frameIndex and frameCount are passed to the server unchanged.
        /// </summary>
        public void RequestFrameData(int frameIndex, int frameCount)
        {
            m_ps.RequestFrameData(frameIndex, frameCount);
        }

        public void FightOver(int type)
        {
            m_ps.FightOver(type);
        }

        //每一帧数据逐个解析
        public void FightFrameDataParse(int frameIndex, List<ProtoVO.PlayerAction> actions)
        {
            Queue<NetAction> actionQueue = new Queue<NetAction>();
            
            for (int i = 0; i < actions.Count; i++)
            {
                ProtoVO.PlayerAction action = actions[i];
                // Action types with no case below add nothing to the queue.
                switch ((ActionType)action.type)
                {
                    case ActionType.AddRace:
                    {
                        // Each integer coordinate is converted with FloatTool.IntToFloat.
                        // PurchaseBattleBuff below passes x and y as raw ints instead.
                        Vector3 pos = new Vector3(FloatTool.IntToFloat(action.x), FloatTool.IntToFloat(action.y), FloatTool.IntToFloat(action.z));
                        CreateRaceAction createRaceAction = new CreateRaceAction(action.playerId, action.raceId, action.level, pos, action.angle);
                        actionQueue.Enqueue(createRaceAction);
                    }
                        break;
                    case ActionType.AddMonster:
                    {
                        CreateMonsterAction createMonsterAction = new CreateMonsterAction(action.raceId, action.monsterId);
                        actionQueue.Enqueue(createMonsterAction);
                    }
                        break;
                    case ActionType.PlayMagic:
                    {
                        Vector3 pos = new Vector3(FloatTool.IntToFloat(action.x), FloatTool.IntToFloat(action.y), FloatTool.IntToFloat(action.z));
                        PlayMagicAction playMagicAction = new PlayMagicAction(action.playerId, action.skillId, pos);
                        actionQueue.Enqueue(playMagicAction);
                    }
                        break;
                    case ActionType.RaceMove:
                    {
                        Vector3 pos = new Vector3(FloatTool.IntToFloat(action.x), FloatTool.IntToFloat(action.y), FloatTool.IntToFloat(action.z));
                        RaceMoveAction raceMoveAction = new RaceMoveAction(action.playerId, action.raceId, pos);
                        
                        actionQueue.Enqueue(raceMoveAction);
                    }
                        break;
                    case ActionType.AtomicBuild:
                    {
                        AtomicBuildAction BuildAction = new AtomicBuildAction(action.playerId, action.entityId);
                        actionQueue.Enqueue(BuildAction);    
                    }
                        break;
                    case ActionType.AtomicShoot:
                    {
                        AtomicShootAction shootAction = new AtomicShootAction(action.entityId);
                        actionQueue.Enqueue(shootAction);
                    }
                        break;
                    case ActionType.PurchaseBattleBuff:
                    {
                        PurchaseBattleBuffAction purchaseBattleBuffAction = new PurchaseBattleBuffAction(action.playerId, action.x, action.y);

                        actionQueue.Enqueue(purchaseBattleBuffAction);
                    }
                        break;
                }
            }
            // Unlike the local version, this stores the frame even when its queue is empty, so
            // FrameDataManager gets an entry for every parsed frame index.
            Singleton<FrameDataManager>.Instance.AddOneFrame(frameIndex, actionQueue);
        }
    }
}
