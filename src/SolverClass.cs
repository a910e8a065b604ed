/*
 * Estimates tour lengths over a list of arc rows, each holding a from node, a to node, a distance
 * and an arc key. GreedyAlgorithm walks from node 0, at each node taking the first row that leads
 * to an unvisited node, and returns the closed tour length. The three ant walks start at a given
 * node and score a window of that node's rows as inverse distance to the power beta times the
 * trail value in LocalPheromoneDeposit. Each follows the top score, writes a per-arc deposit into
 * Arc_Deposit_ConcurrentDictionary and keeps the shortest tour length under that dictionary's
 * "Tour_length" key. UpdateLocalPheroDeposit then folds those deposits into the trail values with
 * evaporation. All walks expect the rows of one from node to sit next to each other, and they move
 * the shared index field, so walks running at the same time need separate instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;

namespace Swarm_Intelligence
{
    class SolverClass
    {
        /// <summary>
        /// Row cursor shared by all walk methods. Each walk sets it before its first read, so the
        /// value left over from an earlier call is never relied on.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Builds a tour from node 0 by taking, at each node, the first of its rows whose target
        /// has not been left yet, and returns the taken distances plus the leg back to node 0.
        /// Example with rows (0→1,2), (0→2,5), (1→0,2), (1→2,3), (2→1,3), (2→0,5): take 0→1 for 2,
        /// skip 1→0, take 1→2 for 3, skip both rows of node 2, then add 2→0 for 5, giving 10.
        /// </summary>
        public double GreedyAlgorithm(List<DistanceList> SortedItems)
        {
            List<int> Nodes_Visited = new List<int>();
            double total_tour_length = 0;
            // last_node is the target of the most recently taken arc. The closing leg is looked up
            // from that node.
            int last_node = 0; int next;
            // The walk starts at row 0 and expects node 0's rows to come first. If row 0 belongs
            // to another node, the walk ends at once and the result is only the sum of any rows
            // from 0 to 0.
            index = 0;
            // Each pass takes an arc to a new node or steps to the next row, so the walk ends once
            // index leaves the current node's rows.
            while (true)
            {
                // last_node is the current node: node 0 at first, then each taken arc's target.
                if (index < SortedItems.Count && SortedItems[index].Current_Node == last_node)
                {
                    next = SortedItems[index].Next_Node;
                    // A row whose target was already left is stepped over one row at a time. A row
                    // of a different from node ends the walk, which is why a node's rows must be
                    // contiguous.
                    if (!Nodes_Visited.Contains(next) || Nodes_Visited.Count == 0)
                    {
                        last_node = SortedItems[index].Next_Node;
                        total_tour_length = total_tour_length + SortedItems[index].Distance;
                        // Records the node being left, not the target; the target is recorded only
                        // when the walk leaves it in turn.
                        Nodes_Visited.Add(SortedItems[index].Current_Node);
                        // Jumps to the first row of the reached node. If that node has no rows,
                        // FindIndex gives -1, and the next pass throws when it reads the list at
                        // -1.
                        index = SortedItems.FindIndex(x => x.Current_Node == next);
                    }
                    else
                    {
                        if (index < SortedItems.Count)
                        {
                            index++;
                        }
                    }
                }
                else
                {
                    // Once index has run past the current node's rows, no unvisited target is
                    // left: the walk is finished and only the return leg is added.
                    for (int j = 0; j < SortedItems.Count; j++)
                    {
                        // Adds every row from the last node back to node 0, so a duplicated row
                        // counts twice and a missing one adds nothing.
                        if ((SortedItems[j].Current_Node == last_node) && (SortedItems[j].Next_Node == 0))
                        {
                            total_tour_length = total_tour_length + SortedItems[j].Distance;
                        }
                    }
                    break;
                }
            }

            // An empty list goes straight to the closing step and returns 0.
            return total_tour_length;
        }
        /// <summary>
        /// Runs one ant from start. At each node it scores up to four consecutive rows of that node
        /// that lead to unvisited nodes as (1/Distance)^beta times trail strength and follows the
        /// highest score. It adds 1/Distance to that arc's deposit and may lower the stored best
        /// length.
        /// </summary>
        public void probDecision(ConcurrentDictionary<string, double> LocalPheromoneDeposit, ConcurrentDictionary<string, double> Arc_Deposit_ConcurrentDictionary, List<DistanceList> SortedItems, int dimension, int start, double beta)
        {
            // Gets the from node of the row at index on every pass, so a node can appear several
            // times; only Contains reads it, so repeats change nothing.
            List<int> Nodes_Visited = new List<int>();
            // Starts at the first row of start. If start has no row, index is -1 and the first
            // read of the list throws.
            index = SortedItems.FindIndex(x => x.Current_Node == start);
            int next; next = 0;
            // ind_Pheromone_1 is assigned only here, so it stays 0 for the whole walk.
            double ind_1 = 0, ind_Pheromone_1 = 0;
            double ind_Deposit = 0;
            double ind_2 = 0, ind_Pheromone_2 = 0;
            double ind_Deposit1 = 0;
            double ind_3 = 0, ind_Pheromone_3 = 0;
            double ind_Deposit2 = 0;
            double ind_4 = 0, ind_Pheromone_4 = 0;
            double ind_Deposit3 = 0;
            double max_Prob = 0;
            double sum = 0;
            // Target of the most recently taken arc; it becomes firstFinal when a pass ends
            // without taking an arc.
            int nodeIndex = 0;
            double Current_Tour_Length = 0, firstfinalTour = 0;
            // The node the walk ends on; the closing leg is looked up as the row from start to
            // this node.
            int firstFinal = 0;

            // Caps the walk at SortedItems.Count passes; each pass either takes one arc or steps
            // over one row.
            for (int i = 0; i < SortedItems.Count; i++)
            {
                // index equals Count only after the step below ran off the last row; every later
                // pass then skips this block and copies nodeIndex into firstFinal.
                if (index < SortedItems.Count)
                {
                    next = SortedItems[index].Next_Node;
                    Nodes_Visited.Add(SortedItems[index].Current_Node);
                    // A row whose target is visited is not scored; it falls through to the step
                    // below, so the window of candidates always starts at a row with an unvisited
                    // target.
                    if (!Nodes_Visited.Contains(SortedItems[index].Next_Node) || Nodes_Visited.Count == 0)
                    {

                        // The first candidate is the row at index. Each later row is scored only
                        // while it belongs to the current node and leads to an unvisited node;
                        // otherwise its score is 0.
                        if (index < SortedItems.Count)
                        {
                            // Worked number: Distance 4, beta 2 and trail 0.5 give 0.25^2 * 0.5 =
                            // 0.03125. LocalPheromoneDeposit must already hold every arc key,
                            // because the indexer throws on a missing key.
                            ind_1 = (Math.Pow(1 / (SortedItems[index].Distance), beta) * LocalPheromoneDeposit[SortedItems[index].Arc]);
                            // Kept so the deposit for this row is ready if it wins.
                            ind_Deposit = 1 / (SortedItems[index].Distance);

                        }
                        else
                        { }
                        // Each extra candidate must be in range, share the from node of the row at
                        // index and lead to an unvisited node. Each is tested on its own, so a
                        // visited target between them does not cut the window short.
                        if ((index + 1 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 1].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 1].Next_Node))
                        {
                            ind_2 = (Math.Pow(1 / (SortedItems[index + 1].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 1].Arc]);
                            // GetOrAdd puts a 0 deposit under this arc if it has none, so the arc
                            // has an entry here even if it does not win.
                            ind_Pheromone_2 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 1].Arc, 0.0);
                            ind_Deposit1 = 1 / (SortedItems[index + 1].Distance);
                        }
                        else
                        {
                            // Clearing keeps a score from an earlier pass out of this pass's sum.
                            ind_2 = 0;
                            ind_Pheromone_2 = 0;
                            ind_Deposit1 = 0;
                        }
                        if ((index + 2 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 2].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 2].Next_Node))
                        {
                            ind_3 = (Math.Pow(1 / (SortedItems[index + 2].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 2].Arc]);
                            ind_Pheromone_3 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 2].Arc, 0.0);
                            ind_Deposit2 = 1 / (SortedItems[index + 2].Distance);
                        }
                        else
                        {
                            ind_3 = 0;
                            ind_Pheromone_3 = 0;
                            ind_Deposit2 = 0;
                        }
                        if ((index + 3 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 3].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 3].Next_Node))
                        {
                            ind_4 = (Math.Pow(1 / (SortedItems[index + 3].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 3].Arc]);
                            ind_Pheromone_4 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 3].Arc, 0.0);
                            ind_Deposit3 = 1 / (SortedItems[index + 3].Distance);
                        }
                        else
                        {
                            ind_4 = 0;
                            ind_Pheromone_4 = 0;
                            ind_Deposit3 = 0;
                        }

                        // If every score is zero, the sum is zero and each prob becomes NaN; that
                        // tie also goes to the first candidate below.
                        double ind_Sum = ind_1 + ind_2 + ind_3 + ind_4;
                        // Dividing by the sum only rescales the scores, so the winner is the row
                        // with the top raw score. Worked number: scores 0.03, 0.01, 0 and 0 give
                        // probs 0.75, 0.25, 0 and 0, so the first candidate wins.
                        double prob1 = ind_1 / ind_Sum;
                        double prob2 = ind_2 / ind_Sum;
                        double prob3 = ind_3 / ind_Sum;
                        double prob4 = ind_4 / ind_Sum;
                        max_Prob = prob1;
                        // Only a strictly greater prob replaces max_Prob, and the branches below
                        // are tested in order, so the earliest of tied candidates wins.
                        if (prob2 > max_Prob) { max_Prob = prob2; }
                        if (prob3 > max_Prob) { max_Prob = prob3; }
                        if (prob4 > max_Prob) { max_Prob = prob4; }

                        if (prob1 == max_Prob || ind_Sum == 0)
                        {
                            // The deposit goes on the winning candidate's arc: it starts at
                            // ind_Pheromone_1 if the key is new, and otherwise has 1/Distance
                            // added to it. The length, the reached node and the jump below use the
                            // same row: a later winner first moves index to its row.
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit);
                            nodeIndex = SortedItems[index].Next_Node;
                            // sum holds only the taken arcs; the closing leg is added after the
                            // loop.
                            sum = sum + SortedItems[index].Distance;
                            // Moves to the first row of the reached node's group.
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            // continue skips the copy into firstFinal at the bottom of the loop,
                            // so firstFinal is set only on passes that take no arc.
                            continue;
                        }
                        if (prob2 == max_Prob)
                        {
                            // The new-key value is ind_Pheromone_1, which is 0, but GetOrAdd
                            // during scoring already made this key, so the update path runs and
                            // adds ind_Deposit1 to the stored deposit.
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 1].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit1);
                            // index moves to the winner's row first so next, nodeIndex and the
                            // distance are all read from that row.
                            index = index + 1; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob3 == max_Prob)
                        {
                            // Same pattern as the second candidate with the row two past index;
                            // its key was also made by GetOrAdd during scoring.
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 2].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit2);
                            index = index + 2; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob4 == max_Prob)
                        {
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 3].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit3);
                            index = index + 3; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                    }

                    // Reached when the row at index leads to a visited node: step one row and
                    // check whether that closed the current node's group.
                    if (index < SortedItems.Count)
                    {
                        index++;
                        // A change of from node means no row of the current node is left, so the
                        // walk ends and firstFinal takes the current node. On the last row of the
                        // list, index becomes Count, the read throws ArgumentOutOfRangeException,
                        // the catch swallows it and the pass limit ends the loop with firstFinal
                        // taken from nodeIndex.
                        try { if (SortedItems[index - 1].Current_Node != SortedItems[index].Current_Node) { firstFinal = SortedItems[index - 1].Current_Node; break; } } catch { }
                    }
                }
                else
                { }
                // Runs only on passes that take no arc.
                firstFinal = nodeIndex;
            }
            // The closing leg is the row from start to firstFinal; if several rows match, the last
            // one wins, and if none does, for example when firstFinal equals start, the leg is 0.
            for (int j = 0; j < SortedItems.Count; j++)
            {
                if (((SortedItems[j].Current_Node == start) && (SortedItems[j].Next_Node == firstFinal)))
                {
                    firstfinalTour = SortedItems[j].Distance;
                }
            }

            // Example: taken arcs of 2 and 3 plus a closing row of 5 give 10.
            Current_Tour_Length = firstfinalTour + sum;
            // The new length is stored only if it is no longer than the stored value at the time
            // of the update, so a shorter length stored meanwhile by another ant is kept.
            Arc_Deposit_ConcurrentDictionary.AddOrUpdate("Tour_length", Current_Tour_Length,
                  (k, v) => { if (Current_Tour_Length <= v) { return Current_Tour_Length; } else { return v; } });    //Update tour length
        }

        /// <summary>
        /// Picks a start node in 0 .. dimension-1; Random.Next excludes its upper bound. A dimension
        /// of 0 or 1 gives 0, and a dimension below 0 throws.
        /// </summary>
        public int randomNode(int dimension)
        {
            // Each call seeds its own Random from a new Guid, not from the clock, so calls made at
            // the same moment do not all return the same node.
            Random myRandom = new Random(Guid.NewGuid().GetHashCode());
            int lower = 0;
            int upper = dimension;
            // Example: dimension 5 gives one of 0, 1, 2, 3 or 4.
            int node = myRandom.Next(lower, upper);
            return node;
        }
        /// <summary>
        /// Sets each row's trail to (1 - evap_const) × old trail + deposit. Example: evap_const
        /// 0.1, trail 0.5 and deposit 0.25 give 0.9 × 0.5 + 0.25 = 0.7. Both dictionaries must
        /// already hold every row's arc key, since their indexers throw KeyNotFoundException on a
        /// missing key. The deposit dictionary is only read here, so its values are not changed by
        /// this call.
        /// </summary>
        public void UpdateLocalPheroDeposit(ConcurrentDictionary<string, double> LocalPheromoneDeposit, ConcurrentDictionary<string, double> Arc_Deposit_ConcurrentDictionary, List<DistanceList> SortedItems, double initial_Pheromone, double evap_const)
        {
            double New_Pherom_Deposit = 0;

            // Only row arcs are visited, so the "Tour_length" entry kept in the deposit dictionary
            // is not read. An arc key found in several rows is updated once per row, each time
            // starting from what the previous row wrote.
            for (int _arcIndex = 0; _arcIndex < SortedItems.Count; _arcIndex++)
            {
                New_Pherom_Deposit = (1 - evap_const) * (LocalPheromoneDeposit[SortedItems[_arcIndex].Arc]) + Arc_Deposit_ConcurrentDictionary[SortedItems[_arcIndex].Arc];
                // The key exists after the indexer read above, so AddOrUpdate takes its update
                // path and writes New_Pherom_Deposit; initial_Pheromone is used only if the key
                // disappears in between.
                LocalPheromoneDeposit.AddOrUpdate(SortedItems[_arcIndex].Arc, initial_Pheromone, (k, v) => New_Pherom_Deposit);
            }
        }
        /// <summary>
        /// Runs the same walk as probDecision, with the same four-row window, scoring, tie rule and
        /// tour length update, but a different deposit rule. The winning arc's entry is set to
        /// 1/Distance while it holds 0, and otherwise keeps the smaller of 1/Distance and the
        /// stored value. It adds no arc entries of its own, so every arc that can win must already
        /// have one in Arc_Deposit_ConcurrentDictionary.
        /// </summary>
        public void SHORTESTprobDecision(ConcurrentDictionary<string, double> LocalPheromoneDeposit, ConcurrentDictionary<string, double> Arc_Deposit_ConcurrentDictionary, List<DistanceList> SortedItems, int dimension, int start, double beta)
        {
            List<int> Nodes_Visited = new List<int>();
            // A start with no rows gives -1 here, and the first read of the list throws.
            index = SortedItems.FindIndex(x => x.Current_Node == start);
            int next; next = 0;

            double ind_1 = 0;
            double ind_Deposit = 0;

            double ind_2 = 0;
            double ind_Deposit1 = 0;

            double ind_3 = 0;
            double ind_Deposit2 = 0;

            double ind_4 = 0;
            double ind_Deposit3 = 0;

            double max_Prob = 0;
            double sum = 0;
            int nodeIndex = 0;

            double Current_Tour_Length = 0, firstfinalTour = 0;
            int firstFinal = 0;
            String arc;
            for (int i = 0; i < SortedItems.Count; i++)
            {
                if (index < SortedItems.Count)
                {
                    next = SortedItems[index].Next_Node;
                    Nodes_Visited.Add(SortedItems[index].Current_Node);
                    // !(Count > 0) is the same test as Count == 0 in probDecision.
                    if (!Nodes_Visited.Contains(SortedItems[index].Next_Node) || !(Nodes_Visited.Count > 0))
                    {

                        if (index < SortedItems.Count)
                        {
                            ind_1 = (Math.Pow(1 / (SortedItems[index].Distance), beta) * LocalPheromoneDeposit[SortedItems[index].Arc]);
                            ind_Deposit = 1 / (SortedItems[index].Distance);

                        }
                        else
                        { }
                        // No GetOrAdd is called during scoring here, so a candidate gets no
                        // deposit entry just by being scored.
                        if ((index + 1 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 1].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 1].Next_Node))
                        {
                            ind_2 = (Math.Pow(1 / (SortedItems[index + 1].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 1].Arc]);
                            ind_Deposit1 = 1 / (SortedItems[index + 1].Distance);
                        }

                        else
                        {
                            ind_2 = 0;
                            ind_Deposit1 = 0;
                        }
                        if ((index + 2 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 2].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 2].Next_Node))
                        {
                            ind_3 = (Math.Pow(1 / (SortedItems[index + 2].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 2].Arc]);
                            ind_Deposit2 = 1 / (SortedItems[index + 2].Distance);
                        }
                        else
                        {
                            // Only the score is cleared and ind_Deposit2 keeps an older value. It
                            // is read only when this candidate wins, and a candidate scoring 0
                            // never wins: an all-zero sum or a 0 maximum sends the choice to the
                            // first candidate.
                            ind_3 = 0;
                        }
                        if ((index + 3 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 3].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 3].Next_Node))
                        {
                            ind_4 = (Math.Pow(1 / (SortedItems[index + 3].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 3].Arc]);
                            ind_Deposit3 = 1 / (SortedItems[index + 3].Distance);
                        }
                        else
                        {
                            ind_4 = 0;
                        }

                        double ind_Sum = ind_1 + ind_2 + ind_3 + ind_4;
                        double prob1 = ind_1 / ind_Sum;
                        double prob2 = ind_2 / ind_Sum;
                        double prob3 = ind_3 / ind_Sum;
                        double prob4 = ind_4 / ind_Sum;
                        max_Prob = prob1;
                        if (prob2 > max_Prob) { max_Prob = prob2; }
                        if (prob3 > max_Prob) { max_Prob = prob3; }
                        if (prob4 > max_Prob) { max_Prob = prob4; }

                        if (prob1 == max_Prob || ind_Sum == 0)
                        {
                            arc = SortedItems[index].Arc;
                            // The indexer throws KeyNotFoundException if the arc has no entry.
                            if (Arc_Deposit_ConcurrentDictionary[arc] == 0)
                            {
                                // TryUpdate writes 1/Distance only while the stored value is still
                                // 0; if another ant changed it after the read above, this write is
                                // skipped. Example: distance 4 turns a stored 0 into 0.25.
                                Arc_Deposit_ConcurrentDictionary.TryUpdate(SortedItems[index].Arc, ind_Deposit, 0);
                            }
                            else
                            {
                                // Keeps the new 1/Distance only if it does not exceed the stored
                                // value at the time of the update. A longer leg never replaces a
                                // smaller stored deposit.
                                Arc_Deposit_ConcurrentDictionary.AddOrUpdate(arc, ind_Deposit, (k, v) => { if (ind_Deposit <= v) { return ind_Deposit; } else { return v; } });

                            }
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob2 == max_Prob)
                        {
                            arc = SortedItems[index + 1].Arc;
                            if (Arc_Deposit_ConcurrentDictionary[arc] == 0)
                            {
                                Arc_Deposit_ConcurrentDictionary.TryUpdate(SortedItems[index + 1].Arc, ind_Deposit1, 0);
                            }
                            else
                            {
                                Arc_Deposit_ConcurrentDictionary.AddOrUpdate(arc, ind_Deposit1, (k, v) => { if (ind_Deposit1 <= v) { return ind_Deposit1; } else { return v; } });

                            }

                            // index moves to the winner's row before next, nodeIndex and the
                            // distance are read from it.
                            index = index + 1; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob3 == max_Prob)
                        {
                            arc = SortedItems[index + 2].Arc;
                            if (Arc_Deposit_ConcurrentDictionary[arc] == 0)
                            {
                                Arc_Deposit_ConcurrentDictionary.TryUpdate(SortedItems[index + 2].Arc, ind_Deposit2, 0);
                            }
                            else
                            {
                                Arc_Deposit_ConcurrentDictionary.AddOrUpdate(arc, ind_Deposit2, (k, v) => { if (ind_Deposit2 <= v) { return ind_Deposit2; } else { return v; } });

                            }

                            index = index + 2; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob4 == max_Prob)
                        {
                            arc = SortedItems[index + 3].Arc;
                            if (Arc_Deposit_ConcurrentDictionary[arc] == 0)
                            {
                                Arc_Deposit_ConcurrentDictionary.TryUpdate(SortedItems[index + 3].Arc, ind_Deposit3, 0);
                            }
                            else
                            {
                                Arc_Deposit_ConcurrentDictionary.AddOrUpdate(arc, ind_Deposit3, (k, v) => { if (ind_Deposit3 <= v) { return ind_Deposit3; } else { return v; } });

                            }
                            index = index + 3; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                    }

                    if (index < SortedItems.Count)
                    {
                        index++;
                        // Same end test as probDecision: a change of from node ends the walk, and
                        // running off the last row is caught and left to the pass limit.
                        try { if (SortedItems[index - 1].Current_Node != SortedItems[index].Current_Node) { firstFinal = SortedItems[index - 1].Current_Node; break; } } catch { }
                    }
                }
                else
                { }
                firstFinal = nodeIndex;
            }
            // As in probDecision, the closing leg is the last row from start to firstFinal, or 0
            // if none matches.
            for (int j = 0; j < SortedItems.Count; j++)
            {
                if (((SortedItems[j].Current_Node == start) && (SortedItems[j].Next_Node == firstFinal)))
                {
                    firstfinalTour = SortedItems[j].Distance;
                }
            }

            // Example: arcs of 2 and 3 plus a closing row of 5 store 10 unless a value of 10 or
            // less is already stored.
            Current_Tour_Length = firstfinalTour + sum;
            Arc_Deposit_ConcurrentDictionary.AddOrUpdate("Tour_length", Current_Tour_Length,
                  (k, v) => { if (Current_Tour_Length <= v) { return Current_Tour_Length; } else { return v; } });    //Update tour length
        }

        /// <summary>
        /// Same walk and deposit rule as probDecision, but it scores up to ten consecutive rows.
        /// Like there, only rows of the current node that lead to unvisited nodes are scored.
        /// </summary>
        public void probDecision_Ten_NodeSubset(ConcurrentDictionary<string, double> LocalPheromoneDeposit, ConcurrentDictionary<string, double> Arc_Deposit_ConcurrentDictionary, List<DistanceList> SortedItems, int dimension, int start, double beta)
        {
            List<int> Nodes_Visited = new List<int>();
            // Same start lookup and shared index cursor as probDecision, with the same throw if
            // start has no rows.
            index = SortedItems.FindIndex(x => x.Current_Node == start);
            int next; next = 0;
            // ind_Pheromone_1 is never assigned after this, so it stays 0.
            double ind_1 = 0, ind_Pheromone_1 = 0; double ind_Deposit = 0;
            double ind_2 = 0, ind_Pheromone_2 = 0; double ind_Deposit1 = 0;
            double ind_3 = 0, ind_Pheromone_3 = 0; double ind_Deposit2 = 0;
            double ind_4 = 0, ind_Pheromone_4 = 0; double ind_Deposit3 = 0;
            double ind_5 = 0, ind_Pheromone_5 = 0; double ind_Deposit4 = 0;
            double ind_6 = 0, ind_Pheromone_6 = 0; double ind_Deposit5 = 0;
            double ind_7 = 0, ind_Pheromone_7 = 0; double ind_Deposit6 = 0;
            double ind_8 = 0, ind_Pheromone_8 = 0; double ind_Deposit7 = 0;
            double ind_9 = 0, ind_Pheromone_9 = 0; double ind_Deposit8 = 0;
            double ind_10 = 0, ind_Pheromone_10 = 0; double ind_Deposit9 = 0;

            double max_Prob = 0;
            double sum = 0;
            int nodeIndex = 0;

            double Current_Tour_Length = 0, firstfinalTour = 0;
            int firstFinal = 0;

            // Same pass limit as probDecision: at most SortedItems.Count passes, each taking one
            // arc or stepping one row.
            for (int i = 0; i < SortedItems.Count; i++)
            {
                if (index < SortedItems.Count)
                {
                    next = SortedItems[index].Next_Node;
                    Nodes_Visited.Add(SortedItems[index].Current_Node);

                    if (!Nodes_Visited.Contains(SortedItems[index].Next_Node) || Nodes_Visited.Count == 0)
                    {

                        if (index < SortedItems.Count)
                        {
                            ind_1 = (Math.Pow(1 / (SortedItems[index].Distance), beta) * LocalPheromoneDeposit[SortedItems[index].Arc]);
                            ind_Deposit = 1 / (SortedItems[index].Distance);

                        }
                        else
                        { }
                        // Each of the rows index+1 through index+9 is tested on its own against
                        // the row at index, so the window can reach past rows with visited targets
                        // inside the same group.
                        if ((index + 1 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 1].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 1].Next_Node))
                        {
                            ind_2 = (Math.Pow(1 / (SortedItems[index + 1].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 1].Arc]);
                            // GetOrAdd inserts a 0 deposit for this arc if it has none, so the
                            // winner's AddOrUpdate below takes its update path and adds
                            // 1/Distance.
                            ind_Pheromone_2 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 1].Arc, 0.0);
                            ind_Deposit1 = 1 / (SortedItems[index + 1].Distance);
                        }
                        else
                        {
                            ind_2 = 0;
                            ind_Pheromone_2 = 0;
                            ind_Deposit1 = 0;
                        }
                        if ((index + 2 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 2].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 2].Next_Node))
                        {
                            ind_3 = (Math.Pow(1 / (SortedItems[index + 2].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 2].Arc]);
                            ind_Pheromone_3 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 2].Arc, 0.0);
                            ind_Deposit2 = 1 / (SortedItems[index + 2].Distance);
                        }
                        else
                        {
                            ind_3 = 0;
                            ind_Pheromone_3 = 0;
                            ind_Deposit2 = 0;
                        }
                        if ((index + 3 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 3].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 3].Next_Node))
                        {
                            ind_4 = (Math.Pow(1 / (SortedItems[index + 3].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 3].Arc]);
                            ind_Pheromone_4 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 3].Arc, 0.0);
                            ind_Deposit3 = 1 / (SortedItems[index + 3].Distance);
                        }
                        else
                        {
                            ind_4 = 0;
                            ind_Pheromone_4 = 0;
                            ind_Deposit3 = 0;
                        }
                        // For a node with fewer than ten remaining rows, the later tests fail on
                        // the from node and their scores are 0.
                        if ((index + 4 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 4].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 4].Next_Node))
                        {
                            ind_5 = (Math.Pow(1 / (SortedItems[index + 4].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 4].Arc]);
                            ind_Pheromone_5 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 4].Arc, 0.0);
                            ind_Deposit4 = 1 / (SortedItems[index + 4].Distance);
                        }
                        else
                        {
                            // Clearing keeps a score from an earlier pass out of this pass's sum.
                            ind_5 = 0;
                            ind_Pheromone_5 = 0;
                            ind_Deposit4 = 0;
                        }
                        if ((index + 5 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 5].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 5].Next_Node))
                        {
                            ind_6 = (Math.Pow(1 / (SortedItems[index + 5].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 5].Arc]);
                            ind_Pheromone_6 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 5].Arc, 0.0);
                            ind_Deposit5 = 1 / (SortedItems[index + 5].Distance);
                        }
                        else
                        {
                            ind_6 = 0;
                            ind_Pheromone_6 = 0;
                            ind_Deposit5 = 0;
                        }
                        if ((index + 6 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 6].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 6].Next_Node))
                        {
                            ind_7 = (Math.Pow(1 / (SortedItems[index + 6].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 6].Arc]);
                            ind_Pheromone_7 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 6].Arc, 0.0);
                            ind_Deposit6 = 1 / (SortedItems[index + 6].Distance);
                        }
                        else
                        {
                            ind_7 = 0;
                            ind_Pheromone_7 = 0;
                            ind_Deposit6 = 0;
                        }
                        if ((index + 7 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 7].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 7].Next_Node))
                        {
                            ind_8 = (Math.Pow(1 / (SortedItems[index + 7].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 7].Arc]);
                            ind_Pheromone_8 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 7].Arc, 0.0);
                            ind_Deposit7 = 1 / (SortedItems[index + 7].Distance);
                        }
                        else
                        {
                            ind_8 = 0;
                            ind_Pheromone_8 = 0;
                            ind_Deposit7 = 0;
                        }
                        if ((index + 8 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 8].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 8].Next_Node))
                        {
                            ind_9 = (Math.Pow(1 / (SortedItems[index + 8].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 8].Arc]);
                            ind_Pheromone_9 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 8].Arc, 0.0);
                            ind_Deposit8 = 1 / (SortedItems[index + 8].Distance);
                        }
                        else
                        {
                            ind_9 = 0;
                            ind_Pheromone_9 = 0;
                            ind_Deposit8 = 0;
                        }
                        if ((index + 9 < SortedItems.Count) && (SortedItems[index].Current_Node == SortedItems[index + 9].Current_Node) && !Nodes_Visited.Contains(SortedItems[index + 9].Next_Node))
                        {
                            ind_10 = (Math.Pow(1 / (SortedItems[index + 9].Distance), beta) * LocalPheromoneDeposit[SortedItems[index + 9].Arc]);
                            ind_Pheromone_10 = Arc_Deposit_ConcurrentDictionary.GetOrAdd(SortedItems[index + 9].Arc, 0.0);
                            ind_Deposit9 = 1 / (SortedItems[index + 9].Distance);
                        }
                        else
                        {
                            ind_10 = 0;
                            ind_Pheromone_10 = 0;
                            ind_Deposit9 = 0;
                        }

                        // As with four candidates, an all-zero sum turns every prob into NaN, and
                        // the first candidate is taken.
                        double ind_Sum = ind_1 + ind_2 + ind_3 + ind_4 + ind_5 + ind_6 + ind_7 + ind_8 + ind_9 + ind_10;
                        // Example: scores 0.02, 0.02 and eight zeros give probs 0.5, 0.5 and
                        // zeros, and the first of the tied pair wins.
                        double prob1 = ind_1 / ind_Sum;
                        double prob2 = ind_2 / ind_Sum;
                        double prob3 = ind_3 / ind_Sum;
                        double prob4 = ind_4 / ind_Sum;
                        double prob5 = ind_5 / ind_Sum;
                        double prob6 = ind_6 / ind_Sum;
                        double prob7 = ind_7 / ind_Sum;
                        double prob8 = ind_8 / ind_Sum;
                        double prob9 = ind_9 / ind_Sum;
                        double prob10 = ind_10 / ind_Sum;
                        max_Prob = prob1;
                        if (prob2 > max_Prob) { max_Prob = prob2; }
                        if (prob3 > max_Prob) { max_Prob = prob3; }
                        if (prob4 > max_Prob) { max_Prob = prob4; }
                        if (prob5 > max_Prob) { max_Prob = prob5; }
                        if (prob6 > max_Prob) { max_Prob = prob6; }
                        if (prob7 > max_Prob) { max_Prob = prob7; }
                        if (prob8 > max_Prob) { max_Prob = prob8; }
                        if (prob9 > max_Prob) { max_Prob = prob9; }
                        if (prob10 > max_Prob) { max_Prob = prob10; }

                        // The earliest of any tied candidates wins. The length and jump follow
                        // the winner's row.
                        if (prob1 == max_Prob || ind_Sum == 0)
                        {
                            // ind_Pheromone_1 is 0, so a first-candidate arc without an entry is
                            // added with 0, while one that has an entry gets 1/Distance added.
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit);
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob2 == max_Prob)
                        {
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 1].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit1);
                            // index moves to the winner's row before next, nodeIndex and the
                            // distance are read from it.
                            index = index + 1; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob3 == max_Prob)
                        {
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 2].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit2);
                            index = index + 2; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob4 == max_Prob)
                        {
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 3].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit3);
                            index = index + 3; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob5 == max_Prob)
                        {
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 4].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit4);
                            index = index + 4; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob6 == max_Prob)
                        {
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 5].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit5);
                            index = index + 5; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob7 == max_Prob)
                        {
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 6].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit6);
                            index = index + 6; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob8 == max_Prob)
                        {
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 7].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit7);
                            index = index + 7; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob9 == max_Prob)
                        {
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 8].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit8);
                            index = index + 8; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                        if (prob10 == max_Prob)
                        {
                            // The row nine past index is the furthest a single move can reach.
                            Arc_Deposit_ConcurrentDictionary.AddOrUpdate(SortedItems[index + 9].Arc, ind_Pheromone_1, (k, v) => v + ind_Deposit9);
                            index = index + 9; next = SortedItems[index].Next_Node;
                            nodeIndex = SortedItems[index].Next_Node;
                            sum = sum + SortedItems[index].Distance;
                            index = SortedItems.FindIndex(x => x.Current_Node == next);
                            continue;
                        }
                    }

                    // Reached when the row at index leads to a visited node: step one row and stop
                    // once the step leaves the current node's group.
                    if (index < SortedItems.Count)
                    {
                        index++;
                        // As in probDecision, reading past the last row throws, the catch swallows
                        // it, and the pass limit then ends the loop with firstFinal taken from
                        // nodeIndex.
                        try { if (SortedItems[index - 1].Current_Node != SortedItems[index].Current_Node) { firstFinal = SortedItems[index - 1].Current_Node; break; } } catch { }
                    }
                }
                else
                { }
                // Runs only on passes that take no arc, since every taken arc ends with continue.
                firstFinal = nodeIndex;
            }
            // The closing leg is the last row from start to firstFinal, or 0 if none matches.
            for (int j = 0; j < SortedItems.Count; j++)
            {
                if (((SortedItems[j].Current_Node == start) && (SortedItems[j].Next_Node == firstFinal)))
                {
                    firstfinalTour = SortedItems[j].Distance;
                }
            }

            // Example: taken arcs of 3, 4 and 6 plus a closing row of 2 give 15.
            Current_Tour_Length = firstfinalTour + sum;
            // Stores the new length only if it does not exceed the stored value at the time of the
            // update, as the other walks do.
            Arc_Deposit_ConcurrentDictionary.AddOrUpdate("Tour_length", Current_Tour_Length,
                  (k, v) => { if (Current_Tour_Length <= v) { return Current_Tour_Length; } else { return v; } });    //Update tour length

        }

    }
}
