/*
 * Decides how the monster moves on each tick. Being within attack distance or in attack state ends
 * this branch with success, so movement does not interrupt fighting. Otherwise it first tries to
 * refresh a warning target or a way point, then moves. It searches a path when there is an
 * obstacle, moves directly when there is none, or idles. If the refresh fails, move3 still runs
 * the same move1 branch.
 */
using UnityEngine;

namespace CellWar
{
    public class NormalMoveAI : SimpleAI.Priority
    {
        public NormalMoveAI()
            : base("NormalMoveAI")
        {
            var searchWarning = new SimpleAI.Sequence("searchWarning");
            searchWarning.Add(new IsCanSearchWarningTarget());
            searchWarning.Add(new FindNewWarningTarget());

            var isCanSearchWayPoint = new SimpleAI.Priority("isCanSearchWayPoint");
            isCanSearchWayPoint.Add(new IsNewMapArea());
            isCanSearchWayPoint.Add(new IsHasObstacle());
            isCanSearchWayPoint.Add(new IsMoveToTargetArrive());
            isCanSearchWayPoint.Add(new IsNotWayPoint());

            var searchWayPoint = new SimpleAI.Sequence("searchWayPoint");
            searchWayPoint.Add(isCanSearchWayPoint);
            searchWayPoint.Add(new SearchWayPoint());

            var searchTarget = new SimpleAI.Priority("searchTarget");
            searchTarget.Add(searchWarning);
            searchTarget.Add(searchWayPoint);

            var obstacle = new SimpleAI.Sequence("obstacle");
            obstacle.Add(new IsCanMove());
            obstacle.Add(new SwichMoveTarget());
            obstacle.Add(new IsHasObstacle());
            obstacle.Add(new IsCanFindPath());
            // The A* request runs only after the obstacle and path-finding checks pass, so in this
            // tree a path search is made only when a direct move is blocked.
            obstacle.Add(new SearchReachablePath());
            obstacle.Add(new DoMove());

            var notObstacle = new SimpleAI.Sequence("notObstacle");
            notObstacle.Add(new IsCanMove());
            notObstacle.Add(new SwichMoveTarget());
            notObstacle.Add(new DoMove());

            var move1 = new SimpleAI.Priority("move1");
            move1.Add(obstacle);
            move1.Add(notObstacle);
            // DoIdle always succeeds, so move1 ends with an idle request when neither move branch
            // passes.
            move1.Add(new DoIdle());

            var move2 = new SimpleAI.Sequence("move2");
            move2.Add(searchTarget);
            move2.Add(move1);

            var move3 = new SimpleAI.Priority("move3");
            move3.Add(move2);
            move3.Add(move1);

            //防止目标近处有警戒目标护着
            this.Add(new IsInAttackDistance());
            this.Add(new IsInAttackState());
            this.Add(move3);
        }
    }
}
