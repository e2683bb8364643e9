/*
 * Shared movement behaviour: Check stores the target from GetTarget, Process resolves the target's
 * position on each tick and sends a path to the controller at most once per repathTime, and
 * finished reports when the target stops qualifying or, with finishOnStop, when the bot halts
 * after starting. Subclasses set the protected flags in Init to pick the visibility rules, live or
 * last-seen positions, and whether Process requests paths at all.
 */
using GameCore.Common.Game.Abilities;
using GameCore.Data;
using GameCore.Tools;
using UnityEngine;

namespace GameCore.Common.Game.Controller.AI.Actions.Common
{
    public class AIMoveAction : AIBaseAction
    {
        [Range(0, 100f)] public float lastSeenActualityTime = 0f;
        [Range(0, 30)] public float repathTime;

        protected IMapObject target;

        protected bool checkVisibility;
        protected bool finishOnVisibility;
        protected bool finishOnStop;
        protected bool actualTargetPosition;
        protected bool abilityPath;

        private Point lastPoint;
        private bool cacheRaycast;
        private bool cachedRaycastResult;

        private bool started;
        private float _repathTime;
        private float maxStartTime = 1.5f;//Activate started state after it

        public override bool finished
        {
            get
            {
                // With finishOnStop, a stop only ends the action after the bot has moved once or
                // after the 1.5 s grace has run out, so it is not ended before its first path
                // takes effect.
                return (base.finished || !CheckTarget(target)) || ((finishOnStop && (started || maxStartTime < 0) && (isBlocked || !isMoving)));
            }
        }

        public override bool Check()
        {
            target = GetTarget();
            return target != null;
        }

        public override void Process()
        {
            if (target == null) return;

            if (!started)
                maxStartTime -= Time.deltaTime;

            _repathTime -= Time.deltaTime;

            var point = GetPosition(target, !actualTargetPosition, lastSeenActualityTime);

            // An empty position drops the target, which makes finished true at the next check.
            if (point.empty)
            {
                target = null;
                return;
            }

            // An unchanged position needs no new path.
            if (started && point.Distance(lastPoint) < float.Epsilon) 
                return;

            if (player.moved.value)
                started = true;

            // Ability-driven actions never request paths here.
            if (_repathTime > 0 || abilityPath) 
                return;

            FindPath(point);
            // A repathTime of 0 becomes 1000 s, so the first path is not renewed for that long; a
            // repathTime of 2 allows a new path at most every 2 s.
            _repathTime = repathTime > 0 ? repathTime : 1000;

            lastPoint = point;
        }

        public virtual void FindPath(Point point)
        {
            controller.Input(point);
        }

        protected virtual IMapObject GetTarget()
        {
            return null;
        }

        protected virtual bool CheckTarget(IMapObject target)
        {
            // Clearing the cache lets both IsSeen calls below share one raycast for each
            // CheckTarget call.
            cacheRaycast = false;

            return target != null && (!checkVisibility || IsSeen(player, target)) &&
                   (!finishOnVisibility || !IsSeen(player, target));
        }

        protected bool IsSeen(PlayerObject player, IMapObject target, bool checkCached = true)
        {
            // With checkCached false the result is computed fresh and the cache flag stays unset,
            // which is how the target scans in subclasses call it.
            if (checkCached && cacheRaycast)
                return cachedRaycastResult;

            if (checkCached)
                cacheRaycast = true;

            if (actualTargetPosition)
                cachedRaycastResult = player.GetVisible(target);
            else
            {
                var pos = GetPosition(target, !actualTargetPosition, lastSeenActualityTime);
                // An unknown last-seen position counts as unseen.
                cachedRaycastResult = !pos.empty && GeomUtils.VisibilityRaycast(player.GetPosition(), pos, visionDistance);
            }

            return cachedRaycastResult;
        }
    }
}
