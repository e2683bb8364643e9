/*
 * Moves a character along A* paths and can queue an ability to fire once its target is in range.
 * The Input overloads set the final target and the queued ability, then FindPath starts a
 * coroutine that waits for any running search and for the character to become unblocked before
 * asking the Seeker. OnPathComplete stores and claims the finished path. Each physics step,
 * FixedUpdate fires the queued ability when it can, stops on arrival, skips path points within one
 * unit, and sends a Move action toward the current point. Subclasses override Awake and
 * FixedUpdate and write _currentTarget directly.
 */
using System.Collections;
using GameCore.Common.Game.Abilities;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Tools;
using Pathfinding;
using UniRx;
using UnityEngine;

namespace GameCore.Common.Game.Controller {
    public class MoveController : MonoBehaviour {
        public Level level;
        public CharController character;

        private Path _path;
        /// <summary>
        /// Index of the next vectorPath point to steer toward.
        /// </summary>
        private int _currentPathPoint;

        /// <summary>
        /// True from the moment a search coroutine takes the seeker until OnPathComplete or Stop.
        /// </summary>
        private bool isSearching;

        /// <summary>
        /// The point steered to in this step, or Empty when there is none. Subclasses write it
        /// before calling base.FixedUpdate.
        /// </summary>
        protected Point _currentTarget;
        /// <summary>
        /// Coming within _arriveDistance of this point triggers Stop.
        /// </summary>
        private Point _finalTarget;

        public bool followingPath {
            get { return _path != null || isSearching || !_currentTarget.empty; }
        }

        private Seeker seeker;

        /// <summary>
        /// The ability and target to use once in range. Cleared after firing or by point or path
        /// input; Stop leaves it in place.
        /// </summary>
        protected Tuple<BaseAbility, IMapObject> nextAbility { get; private set; }

        private float _arriveDistance = 0.5f;

        protected virtual void Awake() {
            level = Level.instance;
            character = gameObject.GetComponent<CharController>();
            seeker = gameObject.AddComponent<Seeker>();

            _currentTarget = Point.Empty;
            _finalTarget = Point.Empty;
        }

        public bool Input(BaseAbility ability, IMapObject target) {
            nextAbility = new Tuple<BaseAbility, IMapObject>(ability, target);
            // The target's position is taken as seen by this character's player.
            return InputInternal(target.GetPosition(character.playerObject));
        }

        public bool Input(Point point) {
            nextAbility = null;
            return InputInternal(point);
        }

        /// <summary>
        /// Skips every InputInternal check; only FindPath's escaped check applies. Always returns
        /// true.
        /// </summary>
        public bool Input(Path path) {
            nextAbility = null;
            FindPath(path);
            return true;
        }

        /// <summary>
        /// Returns true only when stunned or recovering, which tells InputController to ignore the
        /// rest of the press. It returns false otherwise, including after a search starts, so a
        /// held press keeps re-pathing.
        /// </summary>
        private bool InputInternal(Point point) {
            if (character.avatar == null) return false;
            if (character.state.state.value == PlayerState.Escaped) return false;
            if (character.stunned) return true;
            if (character.state.recovery.value > 0) return true;
            // Set before the arrival check, so a point already reached is stopped on by the next
            // FixedUpdate.
            _finalTarget = point;
            if (character.playerObject.Distance(point) < _arriveDistance) return false;
            // Both ends are raised to terrain height before the path is built.
            var startNode = GeomUtils.HeightRaycast(character.state.position.value);
            var endNode = GeomUtils.HeightRaycast(point);

            var path = ABPath.Construct(startNode, endNode);
            FindPath(path);
            return false;
        }

        private void FindPath(Path path) {
            if (character.state.state.value == PlayerState.Escaped) return;
            StartCoroutine(FindPathInternal(path));
        }

        private IEnumerator FindPathInternal(Path path) {
            // A plain move request is dropped while another search runs. A request with a queued
            // ability waits, polling every 0.1 s.
            if (isSearching && nextAbility == null) yield break;
            while (isSearching) yield return new WaitForSeconds(0.1f);
            isSearching = true;
            character.EnableWalkability();
            while (character.blocked) yield return new WaitForSeconds(0.1f);
            seeker.StartPath(path, OnPathComplete);
        }

        private void OnPathComplete(Path p) {
            // A search that Stop dropped while it ran delivers nothing.
            if (!isSearching) return;
            // Paths are claimed and released with this controller as owner, so the previous path
            // is released before the new one is claimed.
            if (_path != null) _path.Release(this);
            isSearching = false;
            _path = p;
            _currentPathPoint = 0;
            _path.Claim(this);
        }

        public void ClearPath() {
            if (_path != null) {
                _path.Release(this);
                _path = null;
            }
        }

        public void Stop() {
            // A search still waiting to start is dropped too, so no path arrives after the stop.
            StopAllCoroutines();
            isSearching = false;
            ClearPath();
            _finalTarget = Point.Empty;
            _currentTarget = Point.Empty;
        }

        protected virtual void FixedUpdate() {
            if (character == null || character.avatar == null) return;
            var position = character.state.position.value;
            var dir = new Point(0, 0);

            if (nextAbility != null) {
                var ability = nextAbility.Item1;
                var target = nextAbility.Item2;
                // In range and usable. The ability fires only in a step where the player has not
                // moved. Either way the final target becomes the current position, so the arrival
                // check below stops movement.
                if (ability.CheckRange(target) && ability.CheckAbility()) {
                    if (!character.playerObject.moved.value) {
                        ability.SetTarget(target);
                        ActionManager.Input(character.playerObject, ActionManager.PlayerAction.UseAbility, ability);
                        nextAbility = null;
                    }
                    _finalTarget = position;
                }
            }
            if (!_finalTarget.empty && _finalTarget.Distance(position) < _arriveDistance) {
                Stop();
            }

            // While recovering, dir stays zero, so a zero Move is still sent.
            if (character.state.recovery.value <= 0) {
                var found = false;
                var pathTarget = Point.Empty;
                if (_path != null) {
                    var max = _path.vectorPath.Count;
                    // Path points within one unit are passed over. If all points are used up,
                    // pathTarget stays Empty.
                    while (!found && max > _currentPathPoint) {
                        pathTarget = _path.vectorPath[_currentPathPoint].ConvertTopDownTo2D();
                        if (position.Distance(pathTarget) < 1) {
                            _currentPathPoint++;
                        }
                        else {
                            found = true;
                        }
                    }
                }

                // A path point replaces the current target. A target set by a subclass is kept
                // when the path gives none.
                if (_currentTarget.empty || !pathTarget.empty) {
                    _currentTarget = pathTarget;
                }

                if (!_currentTarget.empty) {
                    dir = _currentTarget - position;
                    // Within 0.1 units the target counts as reached and is cleared, so the next
                    // step takes a new point from the path.
                    if (dir.Length() < 0.1) {
                        _currentPathPoint++;
                        _currentTarget = Point.Empty;
                    }
                }
            }

            // dir is not normalised. The Move action is sent every step, even when dir is zero.
            ActionManager.Do(character.playerObject, ActionManager.PlayerAction.Move, dir);
        }
    }
}
