using Common;

using System.Xml;

namespace Data.Interfaces
{
    /// <summary>
    /// A factory to create the generic data objects
    /// </summary>
    public interface IGenericDataObjectFactory
    {
        /// <summary>
        /// Reads a generic data object from an xml node
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="culture"></param>
        /// <param name="dateCustomFormatString"></param>
        /// <param name="isChangeTrackingRequired"></param>
        /// <returns></returns>
        IGenericDataObject ReadGenericDataObject(XmlTextReader xmlReader, string culture, string dateCustomFormatString, bool isChangeTrackingRequired);

        /// <summary>
        /// Creates a generic data object
        /// </summary>
        /// <returns></returns>
        IGenericDataObject Create();

        /// <summary>
        /// Clones the generic data object with data
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        IGenericDataObject Clone(IGenericDataObject dataObject);
    }
}
