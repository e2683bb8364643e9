/*
 * Keeps an AI player's memory of the map: a grid of walkable cells, each with a last-checked time
 * and a penalty, plus the remembered state of each map object and the last-seen position of each
 * player. Analyze must run first, because it builds the cells and the two state dictionaries that
 * Fill, UpdateInfo and the queries index into. Step advances the memory's own clock. Fill,
 * throttled to once per 0.5 time units, stamps the cells, objects and players visible from a
 * point. Destinations come from the cells that Analyze ranked as nearest, or from any random cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Server.Game;
using GameCore.Tools;
using Pathfinding;
using UniRx;
using UnityEngine;
using GameCore.Common.Game.Controller;
using GameCore.Common.Game.Controller.AI;

namespace GameCore.Common.Game.Controller.AI.Tools {
    public class AIMemory {
        /// <summary>
        /// Walkable grid cells, rebuilt from scratch by each Analyze call.
        /// </summary>
        private List<MemoryCell> memory = new List<MemoryCell>();
        /// <summary>
        /// Up to ten cells ranked in Analyze. It holds fewer when the grid has fewer cells.
        /// </summary>
        private List<MemoryCell> nearest = new List<MemoryCell>();

        /// <summary>
        /// Keyed by the objects present when Analyze ran. The Update methods index it directly, so
        /// an object that was not present then throws KeyNotFoundException.
        /// </summary>
        private Dictionary<IMapObject, ObjectState> objectsStates = new Dictionary<IMapObject, ObjectState>();
        private Dictionary<PlayerObject, PlayerState> playersStates = new Dictionary<PlayerObject, PlayerState>();

        private PlayerObject _carrier;

        private float radius;
        /// <summary>
        /// The memory's clock, advanced only by Step. Check times and last-seen times are stamped
        /// with it.
        /// </summary>
        private float time;

        /// <summary>
        /// Each Fill moves a penalty toward zero by updateTime/penaltyTime, which is 0.5/10 = 0.05.
        /// A penalty of 0.3 therefore needs six throttled Fills to fade.
        /// </summary>
        private const float penaltyTime = 10f;

        /// <summary>
        /// Countdown lowered by Step. Fill does its work only once this reaches zero or less.
        /// </summary>
        private float updateTime = 0f;

        public AIMemory(PlayerObject carrier, float visionDistance) {
            _carrier = carrier;

            radius = visionDistance;
        }

        public void Analyze() {
            // Only the first graph of the active A* instance is used, and it must be a GridGraph.
            var graph = AstarPath.active.graphs[0] as GridGraph;

            // Cells are 5 world units apart. For example, a graph 100 nodes wide with nodeSize 1
            // gives ceil(100*1/5) = 20 columns.
            var nodeSize = 5f;
            var countX = (int) System.Math.Ceiling(graph.width * graph.nodeSize/nodeSize);
            var countY = (int) System.Math.Ceiling(graph.depth * graph.nodeSize/nodeSize);
            // The grid's lower-left corner in 2D: the graph centre minus half its world size.
            var start = graph.center.ConvertTopDownTo2D() - new Point(graph.width, graph.depth)*graph.nodeSize*0.5f;

            memory.Clear();
            for (int x = 0; x < countX; x++) {
                for (int y = 0; y < countY; y++) {
                    var point = new Point(x, y)*nodeSize + start;
                    // Each sample point is raised to the terrain by HeightRaycast and snapped to
                    // the nearest graph node. Samples on unwalkable nodes get no cell.
                    var node = graph.GetNearest(GeomUtils.HeightRaycast(point)).node;
                    if (!node.Walkable) continue;
                    var cell = new MemoryCell {
                        position = point,
                    };
                    memory.Add(cell);
                }
            }

            objectsStates.Clear();
            GameLogic.objects.ForEach(mapObject => {
                var state = new ObjectState();
                // FirstOrDefault leaves the cell null when the grid has no cells.
                state.cell = GetNearestCell(mapObject.GetPosition());
                objectsStates.Add(mapObject, state);
            });

            playersStates.Clear();
            GameLogic.players.ForEach(playerObject => {
                var state = new PlayerState();
                playersStates.Add(playerObject, state);
            });

            // Each cell's score is its distance from the carrier times (1 + penalty), plus
            // lastTimeChecked. The ten lowest scores are kept for GetNearestUncheckedNode.
            nearest = memory.OrderBy(cell => cell.position.Distance(_carrier.GetPosition())*(1 + cell.penalty) + cell.lastTimeChecked).Take(10).ToList();
        }

        public void Step(float delta) {
            time += delta;
            updateTime -= delta;
        }

        public void Fill(Point point) {
            if (updateTime > 0) return;
            // updateTime is set before the loops, so FillCell reads 0.5 as the elapsed time.
            updateTime = 0.5f;

            var cellCount = memory.Count;
            for (int i = 0; i < cellCount; i++) {
                FillCell(memory[i], point);
            }
            var objectCount = GameLogic.objects.Count;
            for (int i = 0; i < objectCount; i++) {
                FillObject(GameLogic.objects[i], point);
            }
            var playerCount = GameLogic.players.Count;
            for (int i = 0; i < playerCount; i++) {
                FillPlayer(GameLogic.players[i], point);
            }
        }

        private void FillCell(MemoryCell cell, Point point) {
            // Moves the penalty toward zero from either side by at most 0.05, and never past zero.
            if (cell.penalty > 0) {
                cell.penalty -= System.Math.Min(cell.penalty, updateTime/penaltyTime);
            }
            else if (cell.penalty < 0) {
                cell.penalty += System.Math.Min(-cell.penalty, updateTime/penaltyTime);
            }
            var dist = point.Distance(cell.position);
            // Cells outside the vision radius, or blocked from view, keep their old check time.
            if (dist > radius) return;
            if (GeomUtils.VisibilityRaycast(point, cell.position, radius)) {
                cell.lastTimeChecked = time;
            }
        }

        private void FillObject(MapObject mapObject, Point point) {
            var dist = point.Distance(mapObject.GetPosition());
            if (dist > radius) return;
            if (GeomUtils.VisibilityRaycast(point, mapObject.GetPosition(), radius)) {
                UpdateMapObjectInfo(mapObject);
            }
        }

        private void FillPlayer(PlayerObject playerObject, Point point) {
            // Players are tested with the carrier's own visibility, not with a radius or a
            // raycast.
            if (!_carrier.GetVisible(playerObject)) return;
            UpdatePlayerInfo(playerObject);
        }

        /// <summary>
        /// Both branches are checked, so a target that is both a PlayerObject and a MapObject
        /// updates both records.
        /// </summary>
        public void UpdateInfo(IMapObject target) {
            var targetAsPlayer = target as PlayerObject;
            if (targetAsPlayer != null) {
                UpdatePlayerInfo(targetAsPlayer);
            }

            var targetAsMapObject = target as MapObject;
            if (targetAsMapObject != null) {
                UpdateMapObjectInfo(targetAsMapObject);
            }
        }

        public void UpdateMapObjectInfo(MapObject mapObject) {
            // The object's state as it was when seen. IsComplete reads this stored value, not the
            // live one.
            objectsStates[mapObject].state = mapObject.GetState();
            objectsStates[mapObject].found = true;
        }

        public void UpdatePlayerInfo(PlayerObject player) {
            playersStates[player].lastSeenPosition = player.GetPosition();
            playersStates[player].lastSeenTime = time;
        }

        /// <summary>
        /// Penalty falls off linearly with distance. With penalty 2, radius 10 and a cell 4 away,
        /// the cell gets 2*(1-0.4) = 1.2. Max keeps the larger of the old and new values, so
        /// overlapping calls do not add up.
        /// </summary>
        public void SetPenalty(Point point, float radius, float penalty) {
            memory.ForEach(cell => {
                var dist = point.Distance(cell.position);
                if (dist > radius) return;
                cell.penalty = System.Math.Max(cell.penalty, penalty*(1 - dist/radius));
            });
        }

        public Point GetRandomNode() {
            var cell = memory.Random();
            return cell.position;
        }

        public Point GetNearestUncheckedNode() {
            var cell = nearest.Random();
            return cell.position;
        }

        /// <summary>
        /// A null object counts as complete. An object unknown to the memory is judged by its live
        /// state, and a known one by its remembered state; either way the threshold is 1.
        /// </summary>
        public bool IsComplete(IMapObject mapObject) {
            if (mapObject == null) return true;
            var state = !objectsStates.ContainsKey(mapObject) ? mapObject.GetState() : objectsStates[mapObject].state;
            return state >= 1;
        }

        public bool IsFound(IMapObject mapObject) {
            return mapObject != null && objectsStates.ContainsKey(mapObject) && objectsStates[mapObject].found;
        }

        /// <summary>
        /// A positive actualTime sets the maximum age. With time 30, lastSeenTime 22 and actualTime
        /// 5, the age 8 exceeds 5 and Empty is returned. The default of -1 disables the age check.
        /// </summary>
        public Point GetLastSeenPosition(PlayerObject player, float actualTime = -1) {
            if (player == null || !playersStates.ContainsKey(player)) return Point.Empty;
            var state = playersStates[player];
            if (actualTime > 0 && time - state.lastSeenTime > actualTime) return Point.Empty;
            return state.lastSeenPosition;
        }

        private MemoryCell GetNearestCell(Point point) {
            // Sorts every cell on each call. Returns null when the grid has no cells.
            return memory.OrderBy(cell => cell.position.Distance(point)).FirstOrDefault();
        }
    }

    internal class MemoryCell {
        public Point position;
        public float penalty;
        /// <summary>
        /// Starts well before clock zero, so a cell that was never seen scores as checked long ago.
        /// </summary>
        public float lastTimeChecked = -100;
    }

    internal class ObjectState {
        public MemoryCell cell;
        public float state;

        public bool found;
    }

    internal class PlayerState {
        public Point lastSeenPosition;
        /// <summary>
        /// A player never seen keeps this time and the default position.
        /// </summary>
        public float lastSeenTime = -100;
    }
}
