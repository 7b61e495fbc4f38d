/*
 * Immutable bundle of the document type, author settings and units handed to document creation and
 * import; the constructor rejects null author settings or units, while the document type is stored
 * without a check.
 */
using System.Collections.Generic;
using Data;
using Common;
using EnsureThat;
using Services.Interfaces;

namespace Services
{
	/// <summary>
	/// Settings for <see cref="IRatDocumentService.CreateNewDocument"/>.
	/// </summary>
	public class NewDocumentSettings
	{
		public NewDocumentSettings(DocumentType documentType, IAuthorSettings authorSettings, IEnumerable<XbrlUnit> units)
		{
			Ensure.That(authorSettings, nameof(authorSettings)).IsNotNull();
			Ensure.That(units, nameof(units)).IsNotNull();

			DocumentType = documentType;
			AuthorSettings = authorSettings;
			Units = units;
		}

		public DocumentType DocumentType { get; }
		public IAuthorSettings AuthorSettings { get; }
		public IEnumerable<XbrlUnit> Units { get; }
	}
}
