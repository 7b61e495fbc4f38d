/*
 * Represents one recent file as its file name plus containing folder, deriving its full path and
 * document type from those two strings.
 */
using System.IO;
using Common.Helpers;
using Data;
using EnsureThat;
using JetBrains.Annotations;

namespace RecentDocuments.ViewModels
{
    internal sealed class RecentDocumentViewModel : RecentLocationViewModelBase
    {
        public RecentDocumentViewModel([NotNull] string fileName,
            [NotNull] string location)
            : base(location)
        {
            // The file name must be non-blank, while the base class accepts any non-null location,
            // including an empty one.
            Ensure.That(fileName, nameof(fileName))
                .IsNotNullOrWhiteSpace();

            FileName = fileName;
        }

        public string FileName { get;  }

        /// <summary>
        /// Computed on each read from the extension checks; a name matching neither check becomes
        /// NotSet.
        /// </summary>
        public DocumentType DocumentType
        {
            get
            {
                return FileHelper.IsTemplate(FileName)
                    ? DocumentType.Template
                    : FileHelper.IsReport(FileName)
                        ? DocumentType.Report
                        : DocumentType.NotSet;
            }
        }

        /// <summary>
        /// Full path used for the open request, for example location C:\Reports and name Q1.rpt
        /// give C:\Reports\Q1.rpt.
        /// </summary>
        public override string Path => System.IO.Path.Combine(Location, FileName);
    }
}
