using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Data;
using Data.Interfaces;
using EnsureThat;
using MoreLinq;
using Services.Contracts;
using Services.Contracts.Taxonomy;
using SuccincT.Options;

namespace Services
{
	/// <summary>
	/// Resolves taxonomies referenced by a document through the taxonomy service.
	/// </summary>
	internal sealed class DocumentTaxonomyFinder : IDocumentTaxonomyFinder
	{
		private readonly ITaxonomyService _taxonomyService;

		/// <summary>
		/// Tworzy nową instancję <see cref="DocumentTaxonomyFinder"/>.
		/// </summary>
		/// <param name="taxonomyService">
		/// Usługa obsługująca taksonomie.
		/// </param>
		/// <exception cref="EnsuranceException">
		/// <paramref name="taxonomyService"/> był <see langword="null"/>.
		/// </exception>
		public DocumentTaxonomyFinder(ITaxonomyService taxonomyService)
		{
			Ensure.That(taxonomyService, nameof(taxonomyService)).IsNotNull();

			_taxonomyService = taxonomyService;
		}

		/// <summary>
		/// Zwraca taksonomię dla danego dokumentu.
		/// </summary>
		/// <param name="document">
		/// Dokument, którego taksonomia ma być pobrana.
		/// </param>
		/// <returns>
		/// Jeżeli taksonomia istnieje <see cref="Option{T}.Some"/>,
		/// w przeciwnym wypadku <see cref="Option{T}.None"/>.
		/// </returns>
		public Option<ApplicationTaxonomy> TryGetTaxonomy(IRatDocument document)
		{
			// Only the first referenced taxonomy is used; a document with several references gets
			// the first one returned by GetAllTaxonomies.
			return document.TaxonomyReferences.GetAllTaxonomies()
				.TryFirst()
				.FastMap(ti => _taxonomyService.GetTaxonomy(ti.UniqueId));
		}

		/// <summary>
		/// Zwraca taksonomię dla danego dokumentu.
		/// </summary>
		/// <param name="document">
		/// Dokument, którego taksonomia ma być pobrana.
		/// </param>
		/// <returns>
		/// Taksonomia dokumentu.
		/// </returns>
		/// <exception cref="System.InvalidOperationException">
		/// W <paramref name="document"/> nie było taksonomii.
		/// </exception>
		public ApplicationTaxonomy GetTaxonomy(IRatDocument document)
		{
			ApplicationTaxonomy taxonomy;

			// Callers that cannot proceed without a taxonomy use this; those that can should call
			// TryGetTaxonomy instead.
			if (!TryGetTaxonomy(document).Match(out taxonomy))
			{
				throw new System.InvalidOperationException("Can't find any taxonomy in the document.");
			}

			return taxonomy;
		}

		/// <summary>
		/// Zwraca czy taksonomia dla danego dokumentu zawiera automatyczne dołączenia.
		/// </summary>
		/// <param name="document">
		/// Dokument.
		/// </param>
		/// <returns>
		/// Informacja o tym czy taksonomia dla danego dokumentu zawiera automatyczne dołączenia.
		/// Jeżeli taksonomia nie istnieje zwracany jest <see langword="false"/>.
		/// </returns>
		public bool DoesTaxonomyContainAutomaticIncludes(IRatDocument document)
		{
			return TryGetTaxonomy(document).MatchResult(t => t.AutomaticIncludes.Any(), false);
		}

		/// <summary>
		/// Sprawdza czy taksonomia przypisana do dokumentu jest taksonomią rozszerzającą
		/// lub bazującą na taksonomii rozszerzającej.
		/// </summary>
		/// <remarks>
		/// Zwraca <see langword="false"/>, gdy brak taksonomii w dokumencie.
		/// </remarks>
		/// <param name="document">
		/// Dokument.
		/// </param>
		/// <returns>
		/// Informację o tym czy taksonomia dla danego dokumentu jest taksonomią rozszerzającą
		/// lub bazującą na taksonomii rozszerzającej.
		/// </returns>
		public bool DoesTaxonomySupportExtension(IRatDocument document)
		{
			return TryGetTaxonomy(document).MatchResult(t => t.IsTaxonomyExtensionSupported, false);
		}

		/// <summary>
		/// Zwraca wszystkie taksonomie, które zostały użyte w <see cref="IRatDocument"/>,
		/// z pominięciem duplikatów.
		/// </summary>
		/// <param name="document">
		/// Dokument <see cref="IRatDocument"/>.
		/// </param>
		/// <returns>
		/// Taksonomie użyte w <see cref="IRatDocument"/>.
		/// </returns>
		public IReadOnlyCollection<ITaxonomyIdentifier> GetAllReferencedTaxonomyIdentifiers(IRatDocument document)
		{
			// Taxonomies of typed domain members are added to the referenced ones, and duplicates
			// across both sources are removed by UniqueId.
			var allTaxonomies = GetReferencedTaxonomies(document)
				.Concat(GetTypedDomainMembersTaxonomies(document))
				.DistinctBy(ti => ti.UniqueId);

			return allTaxonomies.ToReadOnly();
		}

		private static IEnumerable<ITaxonomyIdentifier> GetReferencedTaxonomies(IRatDocument document)
		{
			return document.TaxonomyReferences.GetAllTaxonomies();
		}

		private static IEnumerable<TaxonomyIdentifier> GetTypedDomainMembersTaxonomies(IRatDocument document)
		{
			// Typed domain members carry only a taxonomy id, so an identifier is built from it
			// alone, one per distinct id.
			return document.TypedDomainMembers
				.DistinctBy(tdm => tdm.TaxonomyId, System.StringComparer.Ordinal)
				.Select(tdm => new TaxonomyIdentifier {UniqueId = tdm.TaxonomyId});
		}
	}
}
