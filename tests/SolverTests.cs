/*
 * Checks with xUnit the TSPLIB parsing, the greedy tour, whole colony runs with each walk, one
 * walk step by step, and the trail update. The tests build small maps through Form1.LoadTsp and
 * seed the trail and deposit dictionaries by hand, as RunColony does.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Swarm_Intelligence.Tests
{
    public class SolverTests
    {
        // Five cities whose nearest-step tour from city 0, 0-1-2-4-3-0, is also the shortest:
        // 10 + 10 + 5.39 + 5.39 + 10 = 40.78.
        const string Five = "NAME : five\r\nDIMENSION : 5\r\nNODE_COORD_SECTION\r\n1 0 0\r\n2 10 0\r\n3 10 10\r\n4 0 10\r\n5 5 12\r\nEOF\r\n";

        [Fact]
        public void LoadTsp_ReadsCitiesAndSortsEachCitysRowsNearestFirst()
        {
            List<int> x = new List<int>(), y = new List<int>();
            // The coordinates 3.4 and 4.6 round to 3 and 5, and the line "4 9 9" after EOF is
            // never read.
            List<DistanceList> items = Form1.LoadTsp("NAME : three\nNODE_COORD_SECTION\n1 0 0\n2 3.4 0.0\n3 0 4.6\nEOF\n4 9 9\n", x, y);

            Assert.Equal(new[] { 0, 3, 0 }, x);
            Assert.Equal(new[] { 0, 0, 5 }, y);
            Assert.Equal(new[] { "0 1", "0 2", "1 0", "1 2", "2 0", "2 1" }, items.Select(i => i.Arc));
            // 5.83 is the distance between the rounded points (3, 0) and (0, 5), sqrt(34), so each
            // stored distance is held at two decimals.
            Assert.Equal(new[] { 3, 5, 3, 5.83, 5, 5.83 }, items.Select(i => i.Distance));
        }

        [Fact]
        public void LoadTsp_WithoutCities_LoadsNothing()
        {
            // Without NODE_COORD_SECTION no coordinate is read, so zero cities give null.
            Assert.Null(Form1.LoadTsp("NAME : empty\nDIMENSION : 0\nEOF\n", new List<int>(), new List<int>()));
        }

        [Fact]
        public void GreedyAlgorithm_EndsAtTheLastCityAndClosesTheTour()
        {
            List<DistanceList> items = Form1.LoadTsp(Five, new List<int>(), new List<int>());

            // The last argument compares to two decimal places.
            Assert.Equal(40.78, new SolverClass().GreedyAlgorithm(items), 2);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void RunColony_FindsTheShortestTourWithEachWalk(int walk)
        {
            List<DistanceList> items = Form1.LoadTsp(Five, new List<int>(), new List<int>());
            double greedy = new SolverClass().GreedyAlgorithm(items);

            // 20 ants over 30 iterations, with beta 2 and evaporation 0.1.
            Assert.Equal(40.78, Form1.RunColony(items, 5, greedy, 20, 30, 2, 0.1, walk), 2);
            // Two cities: the only arc of each city is also its last row.
            Assert.Equal(10, Form1.RunColony(Form1.LoadTsp("NODE_COORD_SECTION\n1 0 0\n2 3 4\n", new List<int>(), new List<int>()), 2, 20, 2, 1, 2, 0.1, walk), 2);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void Walk_FollowsTheBestScoredArcToAnUnvisitedCityOfTheCurrentCity(int walk)
        {
            List<DistanceList> items = Form1.LoadTsp(Five, new List<int>(), new List<int>());
            ConcurrentDictionary<string, double> trail = new ConcurrentDictionary<string, double>(), deposit = new ConcurrentDictionary<string, double>();
            foreach (DistanceList item in items)
            {
                // Every trail starts equal and every deposit empty, so only the single trail
                // raised below tips the choice.
                trail[item.Arc] = 1;
                deposit[item.Arc] = 0;
            }
            // City 0's third row wins; "4 0" leads back to a visited city. From city 1 only "1 3"
            // is left, and the rows after it are city 2's.
            trail["0 4"] = trail["4 0"] = 100;
            SolverClass solver = new SolverClass();
            Action walkFromCity0 = () =>
            {
                // Reset before each walk so that each walk's tour length is read on its own, as
                // RunColony seeds it before the first iteration.
                deposit["Tour_length"] = double.MaxValue;
                if (walk == 0) { solver.probDecision(trail, deposit, items, 5, 0, 2); }
                else if (walk == 1) { solver.SHORTESTprobDecision(trail, deposit, items, 5, 0, 2); }
                else { solver.probDecision_Ten_NodeSubset(trail, deposit, items, 5, 0, 2); }
            };

            walkFromCity0();

            // 0-4-2-1-3-0: 13 + 5.39 + 10 + 14.14 + 10.
            Assert.Equal(52.53, deposit["Tour_length"], 2);
            // Arc "0 4" runs from (0, 0) to (5, 12), which is 13 long, and it receives 1/13 as its
            // deposit.
            Assert.Equal(1 / 13.0, deposit["0 4"], 10);
            // The tour walks 4 to 2, so "4 2" is used; the reverse key "2 4" gets no deposit.
            Assert.Equal(0, deposit["2 4"]);

            // With every trail at 0 every score ties at 0, and the earliest candidate still wins.
            foreach (DistanceList item in items) { trail[item.Arc] = 0; }
            walkFromCity0();

            // With the trail no longer favouring city 4, the walk follows nearest rows and gives
            // the greedy tour's 40.78.
            Assert.Equal(40.78, deposit["Tour_length"], 2);
        }

        [Fact]
        public void UpdateLocalPheroDeposit_FadesTheTrailAndAddsTheDeposit()
        {
            List<DistanceList> items = new List<DistanceList> { new DistanceList { Arc = "0 1" } };
            ConcurrentDictionary<string, double> trail = new ConcurrentDictionary<string, double>(), deposit = new ConcurrentDictionary<string, double>();
            trail["0 1"] = 2;
            deposit["0 1"] = 0.5;

            new SolverClass().UpdateLocalPheroDeposit(trail, deposit, items, 1, 0.1);

            // The trail fades by the evaporation and takes the deposit: 2 × (1 − 0.1) + 0.5 = 2.3.
            Assert.Equal(2.3, trail["0 1"], 10);
        }
    }
}
