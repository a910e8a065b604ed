/*
 * Builds a table of distances between points given as parallel x and y coordinate lists, then
 * sorts it by starting point. vector_extract fills a caller's list with one DistanceList for every
 * ordered pair of points, using CalcDistance for each rounded Euclidean distance. sort_Items then
 * orders that list by starting node and distance, drops zero-length pairs and labels each
 * remaining pair with an Arc string. Both methods append to lists the caller supplies, so
 * vector_extract must run first, and neither method clears its output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Swarm_Intelligence
{
    /// <summary>
    /// Holds one directed pair of points: the start and end node indexes, their coordinates, the
    /// distance between them and a text label.
    /// </summary>
    public struct DistanceList
    {

        public DistanceList(int Current_Node, int Next_Node, double Distance, string Arc, int Current_Node_X, int Current_Node_Y, int Next_Node_X, int Next_Node_Y )
        {
            this.current_Node = Current_Node;
            this.next_Node = Next_Node;
            this._distance = Distance;
            this.arc = Arc;
            this.current_Node_x = Current_Node_X;
            this.current_Node_y = Current_Node_Y;
            this.next_Node_x = Next_Node_X;
            this.next_Node_y = Next_Node_Y;

        }

        private int current_Node;

        public int Current_Node
        {
            get { return current_Node; }
            set { current_Node = value; }
        }

        private int next_Node;

        public int Next_Node
        {
            get { return next_Node; }
            set { next_Node = value; }
        }

        private Double _distance;

        public Double Distance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        private string arc;

        public string Arc
        {
            get { return arc; }
            set { arc = value; }
        }

        private int current_Node_y;

        public int Current_Node_Y
        {
            get { return current_Node_y; }
            set { current_Node_y = value; }
        }

        private int current_Node_x;

        public int Current_Node_X
        {
            get { return current_Node_x; }
            set { current_Node_x = value; }
        }

        private int next_Node_y;

        public int Next_Node_Y
        {
            get { return next_Node_y; }
            set { next_Node_y = value; }
        }

        private int next_Node_x;

        public int Next_Node_X
        {
            get { return next_Node_x; }
            set { next_Node_x = value; }
        }

   

    }

    public class VectorsClass
    {
        /// <summary>
        /// Returns the straight-line distance rounded to two decimals. For example, (0,0) to (3,4)
        /// gives dx 3 and dy 4, whose squares sum to 25, so the result is 5.00. Math.Round here
        /// uses its default round-to-even rule at exact midpoints.
        /// </summary>
        public double CalcDistance (int x_Current, int y_Current, int x_Next, int y_Next)
        {
            //Compute Euclidean Distance
            int x = x_Next - x_Current;
            int y = y_Next - y_Current;
            Double i = Math.Pow(x, 2) + Math.Pow(y, 2);
            double result = Math.Sqrt(i);
            result = Math.Round(result, 2);
            return result;

        }

        
        /// <summary>
        /// Produces n*n entries for n points, ordered by i then j, and includes each point paired
        /// with itself at distance 0. y_vectors must hold at least as many items as x_vectors. Arc
        /// is left unset here.
        /// </summary>
        public void vector_extract(List<int> x_vectors, List<int> y_vectors, List<DistanceList> DataItems)
        {
            DistanceList d_data = default(DistanceList);

            for (int i = 0; i <= x_vectors.Count - 1; i++)
            {
                for (int j = 0; j <= x_vectors.Count - 1; j++)
                {
                    int x = x_vectors[i];
                    int y = y_vectors[i];
                    int x_next = x_vectors[j];
                    int y_next = y_vectors[j];
                    d_data.Current_Node = i;
                    d_data.Current_Node_X = x_vectors[i];
                    d_data.Current_Node_Y = y_vectors[i];
                    d_data.Next_Node = j;
                    d_data.Next_Node_X = x_vectors[j];
                    d_data.Next_Node_Y = y_vectors[j];
                    d_data.Distance = CalcDistance(x, y, x_next, y_next);
                    // Adding the struct stores a copy, so reusing d_data does not change earlier
                    // entries.
                    DataItems.Add(d_data);
                }

            }

        }

        public void sort_Items(List<DistanceList> DataItems, List<DistanceList> SortedItems)
        {
            var sort_items = from x in DataItems
                             orderby x.Current_Node, x.Distance
                             select x;

            foreach (DistanceList x in sort_items)
            {
                DistanceList sorted_items = default(DistanceList);
                // Skipping zero distances removes the self pairs, but it also removes pairs of
                // distinct points that share the same coordinates.
                if (x.Distance != 0)
                {
                    sorted_items.Current_Node = x.Current_Node;
                    sorted_items.Current_Node_X = x.Current_Node_X;
                    sorted_items.Current_Node_Y = x.Current_Node_Y;
                    sorted_items.Next_Node = x.Next_Node;
                    sorted_items.Next_Node_X = x.Next_Node_X;
                    sorted_items.Next_Node_Y = x.Next_Node_Y;
                    sorted_items.Distance = x.Distance;
                    // The label is the two node indexes separated by a space, such as "0 2".
                    sorted_items.Arc = x.Current_Node + " " + x.Next_Node.ToString();
                    SortedItems.Add(sorted_items);
                }
            }

        }


    }
}
