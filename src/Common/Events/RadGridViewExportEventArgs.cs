using Common.Enums;
using EnsureThat;
namespace Common.Events
{
    /// <summary>
    /// Immutable payload describing what to export and the file type to offer.
    /// </summary>
    public sealed class RadGridViewExportEventArgs
    {
        /// <constructor>
        /// Constructor.
        /// </constructor>
        public RadGridViewExportEventArgs(GridViewExportSource exportSource,
            ExportFormat exportFormat,
            string extension,
            string description)
        {
            // Both strings are required and must contain non-whitespace text, because they
            // describe the output file type.
            Ensure.That(extension, nameof(extension)).IsNotNullOrWhiteSpace();
            Ensure.That(description, nameof(description)).IsNotNullOrWhiteSpace();
            this.ExportSource = exportSource;
            this.ExportFormat = exportFormat;
            this.Extension = extension;
            this.Description = description;
        }
        /// <property>
        /// Accessor for export source.
        /// </property>
        public GridViewExportSource ExportSource { get; }
        /// <property>
        /// Accessor for the format.
        /// </property>
        public ExportFormat ExportFormat { get; }
        /// <property>
        /// Accessor for the file extension.
        /// </property>
        public string Extension { get; }
        /// <property>
        /// Accessor for the format description.
        /// </property>
        public string Description { get; }
    }
}
