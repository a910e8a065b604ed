/*
 * Loads a TSPLIB file into a table of city-to-city distances, shows its greedy tour length and
 * runs the ant colony on that table in the background. Open_Click fills SortedItems, dimension and
 * greedy_Length together. Run_Click reads them, and only once Open_Click has enabled the Run
 * button. LoadTsp turns the file text into the sorted table that GreedyAlgorithm and RunColony
 * both take. RunColony keeps two arc-keyed dictionaries, trail strengths and per-iteration
 * deposits, which every ant and the trail update share.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Swarm_Intelligence
{
    /// <summary>
    /// The main window: opens a TSPLIB file, shows its greedy tour length and runs the ant colony
    /// on it.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// These three are set together by Open_Click and read only by Run_Click; the Run button
        /// stays disabled until the first file loads, so Run never sees a null table.
        /// </summary>
        private List<DistanceList> SortedItems;
        private int dimension;
        private double greedy_Length;

        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(10) };
        private readonly Label fileLabel = new Label { AutoSize = true, Text = "No file loaded" };
        private readonly Label resultLabel = new Label { AutoSize = true };
        private readonly ComboBox walk = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 280 };
        private readonly Button runButton = new Button { Text = "Run", Enabled = false };
        /// <summary>
        /// Assigned in the constructor through AddInput, which a readonly field allows.
        /// </summary>
        private readonly NumericUpDown ants, iterations, beta, evap_const;

        public Form1()
        {
            Text = "Swarm Intelligence";
            ClientSize = new Size(320, 470);
            Button openButton = new Button { Text = "Open..." };
            openButton.Click += Open_Click;
            runButton.Click += Run_Click;
            panel.Controls.Add(openButton);
            panel.Controls.Add(fileLabel);
            // Each AddInput call appends its label and then its box, so the call order is the
            // on-screen order of the top-down panel.
            ants = AddInput("Ants", 10, 1000, 0);
            iterations = AddInput("Iterations", 100, 100000, 0);
            beta = AddInput("Beta", 2, 10, 1);
            evap_const = AddInput("Evaporation", 0.1m, 1, 2);
            panel.Controls.Add(new Label { AutoSize = true, Text = "Walk" });
            // The item index is passed straight to RunColony as its walk number, so reordering
            // these entries changes which walk each entry runs.
            walk.Items.AddRange(new object[] { "Four nearest rows, deposits added", "Four nearest rows, smallest deposit kept", "Ten nearest rows, deposits added" });
            walk.SelectedIndex = 0;
            panel.Controls.Add(walk);
            panel.Controls.Add(runButton);
            panel.Controls.Add(resultLabel);
            Controls.Add(panel);
        }

        private NumericUpDown AddInput(string name, decimal value, decimal maximum, int decimals)
        {
            // Whole-number inputs (ants, iterations) start at 1, so neither can be zero; decimal
            // inputs start at 0 and step by 0.1. Value must lie within Minimum and Maximum, or
            // NumericUpDown throws.
            NumericUpDown input = new NumericUpDown { Minimum = decimals == 0 ? 1 : 0, Maximum = maximum, DecimalPlaces = decimals, Increment = decimals == 0 ? 1 : 0.1m, Value = value };
            panel.Controls.Add(new Label { AutoSize = true, Text = name });
            panel.Controls.Add(input);
            return input;
        }

        private void Open_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "TSPLIB files (*.tsp)|*.tsp|All files (*.*)|*.*" })
            {
                // Cancelling keeps the previous file's table, label and button state.
                if (dialog.ShowDialog(this) != DialogResult.OK) { return; }
                string name = Path.GetFileName(dialog.FileName);
                List<int> x_vectors = new List<int>(), y_vectors = new List<int>();
                List<DistanceList> items = LoadTsp(File.ReadAllText(dialog.FileName), x_vectors, y_vectors);
                // Null means fewer than two cities; the previously loaded table stays in use.
                if (items == null)
                {
                    MessageBox.Show(this, name + " holds fewer than two cities.", Text);
                    return;
                }
                SortedItems = items;
                // The city count comes from the coordinates actually read, not from a DIMENSION
                // header.
                dimension = x_vectors.Count;
                // Computed once per file and reused by every run as the scale for the starting
                // trail.
                greedy_Length = new SolverClass().GreedyAlgorithm(SortedItems);
                fileLabel.Text = name + ": " + dimension + " cities";
                resultLabel.Text = "Greedy length: " + greedy_Length.ToString("0.00");
                runButton.Enabled = true;
            }
        }

        private async void Run_Click(object sender, EventArgs e)
        {
            // Disabled so a second click can't start another run before this one finishes; it is
            // enabled again after the await.
            runButton.Enabled = false;
            // Control values are copied on the UI thread before Task.Run, because controls may
            // only be touched from that thread; opening another file meanwhile replaces the field,
            // not this captured list.
            List<DistanceList> items = SortedItems;
            int n = dimension, antCount = (int)ants.Value, iterationCount = (int)iterations.Value, walkIndex = walk.SelectedIndex;
            double greedy = greedy_Length, betaValue = (double)beta.Value, evap = (double)evap_const.Value;
            resultLabel.Text = "Greedy length: " + greedy.ToString("0.00") + "\nRunning...";
            // The await resumes on the UI thread, so the label can be set after it.
            double best = await Task.Run(() => RunColony(items, n, greedy, antCount, iterationCount, betaValue, evap, walkIndex));
            resultLabel.Text = "Greedy length: " + greedy.ToString("0.00") + "\nBest length: " + best.ToString("0.00");
            runButton.Enabled = true;
        }

        /// <summary>
        /// Reads the EUC_2D cities of a TSPLIB text (the lines after NODE_COORD_SECTION, "id x y",
        /// up to EOF) into x_vectors and y_vectors, rounding each coordinate to int, and returns
        /// the table of distances sorted by VectorsClass. Fewer than two cities give null.
        /// </summary>
        public static List<DistanceList> LoadTsp(string text, List<int> x_vectors, List<int> y_vectors)
        {
            bool coordinates = false;
            foreach (string line in text.Split('\n'))
            {
                // Splitting on '\r' as well lets files with CRLF line ends parse; blank lines give
                // no fields and are skipped.
                string[] fields = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0) { continue; }
                // Anything after EOF is ignored, even further coordinate lines.
                if (fields[0] == "EOF") { break; }
                if (coordinates)
                {
                    // Field 0, the city id, is ignored: cities are numbered 0, 1, ... in the order
                    // read. Math.Round rounds midpoints to even, so 3.4 gives 3, 4.6 gives 5 and
                    // 2.5 gives 2.
                    x_vectors.Add((int)Math.Round(double.Parse(fields[1], CultureInfo.InvariantCulture)));
                    y_vectors.Add((int)Math.Round(double.Parse(fields[2], CultureInfo.InvariantCulture)));
                }
                // The flag is set after the check above, so the NODE_COORD_SECTION line itself is
                // not read as coordinates; once set it stays set.
                coordinates = coordinates || fields[0] == "NODE_COORD_SECTION";
            }
            // With fewer than two cities there are no arcs to build.
            if (x_vectors.Count < 2) { return null; }

            VectorsClass vectors = new VectorsClass();
            List<DistanceList> DataItems = new List<DistanceList>();
            List<DistanceList> SortedItems = new List<DistanceList>();
            // vector_extract fills DataItems from the coordinates, and sort_Items then fills
            // SortedItems from DataItems.
            vectors.vector_extract(x_vectors, y_vectors, DataItems);
            vectors.sort_Items(DataItems, SortedItems);
            return SortedItems;
        }

        /// <summary>
        /// Runs the colony and returns the best tour length found. Each iteration the ants walk at
        /// once, each with its own SolverClass, by walk 0 (probDecision), 1 (SHORTESTprobDecision)
        /// or 2 (probDecision_Ten_NodeSubset); then the trails fade and take the deposits, which
        /// start again from 0.
        /// </summary>
        public static double RunColony(List<DistanceList> SortedItems, int dimension, double greedy_Length, int ants, int iterations, double beta, double evap_const, int walk)
        {
            // For example, 5 cities with a greedy length of 40.78 start every trail at 1 / 203.9 ≈
            // 0.0049.
            double initial_Pheromone = 1 / (dimension * greedy_Length);
            // Concurrent dictionaries, because all the ants of an iteration read the trails and
            // write deposits in parallel.
            ConcurrentDictionary<string, double> LocalPheromoneDeposit = new ConcurrentDictionary<string, double>();
            ConcurrentDictionary<string, double> Arc_Deposit_ConcurrentDictionary = new ConcurrentDictionary<string, double>();
            foreach (DistanceList item in SortedItems)
            {
                LocalPheromoneDeposit[item.Arc] = initial_Pheromone;
                Arc_Deposit_ConcurrentDictionary[item.Arc] = 0;
            }
            // The deposit map also holds the best tour length under "Tour_length". It starts at
            // double.MaxValue, so the first finished tour replaces it.
            Arc_Deposit_ConcurrentDictionary["Tour_length"] = double.MaxValue;

            for (int iteration = 0; iteration < iterations; iteration++)
            {
                Parallel.For(0, ants, ant =>
                {
                    SolverClass solver = new SolverClass();
                    int start = solver.randomNode(dimension);
                    if (walk == 0) { solver.probDecision(LocalPheromoneDeposit, Arc_Deposit_ConcurrentDictionary, SortedItems, dimension, start, beta); }
                    else if (walk == 1) { solver.SHORTESTprobDecision(LocalPheromoneDeposit, Arc_Deposit_ConcurrentDictionary, SortedItems, dimension, start, beta); }
                    else { solver.probDecision_Ten_NodeSubset(LocalPheromoneDeposit, Arc_Deposit_ConcurrentDictionary, SortedItems, dimension, start, beta); }
                });
                // This runs only after Parallel.For has returned, so every ant's deposit of this
                // iteration is in before the trails change.
                new SolverClass().UpdateLocalPheroDeposit(LocalPheromoneDeposit, Arc_Deposit_ConcurrentDictionary, SortedItems, initial_Pheromone, evap_const);
                foreach (DistanceList item in SortedItems)
                {
                    // Only the arc entries are cleared; "Tour_length" is kept, so the best length
                    // carries across iterations.
                    Arc_Deposit_ConcurrentDictionary[item.Arc] = 0;
                }
            }
            // With zero iterations no ant walks, and double.MaxValue comes back.
            return Arc_Deposit_ConcurrentDictionary["Tour_length"];
        }
    }
}
