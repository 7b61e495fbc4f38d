/*
 * Holds a default label and path for each of three POV kinds: classification, department and
 * location. GetLabel/SetLabel and GetPath/SetPath pick the matching property from a NetSuitePov
 * value, so callers can read or write a slot without naming each property.
 */
using NetSuite.Data;


namespace NetSuite.Helpers
{
    public class NetSuitePovDefaults
    {
        public string ClassLabel { get; set; }
        public string ClassPath { get; set; }

        public string DepartmentLabel { get; set; }
        public string DepartmentPath { get; set; }

        public string LocationLabel { get; set; }
        public string LocationPath { get; set; }


        public override string ToString()
        {
            // Joins only the three labels, one per line, and leaves out the paths; every line but
            // the last ends with a comma, so a null label shows as an empty line.
            return $"{ClassLabel},\n{DepartmentLabel},\n{LocationLabel}";
        }


        public string GetLabel(NetSuitePov pov)
        {
            if (pov == NetSuitePov.Location)
                return LocationLabel;

            if (pov == NetSuitePov.Classification)
                return ClassLabel;

            // Any value other than Location or Classification falls through to the department
            // slot, here and in the other three accessors alike.
            return DepartmentLabel;
        }

        public void SetLabel(NetSuitePov pov, string value)
        {
            if (pov == NetSuitePov.Location)
                LocationLabel = value;
            else if (pov == NetSuitePov.Classification)
                ClassLabel = value;
            else
                DepartmentLabel = value;
        }

        public string GetPath(NetSuitePov pov)
        {
            if (pov == NetSuitePov.Location)
                return LocationPath;

            if (pov == NetSuitePov.Classification)
                return ClassPath;

            return DepartmentPath;
        }

        public void SetPath(NetSuitePov pov, string value)
        {
            if (pov == NetSuitePov.Location)
                LocationPath = value;
            else if (pov == NetSuitePov.Classification)
                ClassPath = value;
            else
                DepartmentPath = value;
        }
    }

}
