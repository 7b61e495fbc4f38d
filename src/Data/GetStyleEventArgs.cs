/*
 * Event arguments that pair an arbitrary data tag with a Telerik style definition, both settable.
 */
using System;
using Telerik.Windows.Documents.Model.Styles;

namespace Data
{
    public class GetStyleEventArgs : EventArgs
    {
        public object DataTag { get; set; }
        public StyleDefinition Style { get; set; }
    }
}
