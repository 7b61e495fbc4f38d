/*
 * Holds a label and a path for each of Scenario, View and Icp, and lets callers read or write them
 * by HfmPov value. Every accessor checks Icp, then Scenario, and treats any other HfmPov value as
 * View.
 */
using HFM.Data;

namespace HFM.Helpers
{
    public class HfmPovDefaults
    {
        public string ScenarioLabel { get; set; }

        public string ScenarioPath { get; set; }

        public string ViewLabel { get; set; }

        public string ViewPath { get; set; }

        public string IcpLabel { get; set; }

        public string IcpPath { get; set; }

        public override string ToString()
        {
            // Joins the labels with a comma and newline, so "A", "B", "C" gives "A,\nB,\nC", and a
            // null label adds nothing.
            return ScenarioLabel + ",\n" + ViewLabel + ",\n" + IcpLabel;
        }

        public string GetLabel(HfmPov pov)
        {
            if (pov == HfmPov.Icp)
            {
                return IcpLabel;
            }

            if (pov == HfmPov.Scenario)
            {
                return ScenarioLabel;
            }

            return ViewLabel;
        }

        public void SetLabel(HfmPov pov, string value)
        {
            if (pov == HfmPov.Icp)
            {
                IcpLabel = value;
                return;
            }

            if (pov == HfmPov.Scenario)
            {
                ScenarioLabel = value;
                return;
            }

            // An unlisted HfmPov value falls through here and overwrites the View label, which
            // GetLabel then returns for View as well.
            ViewLabel = value;
        }

        public string GetPath(HfmPov pov)
        {
            if (pov == HfmPov.Icp)
            {
                return IcpPath;
            }

            if (pov == HfmPov.Scenario)
            {
                return ScenarioPath;
            }

            return ViewPath;
        }

        public void SetPath(HfmPov pov, string value)
        {
            if (pov == HfmPov.Icp)
            {
                IcpPath = value;
                return;
            }

            if (pov == HfmPov.Scenario)
            {
                ScenarioPath = value;
                return;
            }

            ViewPath = value;
        }
    }
}
