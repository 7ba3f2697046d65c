/*
 * Builds an adjacency list over the stage's map cells, then uses breadth-first search on it to
 * choose a route. The target is either the nearest cell whose reach flag is still clear, or the
 * floor goal. Awake must fetch the Stage, and Initialize must run before CalcPath or
 * StepCountToGoal, because both read graph and reachFlag. The reach flags are shared state:
 * callers mark cells through SetReachFlag. Once every cell is marked, CalcPath clears them all,
 * optionally keeping the goal and heal spot marked so they do not become targets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Peltevex.Scenes.Dungeon
{
    [RequireComponent(typeof(Stage))]
    public class Path : MonoBehaviour
    {
        private enum Goal
        {
            FloorGoal,
            FootPrint,
        }

        private Stage stage;
        /// <summary>
        /// graph[i] lists the cells that can be entered in one step from cell i, in shuffled order.
        /// </summary>
        private List<int>[] graph = null;
        /// <summary>
        /// A set bit means the cell counts as reached. Clear bits are the cells a FootPrint search
        /// looks for.
        /// </summary>
        private System.Collections.BitArray reachFlag = null;

        /// <summary>
        /// Stays -1 until Initialize finds a floor-goal cell. If several cells qualify, the last
        /// index scanned wins.
        /// </summary>
        private int goalPos = -1;
        private int healSpotPos = -1;
        /// <summary>
        /// The neighbour through which the goal is entered, picked in the order up, right, left,
        /// down. Stays -1 if the goal has no passable neighbour.
        /// </summary>
        private int goalEntrance = -1;

        public void Initialize()
        {
            int size = stage.GetMapSize();
            graph = new List<int>[size];
            bool[] flags = new bool[size];

            for (int i = 0; i < size; ++i)
            {
                List<int> connects = new List<int>();

                int x, z;
                stage.GetMapPosXY(i, out x, out z);

                Door _;
                bool __;
                // Only passability matters here, so both out values from CanMove are discarded.
                bool down = stage.CanMove(x, z, x, z - 1, out _, out __);
                bool right = stage.CanMove(x, z, x + 1, z, out _, out __);
                bool up = stage.CanMove(x, z, x, z + 1, out _, out __);
                bool left = stage.CanMove(x, z, x - 1, z, out _, out __);

                if (up)
                {
                    connects.Add(stage.GetMapPosInt(x, z + 1));
                }
                if (right)
                {
                    connects.Add(stage.GetMapPosInt(x + 1, z));
                }
                if (left)
                {
                    connects.Add(stage.GetMapPosInt(x - 1, z));
                }
                if (down)
                {
                    connects.Add(stage.GetMapPosInt(x, z - 1));
                }

                // Sorting by fresh Guid keys shuffles the neighbour order, so ties between equally
                // near targets break differently after each Initialize. The order then stays fixed
                // until the next Initialize.
                connects = connects.OrderBy(a => System.Guid.NewGuid()).ToList();
                graph[i] = connects;
                // A cell starts marked unless the stage reports it as unreached.
                flags[i] = !stage.IsUnreached(i);

                // Because of the else-if, a cell that is both goal and heal spot is recorded only
                // as the goal.
                if(stage.IsFloorGoal(i))
                {
                    goalPos = i;
                    if(up)
                    {
                        goalEntrance = stage.GetMapPosInt(x, z + 1);
                    }
                    else if(right)
                    {
                        goalEntrance = stage.GetMapPosInt(x + 1, z);
                    }
                    else if(left)
                    {
                        goalEntrance = stage.GetMapPosInt(x - 1, z);
                    }
                    else if(down)
                    {
                        goalEntrance = stage.GetMapPosInt(x, z - 1);
                    }
                }
                else if(stage.IsHealSpot(i))
                {
                    healSpotPos = i;
                }
            }
            // Built from the per-cell bools, so its Count equals the map size.
            reachFlag = new System.Collections.BitArray(flags);
        }

        /// <summary>
        /// Fills path with cell indices from the first step after from_pos up to the nearest
        /// unmarked cell. For example, a search result [5, 6, 7] from cell 5 becomes [6, 7]. The
        /// path is left empty when no unmarked cell is reachable.
        /// </summary>
        public void CalcPath(int from_pos, List<int> path, bool ignore_goal, bool ignore_heal_spot)
        {
            // The reset must come before the search. Otherwise, once every cell is marked, the
            // FootPrint search has nothing to find.
            ClearReachFlagWhenReachedAll(ignore_goal, ignore_heal_spot);
            SearchBreadthFirst(from_pos, Goal.FootPrint, path);
            if (path.Count != 0)
            {
                path.RemoveAt(0);
            }
        }

        /// <summary>
        /// pos must lie within the map size, because BitArray.Set throws outside it.
        /// </summary>
        public void SetReachFlag(int pos, bool flag)
        {
            reachFlag.Set(pos, flag);
        }

        private void ClearReachFlag()
        {
            reachFlag.SetAll(false);
        }

        /// <summary>
        /// FootPrint targets any unmarked cell, and FloorGoal targets the stage's goal cell. Any
        /// other value counts as a hit at once.
        /// </summary>
        private bool IsGoal(int pos, Goal goal)
        {
            switch (goal)
            {
                case Goal.FootPrint:
                    return !reachFlag.Get(pos);
                case Goal.FloorGoal:
                    return stage.IsFloorGoal(pos);
                default:
                    return true;
            }
        }

        /// <summary>
        /// The count includes from_pos itself, so a goal next to the start gives 2. An unreachable
        /// goal gives 0.
        /// </summary>
        public int StepCountToGoal(int from_pos)
        {
            var path = new List<int>();
            SearchBreadthFirst(from_pos, Goal.FloorGoal, path);
            return path.Count;
        }

        /// <summary>
        /// search_path[i] holds the whole cell list from from_pos to i. Each entry copies its
        /// parent's list and appends i.
        /// </summary>
        private void SearchBreadthFirst(int from_pos, Goal goal, List<int> path)
        {
            bool[] flags = new bool[stage.GetMapSize()];
            List<int>[] search_path = new List<int>[stage.GetMapSize()];

            var queue = new Queue<int>();
            queue.Enqueue(from_pos);
            flags[from_pos] = true;
            search_path[from_pos] = new List<int>() { from_pos };

            // When standing on the goal's entrance and the goal is still unmarked, the two-cell
            // path is returned at once. This way the goal wins over any other unmarked neighbour,
            // whatever the shuffled order.
            if(from_pos == goalEntrance)
            {
                foreach(var i in graph[from_pos])
                {
                    if(!reachFlag.Get(i) && stage.IsFloorGoal(i))
                    {
                        path.Clear();
                        path.AddRange(new List<int>() { from_pos, i });
                        return;
                    }
                }
            }
            // The goal test runs on each neighbour as it is looked at, so the start cell itself is
            // never tested. The first hit has the fewest steps, and the search returns
            // immediately.
            while (queue.Count != 0)
            {
                int pos = queue.Dequeue();

                foreach (var i in graph[pos])
                {
                    search_path[i] = new List<int>(search_path[pos]);
                    search_path[i].Add(i);

                    if (IsGoal(i, goal))
                    {
                        path.Clear();
                        path.AddRange(search_path[i]);
                        return;
                    }

                    if (!flags[i])
                    {
                        flags[i] = true;
                        queue.Enqueue(i);
                    }
                }
            }
        }

        /// <summary>
        /// The reset happens only when no tile is still unreached.
        /// </summary>
        private void ClearReachFlagWhenReachedAll(bool ignore_goal, bool ignore_heal_spot)
        {
            bool unreachedLeft = false;
            // A single clear bit anywhere is enough to skip the reset.
            for (int i = 0; i < reachFlag.Count; ++i)
            {
                if (!reachFlag.Get(i))
                {
                    unreachedLeft = true;
                }
            }
            if (!unreachedLeft)
            {
                ClearReachFlag();

                // Keeping the goal or heal spot marked after a reset stops the next FootPrint
                // search from heading there.
                if(ignore_goal && goalPos != -1)
                {
                    SetReachFlag(goalPos, true);
                }
                if(ignore_heal_spot && healSpotPos != -1)
                {
                    SetReachFlag(healSpotPos, true);
                }

            }
        }

        private void Awake()
        {
            // RequireComponent guarantees a Stage on the same GameObject.
            stage = GetComponent<Stage>();
        }
    }

}
