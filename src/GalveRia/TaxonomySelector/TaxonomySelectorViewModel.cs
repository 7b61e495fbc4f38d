/*
 * Backs a dialog where the user picks a taxonomy for the current document, previews that
 * taxonomy's XPS documentation and, on confirm, decides which kind of taxonomy update to request.
 * The host supplies the items through OnInteractionRequested. Each new selection reloads the
 * documentation from the taxonomies folder and keeps its XPS package open while the pages are
 * shown. Confirm turns down moves to or from ESEF-based taxonomies, then sets
 * TaxonomyUpdateRequestType from the document's taxonomies and tags, asking the user when tags
 * would be affected. Both confirm and cancel close the open package.
 */
using Services.Application.Contracts.MessageService;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.TaxonomyMigration;
using Services.Serialization.Contracts;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Linq;
using EnsureThat;
using Common;
using Common.Interaction;
using Common.Extensions;
using Data;
using GalveRia.Properties;

namespace GalveRia.TaxonomySelector
{
	public sealed class TaxonomySelectorViewModel : ConfirmationDialogViewModelBase, IInteractionAware
	{
		public TaxonomySelectorViewModel(
			ICurrentDocumentService currentDocumentService,
			IDocumentTaxonomyFinder documentTaxonomyFinder,
			IMessageService messageService,
			IConfigurationFolderLocator configurationFolderLocator)
		{
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
			Ensure.That(documentTaxonomyFinder, "documentTaxonomyFinder").IsNotNull();
			Ensure.That(messageService, "messageService").IsNotNull();
			Ensure.That(configurationFolderLocator, "configurationFolderLocator").IsNotNull();
			_currentDocumentService = currentDocumentService;
			_documentTaxonomyFinder = documentTaxonomyFinder;
			_messageService = messageService;
			_configurationFolderLocator = configurationFolderLocator;
		}

		public TaxonomySelectorItem SelectedTaxonomySelectorItem
		{
			get => _selectedTaxonomySelectorItem;
			set
			{
				// When SetValue reports false, the documentation is left as it is, so picking the
				// same item again does not reopen its package.
				if (!SetValue(ref _selectedTaxonomySelectorItem, value, nameof(SelectedTaxonomySelectorItem)))
				{
					return;
				}

				UpdateDocumentation();
			}
		}

		public IReadOnlyCollection<TaxonomySelectorItem> TaxonomySelectorItems { get; private set; }

		public FixedDocumentSequence Documentation
		{
			get => _documentation;
			set => SetValue(ref _documentation, value, nameof(Documentation));
		}

		public string DocumentationSubstitute
		{
			get => _documentationSubstitute;
			set => SetValue(ref _documentationSubstitute, value, nameof(DocumentationSubstitute));
		}

		public TaxonomyUpdateRequestType TaxonomyUpdateRequestType { get; private set; }

		public void OnInteractionRequested(IInteractionParams interactionParams)
		{
			// Params of any other type are ignored, and TaxonomySelectorItems keeps its earlier
			// value, which is null if it was never set.
			if (!(interactionParams is TaxonomySelectorDialogViewInteractionParams viewParams))
			{
				return;
			}

			TaxonomySelectorItems = viewParams.TaxonomySelectorItems.ToReadOnly();
			// The auto-property raises no notification of its own, so bindings are told of the
			// change here.
			OnPropertyChanged(nameof(TaxonomySelectorItems));
		}

		protected override void DoConfirm()
		{
			// Each early return skips base.DoConfirm, so the dialog stays open after the error.
			// The target taxonomy is checked before the document's current one.
			if (SelectedTaxonomySelectorItem.Parent.IsEsefBasedTaxonomy)
			{
				_messageService.ShowError(Resources.TaxonomySelectorViewModelMigrateToEsmaEsefTaxonomyErrorMessage);
				return;
			}

			// When no taxonomy is found for the document, Match fails and the check passes, so
			// only a found ESEF-based taxonomy blocks the change.
			if (_documentTaxonomyFinder.TryGetTaxonomy(_currentDocumentService.CurrentDocument).Match(out var taxonomy) &&
				taxonomy.IsEsefBasedTaxonomy)
			{
				_messageService.ShowError(Resources.TaxonomySelectorViewModelMigrateFromEsmaEsefTaxonomyErrorMessage);
				return;
			}

			// The outcomes are: no references or typed domain items gives Load; exactly the
			// selected taxonomy gives DoNothing; another taxonomy with tags asks the user, and OK
			// gives MigrateWithDisplayingResults; another taxonomy without tags gives
			// MigrateWithoutDisplayingResults.
			if (DoesDocumentContainTaxonomies())
			{
				// Selecting the one taxonomy already in the document confirms with DoNothing. Nothing
				// needs to change.
				if (DoesDocumentContainSingleSelectedTaxonomy())
				{
					TaxonomyUpdateRequestType = TaxonomyUpdateRequestType.DoNothing;
				}
				else if (DoesDocumentContainTags())
				{
					TaxonomyUpdateRequestType = GetTaxonomyUpdateRequestTypeBasedOnUserResponse();
					// DoNothing here means the user declined. Returning keeps the dialog open, unlike
					// DoNothing from the same-taxonomy case, which still confirms.
					if (TaxonomyUpdateRequestType == TaxonomyUpdateRequestType.DoNothing)
					{
						return;
					}
				}
				else if (!DoesDocumentContainTags())
				{
					TaxonomyUpdateRequestType = TaxonomyUpdateRequestType.MigrateWithoutDisplayingResults;
				}
			}
			else
			{
				TaxonomyUpdateRequestType = TaxonomyUpdateRequestType.Load;
			}

			// The package is closed before the dialog is confirmed so the file is released. Cancel
			// does the same.
			_documentationPackage?.Close();
			base.DoConfirm();
		}

		protected override void DoCancel()
		{
			_documentationPackage?.Close();
			base.DoCancel();
		}

		/// <summary>
		/// Confirm is possible only for a licensed taxonomy item; a null selection or an item that
		/// is not a taxonomy disables it.
		/// </summary>
		protected override bool CanConfirm() => SelectedTaxonomySelectorItem != null &&
												SelectedTaxonomySelectorItem.IsTaxonomy &&
												SelectedTaxonomySelectorItem.IsLicensed;

		/// <summary>
		/// Typed domain items alone are enough, so such a document takes the migrate path, not
		/// Load, even with no taxonomy references.
		/// </summary>
		private bool DoesDocumentContainTaxonomies() => !_currentDocumentService.CurrentDocument.TaxonomyReferences.IsEmpty ||
														!_currentDocumentService.CurrentDocument.TypedDomainItems.IsEmpty;

		/// <summary>
		/// All three fields must match. For example, the same taxonomy with another language code
		/// counts as different and leads to migration. A document holding two taxonomies never
		/// matches, even if one of them is the selected one.
		/// </summary>
		private bool DoesDocumentContainSingleSelectedTaxonomy()
		{
			var taxonomies = _currentDocumentService.CurrentDocument.TaxonomyReferences.GetAllTaxonomies();
			if (taxonomies.Count != 1)
			{
				return false;
			}
			var taxonomy = taxonomies.Single();
			return taxonomy.UniqueId == SelectedTaxonomySelectorItem.UniqueId &&
					taxonomy.LanguageCode == SelectedTaxonomySelectorItem.LanguageCode &&
					taxonomy.SchemaReference == SelectedTaxonomySelectorItem.SchemaReference;
		}

		private bool DoesDocumentContainTags()
		{
			return !_currentDocumentService.CurrentDocument.XbrlTags.IsEmpty;
		}

		private TaxonomyUpdateRequestType GetTaxonomyUpdateRequestTypeBasedOnUserResponse()
		{
			if (!ShouldMigrateToTaxonomy())
				return TaxonomyUpdateRequestType.DoNothing;
			else
				return TaxonomyUpdateRequestType.MigrateWithDisplayingResults;

		}

		private bool ShouldMigrateToTaxonomy()
		{
			// Only OK counts as consent; any other result declines the migration.
			return _messageService.ShowWarningQuestion(Resources.TaxonomySelectorViewModelMigrateToSelectedTaxonomyQuestion, false) == MessageBoxResult.OK;
		}

		private void UpdateDocumentation()
		{
			// The old package stays open until the new Documentation has been assigned and is
			// closed at the end, so the viewer is never left showing pages of a closed package
			// while switching.
			var previousDocumentationPackage = _documentationPackage;
			_documentationPackage = null;
			if (SelectedTaxonomySelectorItem?.IsTaxonomy ?? false)
			{
				// DocumentationPath is taken relative to the taxonomies folder; if it is rooted,
				// Path.Combine returns it unchanged.
				var absoluteDocumentationPath = Path.Combine(_configurationFolderLocator.TaxonomiesFolderPath, SelectedTaxonomySelectorItem.DocumentationPath);
				if (File.Exists(absoluteDocumentationPath))
				{
					Documentation = ReadTaxonomyDocumentation(absoluteDocumentationPath);
					DocumentationSubstitute = null;
				}
				else
				{
					Documentation = null;
					// When the documentation file is missing, the item's display name is shown in
					// place of the pages.
					DocumentationSubstitute = SelectedTaxonomySelectorItem.DisplayName;
				}
			}
			else
			{
				// A null selection or an item that is not a taxonomy clears both the pages and the
				// substitute text.
				Documentation = null;
				DocumentationSubstitute = null;
			}

			previousDocumentationPackage?.Close();
		}

		private FixedDocumentSequence ReadTaxonomyDocumentation(string path)
		{
			// The package stays open while its pages are displayed and is closed when the documentation changes
			// or the dialog ends.
			_documentationPackage = new XpsDocument(path, FileAccess.Read);
			return _documentationPackage.GetFixedDocumentSequence();
		}

		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;
		private readonly IMessageService _messageService;
		private readonly IConfigurationFolderLocator _configurationFolderLocator;

		private TaxonomySelectorItem _selectedTaxonomySelectorItem;

		private FixedDocumentSequence _documentation;
		private string _documentationSubstitute;
		/// <summary>
		/// Package behind Documentation, opened by ReadTaxonomyDocumentation. It is null when no
		/// pages are shown, and is closed on a new selection, confirm or cancel.
		/// </summary>
		private XpsDocument _documentationPackage;
	}
}
