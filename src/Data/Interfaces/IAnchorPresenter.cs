using System.Collections.Generic;

using Data.Enums;

using Telerik.Windows.Documents.Model;

namespace Data.Interfaces
{
    /// <summary>
    /// A data tag interface to be used with the IDataTagProxy
    /// </summary>
    public interface IAnchorPresenter
    {
        /// <summary>
        /// The tag id.
        /// </summary>
        string TagIdRef { get; set; }

        /// <summary>
        /// Specifies whether a tag is read only. This property is populated from taxonomy meta data.
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// Data type of the tagged value, using the Data.Enums.DataType enum.
        /// </summary>
        DataType DataType { get; set; }

        /// <summary>
        /// Specifies whether the tag is a start tag only.
        /// </summary>
        bool IsStartAnnotation { get; set; }

        /// <summary>
        /// Used to get original LayerMetadata, so that for example when layer is removed from tag, 
        /// written value can be re-calculated back the its original value.
        /// </summary>
        List<LayerMetaData> LayerMetadata { get; set; }
    }
}
