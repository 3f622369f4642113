/*
 * Builds a tree that fires its skill when not flagged as attacked but within warning distance.
 * Otherwise it attacks normally, stays put while dug into the ground, or moves normally.
 */
using UnityEngine;

namespace CellWar
{
    public class ZhuanDiGongRenAI : SimpleAI.BehaviorTree
    {
        public ZhuanDiGongRenAI()
            : base("ZhuanDiGongRenAI")
        {
            var attacked = new SimpleAI.Sequence("attacked");
            attacked.Add(new SimpleAI.Inverter(new IsAttacked())).Add(new IsInWarningDistance()).Add(new DoSkill());

            var rootNode = new SimpleAI.Priority("rootNode");
            rootNode.Add(attacked).Add(new NormalAttackAI()).Add(new IsDigTheGround()).Add(new NormalMoveAI());
            this.Initialize(rootNode);
        }
    }
}
