using DevExpress.XtraRichEdit.API.Native;

namespace DocumentSegments.Contracts
{
    /// <summary>
    ///     Defines a mechanism that configures a RichEdit document's headers and footers.
    ///     <para>
    ///         The actual mechanism is hidden behind an API, it can be either an API exposed by
    ///         by the backend or a simple utility available in a .NET assembly.
    ///     </para>
    /// </summary>
    public interface IHeaderFooterConfigurator
    {
        /// <summary>
        /// Works on the given RichEdit document, so callers see the header and footer changes on
        /// it.
        /// </summary>
        void ConfigureHeaderFooter(Document document);
    }
}
