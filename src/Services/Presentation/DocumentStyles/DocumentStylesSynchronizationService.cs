/*
 * Keeps the styles of a document's segments in step, in two separate ways. Rich-edit styles in
 * each segment's NewContent are copied as a StyleSheet when segments are created, copied,
 * replaced, imported or left, and edited directly by the Update and Restore methods, which change
 * every segment except the one that already holds the change. Style definitions in each segment's
 * Content.StyleRepository are mirrored through weak event handlers: added and removed styles, and
 * changed properties, are repeated in every segment but the current one. Most lookups go through
 * the current document of ICurrentDocumentService; the segment events and document closing instead
 * find their document by id in the repository.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.ComponentModel;
using EnsureThat;
using DevExpress.XtraRichEdit.API.Native;
using Data.Events;
using DocumentSegments.Contracts.Events;
using Services.Contracts.CurrentDocument;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using Common;
using Common.Events;
using Common.DevExpressExtensions;
using Prism.Logging;
using Telerik.Windows.Documents.Model.Styles;
using ParagraphProperties = DevExpress.XtraRichEdit.API.Native.ParagraphProperties;

namespace Services.Presentation.DocumentStyles
{
	/// <summary>
	/// Provides services capable of syncing styles between segments of one document.
	/// </summary>
	internal sealed class DocumentStylesSynchronizationService: IDocumentStylesSynchronizationService,
		IHandlesOnUIContext<SegmentCreatedEvent>,
		IHandlesOnUIContext<SegmentCopiedEvent>,
		IHandlesOnUIContext<SegmentReplacedEvent>,
		IHandlesOnUIContext<SegmentImportedEvent>,
		IHandles<DocumentClosingEvent>,
		IHandles<CurrentDocumentSegmentChangingEvent>
	{
		#region Constants

		/// <summary>
		/// OnPropertyChanged returns early for these two property names, so links to other styles
		/// are never copied by reflection; only plain property values are.
		/// </summary>
		private const string LinkedStylePropertyName = "LinkedStyle";
		private const string BasedOnPropertyName = "BasedOn";

		#endregion

		#region Fields

		/// <summary>
		/// Source of the current document and its current segment, read again on every call rather
		/// than cached.
		/// </summary>
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly IRatDocumentsRepository _ratDocumentsRepository;
		private readonly ILoggerFacade _loggerFacade;
		private readonly IStylesheetLoadService _stylesheetLoadService;

		#endregion

		#region Constructors

		public DocumentStylesSynchronizationService(
			ICurrentDocumentService currentDocumentService,
			global::Services.Presentation.DocumentStyles.StyleIndentation.IStyleIndentationUpdateService indentationUpdateService,
			IRatDocumentsRepository ratDocumentsRepository,
			ILoggerFacade loggerFacade,
			IStylesheetLoadService stylesheetLoadService)
		{
			// Each dependency must be non-null; EnsureThat throws otherwise, before any field is
			// set.
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
			Ensure.That(indentationUpdateService, "indentationUpdateService").IsNotNull();
			Ensure.That(ratDocumentsRepository, "ratDocumentsRepository").IsNotNull();
			Ensure.That(loggerFacade, "loggerFacade").IsNotNull();
			Ensure.That(stylesheetLoadService, "stylesheetLoadService").IsNotNull();

			_currentDocumentService = currentDocumentService;
			_ratDocumentsRepository = ratDocumentsRepository;
			_loggerFacade = loggerFacade;
			_stylesheetLoadService = stylesheetLoadService;
		}

		#endregion

		#region Implementation of IHandles<in CurrentDocumentSegmentChangingEvent>

		public void Handle(CurrentDocumentSegmentChangingEvent @event)
		{
			// Nothing to push when there was no previous segment or the selection did not move.
			if (@event.OldSegmentId == null || @event.OldSegmentId == @event.NewSegmentId)
			{
				return;
			}

			IRaSegmentContent oldSegment = GetSegment(@event.OldSegmentId.Value);
		    // The old segment's styles are snapshotted once and then written into every other
		    // segment, with color: false passed to Synchronize.
		    var styleSheet = new StyleSheet(oldSegment.NewContent);

			foreach (IRaSegmentContent segment in GetAllSegments().Except(new[] { oldSegment }))
			{
                styleSheet.Synchronize(segment.NewContent, color: false);
			}
		}

		#endregion

		#region Implementation of IDocumentStylesSynchronizationService

		/// <summary>
		/// Finds the style by the old name in each other segment and skips that segment if it is
		/// absent. Properties are copied first; then the linked and base styles are looked up by
		/// name in the target document, because newStyle's links point at styles of the source
		/// segment.
		/// </summary>
		public void UpdateCharacterStyle(Guid segmentId, CharacterStyle oldStyle, CharacterStyle newStyle)
		{
			UpdateStyles(segmentId,
				document =>
					{
						CharacterStyle styleByName = document.CharacterStyles[oldStyle.Name];
						if (styleByName == null)
						{
							return;
						}

						// character style properties
						styleByName.CopyProperties(newStyle);

						// linked paragraph style
						styleByName.LinkedStyle = newStyle.LinkedStyle != null
							? document.ParagraphStyles[newStyle.LinkedStyle.Name]
							: null;

						// base style
						styleByName.Parent = newStyle.Parent != null
							? document.CharacterStyles[newStyle.Parent.Name]
							: null;
					}
				);
		}

		/// <summary>
		/// Same as UpdateCharacterStyle, with the next style also looked up by name in the target
		/// document. A null link in newStyle clears that link in the target.
		/// </summary>
		public void UpdateParagraphStyle(Guid segmentId, ParagraphStyle oldStyle, ParagraphStyle newStyle)
		{
			UpdateStyles(segmentId,
				document =>
					{
						ParagraphStyle styleByName = document.ParagraphStyles[oldStyle.Name];
						if (styleByName == null)
						{
							return;
						}

						// paragraph style properties
						styleByName.CopyProperties(newStyle);

						// linked character style
						styleByName.LinkedStyle = newStyle.LinkedStyle != null
							? document.CharacterStyles[newStyle.LinkedStyle.Name]
							: null;

						// base style
						styleByName.Parent = newStyle.Parent != null
							? document.ParagraphStyles[newStyle.Parent.Name]
							: null;

						// next style
						styleByName.NextStyle = newStyle.NextStyle != null
							? document.ParagraphStyles[newStyle.NextStyle.Name]
							: null;
					}
				);
		}

		/// <summary>
		/// Table styles have only a base style to re-point, looked up by name in the target
		/// document.
		/// </summary>
		public void UpdateTableStyle(Guid segmentId, TableStyle oldStyle, TableStyle newStyle)
		{
			UpdateStyles(segmentId,
				document =>
					{
						TableStyle styleByName = document.TableStyles[oldStyle.Name];
						if (styleByName == null)
						{
							return;
						}

						// table style properties
						styleByName.CopyProperties(newStyle);

						// base style
						styleByName.Parent = newStyle.Parent != null
							? document.TableStyles[newStyle.Parent.Name]
							: null;
					}
				);
		}

		/// <summary>
		/// Deletes run before adds, so a name found in both lists ends up as a fresh clone. Each
		/// added style is cloned into the target document rather than shared between documents.
		/// </summary>
		public void UpdateCharacterStyles(
			Guid segmentId, IReadOnlyCollection<CharacterStyle> stylesToAdd, IReadOnlyCollection<CharacterStyle> stylesToDelete)
		{
			UpdateStyles(segmentId,
				document =>
					{
						foreach (CharacterStyle style in stylesToDelete)
						{
							document.CharacterStyles.Delete(document.CharacterStyles[style.Name]);
						}

						foreach (CharacterStyle style in stylesToAdd)
						{
							document.CharacterStyles.Add(style.Clone(document));
						}
					}
				);
		}

		/// <summary>
		/// Same delete-then-add order as UpdateCharacterStyles, applied to paragraph styles.
		/// </summary>
		public void UpdateParagraphStyles(
			Guid segmentId, IReadOnlyCollection<ParagraphStyle> stylesToAdd, IReadOnlyCollection<ParagraphStyle> stylesToDelete)
		{
			UpdateStyles(segmentId,
				document =>
					{
						foreach (ParagraphStyle style in stylesToDelete)
						{
							document.ParagraphStyles.Delete(document.ParagraphStyles[style.Name]);
						}

						foreach (ParagraphStyle style in stylesToAdd)
						{
							document.ParagraphStyles.Add(style.Clone(document));
						}
					}
				);
		}

		/// <summary>
		/// Same delete-then-add order as UpdateCharacterStyles, applied to table styles.
		/// </summary>
		public void UpdateTableStyles(
			Guid segmentId, IReadOnlyCollection<TableStyle> stylesToAdd, IReadOnlyCollection<TableStyle> stylesToDelete)
		{
			UpdateStyles(segmentId,
				document =>
					{
						foreach (TableStyle style in stylesToDelete)
						{
							document.TableStyles.Delete(document.TableStyles[style.Name]);
						}

						foreach (TableStyle style in stylesToAdd)
						{
							document.TableStyles.Add(style.Clone(document));
						}
					}
				);
		}

		/// <summary>
		/// Each listed style must already exist by name in every other segment: a missing one
		/// yields a null destination whose link assignment fails. All three kinds are linked in one
		/// update pass per segment, so a character style's link can find its paragraph style.
		/// </summary>
		public void RestoreStyleLinks(Guid segmentId, IReadOnlyCollection<CharacterStyle> characterStylesToAdd,
			IReadOnlyCollection<ParagraphStyle> paragraphStylesToAdd,
			IReadOnlyCollection<TableStyle> tableStylesToAdd)
		{
			UpdateStyles(segmentId, document =>
				{
					RestoreCharacterStyleLinks(document, characterStylesToAdd);
					RestoreParagraphStyleLinks(document, paragraphStylesToAdd);
					RestoreTableStyleLinks(document, tableStylesToAdd);
				});
		}

		#endregion

		#region Implementation of IHandlesOnUIContext<in SegmentCreatedEvent>

		public void Handle(SegmentCreatedEvent @event)
		{
			// A new segment takes the styles of the first other segment of its document.
			CopyStyles(@event.DocumentId, @event.SegmentId);
		}

		#endregion

		#region Implementation of IHandlesOnUIContext<in SegmentCopiedEvent>

		public void Handle(SegmentCopiedEvent @event)
		{
			// The segment looked up in the target document is the one with the source segment's
			// id.
			CopyStyles(@event.TargetDocumentId, @event.SourceSegmentId);
		}

		#endregion

		#region Implementation of IHandlesOnUIContext<in SegmentReplacedEvent>

		public void Handle(SegmentReplacedEvent @event)
		{
			CopyStyles(@event.TargetDocumentId, @event.TargetSegmentId);
		}

		#endregion

		#region Implementation of IHandlesOnUIContext<in SegmentImportedEvent>

		public void Handle(SegmentImportedEvent @event)
		{
			// The imported segment's styles are pushed to every other segment of the current
			// document.
			IRaSegmentContent importedSegment = GetSegment(@event.SegmentId);
			foreach (IRaSegmentContent segment in GetAllSegments().Except(new[] {importedSegment}))
			{
				CopyStyles(importedSegment.NewContent, segment.NewContent);
			}
		}

		#endregion

		#region Implementation of IHandles<in DocumentClosingEvent>

		public void Handle(DocumentClosingEvent @event)
		{
			// The document is found by id, so this works even when it is not the current document.
			IRatDocument document = FindDocument(@event.DocumentId);
			IRaSegmentContent activeSegment = FindSegment(document, @event.ActiveSegmentId);

			// The active segment's collection and style handlers are detached before its
			// repository is cleared.
			RemoveStyleChangedHandlers(activeSegment);
			ClearStyleRepositories(document);
		}

		#endregion

		#region Implementation of IDocumentStylesSynchronizationService

		/// <summary>
		/// A freshly loaded default stylesheet is applied to each segment of the given document,
		/// not of the current one.
		/// </summary>
		public void AddDefaultStyles(IRatDocument document)
		{
			StyleSheet stylesheet = _stylesheetLoadService.GetNewDefaultStylesheet();
			foreach (IRaSegmentContent segment in document.DocumentSegments.GetAllSegments())
			{
				stylesheet.Apply(segment.NewContent);
			}
		}

		#endregion

		/// <summary>
		/// Runs the update on every segment except segmentId's, which already holds the change.
		/// Each update is bracketed by paragraph and character updates over the whole range, and
		/// these are ended in reverse order: characters, then paragraphs.
		/// </summary>
		private void UpdateStyles(Guid segmentId, Action<Document> update)
		{
			// ToArray evaluates the segment list once, before any segment is changed.
			IRaSegmentContent[] allToUpdate = GetAllSegments().Except(new[] {GetSegment(segmentId)}).ToArray();
			foreach (IRaSegmentContent segment in allToUpdate)
			{
				ParagraphProperties paragraphProperties = segment.NewContent.BeginUpdateParagraphs(segment.NewContent.Range);
				CharacterProperties characterProperties = segment.NewContent.BeginUpdateCharacters(segment.NewContent.Range);
				update(segment.NewContent);
				segment.NewContent.EndUpdateCharacters(characterProperties);
				segment.NewContent.EndUpdateParagraphs(paragraphProperties);
			}
		}

		private IRaSegmentContent GetSegment(Guid id)
		{
			return _currentDocumentService.CurrentDocument.DocumentSegments.Find(id);
		}

		/// <summary>
		/// Only links that the source style has are set. Unlike UpdateCharacterStyle, a null link
		/// leaves the target's existing link as it is.
		/// </summary>
		private static void RestoreCharacterStyleLinks(Document document, IEnumerable<CharacterStyle> characterStylesToAdd)
		{
			foreach (CharacterStyle style in characterStylesToAdd)
			{
				CharacterStyle destStyle = document.CharacterStyles[style.Name];
				if (style.Parent != null)
				{
					destStyle.Parent = document.CharacterStyles[style.Parent.Name];
				}
				if (style.LinkedStyle != null)
				{
					destStyle.LinkedStyle = document.ParagraphStyles[style.LinkedStyle.Name];
				}
			}
		}

		/// <summary>
		/// Sets base, linked character and next style by name, each only when the source style has
		/// it.
		/// </summary>
		private static void RestoreParagraphStyleLinks(Document document, IEnumerable<ParagraphStyle> paragraphStylesToAdd)
		{
			foreach (ParagraphStyle style in paragraphStylesToAdd)
			{
				ParagraphStyle destStyle = document.ParagraphStyles[style.Name];
				if (style.Parent != null)
				{
					destStyle.Parent = document.ParagraphStyles[style.Parent.Name];
				}
				if (style.LinkedStyle != null)
				{
					destStyle.LinkedStyle = document.CharacterStyles[style.LinkedStyle.Name];
				}
				if (style.NextStyle != null)
				{
					destStyle.NextStyle = document.ParagraphStyles[style.NextStyle.Name];
				}
			}
		}

		/// <summary>
		/// Table styles carry only a base-style link.
		/// </summary>
		private static void RestoreTableStyleLinks(Document document, IEnumerable<TableStyle> tableStylesToAdd)
		{
			foreach (TableStyle style in tableStylesToAdd)
			{
				TableStyle destStyle = document.TableStyles[style.Name];
				if (style.Parent != null)
				{
					destStyle.Parent = document.TableStyles[style.Parent.Name];
				}
			}
		}

		/// <summary>
		/// The source is the first segment whose id differs from segmentId. A document with no
		/// other segment has no source and is left unchanged.
		/// </summary>
		private void CopyStyles(Guid documentId, Guid segmentId)
		{
			IRatDocument document = FindDocument(documentId);
			IRaSegmentContent destSegment = FindSegment(document, segmentId);
			IRaSegmentContent sourceSegment = FindFirstOldSegment(document, segmentId);

			if (sourceSegment == null)
			{
				return;
			}

			CopyStyles(sourceSegment.NewContent, destSegment.NewContent);
		}

		/// <summary>
		/// Subscribes to the repository's collection changes and to each style already in it. The
		/// weak event managers keep these subscriptions from holding this service alive.
		/// </summary>
		private void AddStyleChangedHandlers(Guid segmentId)
		{
			IRaSegmentContent segment = GetSegment(segmentId);

			CollectionChangedEventManager.AddHandler(segment.Content.StyleRepository, OnStylesCollectionChanged);
			foreach (StyleDefinition style in segment.Content.StyleRepository)
			{
				AddStyleChangedHandlers(style);
			}
		}

		private void AddStyleChangedHandlers(StyleDefinition style)
		{
			WeakEventManager<StyleDefinition, StylePropertyChangeEventArgs>.AddHandler(style, "StylePropertyChanged", OnStylePropertyChanged);
			// An empty property name subscribes to changes of every property.
			PropertyChangedEventManager.AddHandler(style, OnPropertyChanged, string.Empty);
		}

		/// <summary>
		/// A null id means there is no segment to detach from.
		/// </summary>
		private void RemoveStyleChangedHandlers(Guid? segmentId)
		{
			if (segmentId == null)
			{
				return;
			}

			IRaSegmentContent segment = GetSegment(segmentId.Value);
			RemoveStyleChangedHandlers(segment);
		}

		private void RemoveStyleChangedHandlers(IRaSegmentContent segment)
		{
			CollectionChangedEventManager.RemoveHandler(segment.Content.StyleRepository, OnStylesCollectionChanged);
			foreach (StyleDefinition style in segment.Content.StyleRepository)
			{
				RemoveStyleChangedHandlers(style);
			}
		}

		private void RemoveStyleChangedHandlers(StyleDefinition style)
		{
			WeakEventManager<StyleDefinition, StylePropertyChangeEventArgs>.RemoveHandler(style, "StylePropertyChanged", OnStylePropertyChanged);
			PropertyChangedEventManager.RemoveHandler(style, OnPropertyChanged, string.Empty);
		}

		/// <summary>
		/// An added style gets its own handlers, and a new StyleDefinition built from it goes into
		/// each non-current segment. A removed style loses its handlers and is removed by name
		/// elsewhere. Actions other than Add and Remove are ignored.
		/// </summary>
		private void OnStylesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (StyleDefinition style in e.NewItems.Cast<StyleDefinition>())
					{
						AddStyleChangedHandlers(style);
						foreach (IRaSegmentContent segment in GetAllSegmentsExceptOfCurrent())
						{
							segment.Content.StyleRepository.Add(new StyleDefinition(style));
						}
					}
					break;

				case NotifyCollectionChangedAction.Remove:
					foreach (StyleDefinition style in e.OldItems.Cast<StyleDefinition>())
					{
						RemoveStyleChangedHandlers(style);
						foreach (IRaSegmentContent segment in GetAllSegmentsExceptOfCurrent())
						{
							segment.Content.StyleRepository.Remove(style.Name);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Only values set locally on the style are repeated in the other segments. Inherited
		/// values are skipped, because each segment resolves them from its own base style.
		/// </summary>
		private void OnStylePropertyChanged(object sender, StylePropertyChangeEventArgs args)
		{
			var modifiedStyle = (StyleDefinition) sender;

			if (!IsChangeInStyleItSelf(modifiedStyle, args.PropertyDefinition))
			{
				return;
			}

			foreach (IRaSegmentContent segment in GetAllSegmentsExceptOfCurrent())
			{
				// A segment without a style of that name is skipped silently here, whereas
				// OnPropertyChanged logs a warning.
				segment.Content.StyleRepository.GetValueOrNull(modifiedStyle.Name, true)
					?.SetPropertyValue(args.PropertyDefinition, args.NewValue);
			}
		}

		private static bool IsChangeInStyleItSelf(StyleDefinition style, IStylePropertyDefinition propertyDefinition)
		{
			// Local as the value source marks a value set on the style itself, not one inherited
			// from a base style.
			return style.GetProperty(propertyDefinition).ValueSource == RadValueSource.Local;
		}

		private IEnumerable<IRaSegmentContent> GetAllSegmentsExceptOfCurrent()
		{
			// The current segment id is read for each segment as the sequence is enumerated, so
			// the segment excluded is whichever is current at that moment.
			return GetAllSegments().Where(s => s.SegmentId != GetCurrentSegmentId());
		}

		private IEnumerable<IRaSegmentContent> GetAllSegments()
		{
			return _currentDocumentService.CurrentDocument.DocumentSegments.GetAllSegments();
		}

		private Guid GetCurrentSegmentId()
		{
			return _currentDocumentService.CurrentDocument.CurrentSegment.SegmentId;
		}

		private IRatDocument FindDocument(Guid documentId)
		{
			return _ratDocumentsRepository.Find(documentId);
		}

		private static IRaSegmentContent FindSegment(IDocumentSegmentsContainer segmentsContainer, Guid segmentId)
		{
			return segmentsContainer.DocumentSegments.Find(segmentId);
		}

		private static IRaSegmentContent FindFirstOldSegment(IRatDocument document, Guid newSegmentId)
		{
			// Returns null when the document holds no segment other than newSegmentId.
			return document.DocumentSegments.GetAllSegments().FirstOrDefault(s => s.SegmentId != newSegmentId);
		}

		private static void ClearStyleRepositories(IRatDocument document)
		{
			foreach (IRaSegmentContent segment in document.DocumentSegments.GetAllSegments())
			{
				// Clears every segment's repository. Only the active segment had its handlers
				// removed beforehand.
				segment.Content.StyleRepository.Clear();
			}
		}

		private static void CopyStyles(Document sourceDocument, Document destDocument)
		{
            // One-way copy from source to destination, with color: false passed to Synchronize.
            new StyleSheet(sourceDocument).Synchronize(destDocument, color: false);
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Base and linked styles are skipped: their values are style objects of the current
			// segment.
			if (e.PropertyName == LinkedStylePropertyName || e.PropertyName == BasedOnPropertyName)
			{
				return;
			}

			StyleDefinition modifiedStyle = (StyleDefinition) sender;
			foreach (IRaSegmentContent segment in GetAllSegmentsExceptOfCurrent())
			{
				// The counterpart is matched by name. When it is missing, the miss is logged as a
				// warning and the next segment is tried.
				StyleDefinition modifyingStyle = segment.Content.StyleRepository.GetValueOrNull(modifiedStyle.Name, true);
				if (modifyingStyle == null)
				{
					this._loggerFacade.Log(
						string.Format("Can not find {0} in {1} segment during {2} property changed.", modifiedStyle.Name,
							segment.SegmentId, e.PropertyName), Category.Warn, Priority.Medium);
					continue;
				}
				PropertyInfo property = GetWritableProperty(modifiedStyle, e.PropertyName);
			    // Copies the current value read from the changed style, not a value carried in the
			    // event arguments.
			    property.SetValue(modifyingStyle, property.GetValue(modifiedStyle));
			}
		}

		private static PropertyInfo GetWritableProperty(object source, string propertyName)
		{
			// Looks the property up on the runtime type, so properties of subclasses of
			// StyleDefinition are found as well.
			PropertyInfo property = source.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
			if (property == null || !property.CanWrite)
			{
				// A property that is absent or read-only throws here, which stops the loop in
				// OnPropertyChanged for the segments that remain.
				throw new InvalidOperationException("There is no " + propertyName + " property in " + source.GetType().FullName + " type");
			}
			return property;
		}
	}
}
