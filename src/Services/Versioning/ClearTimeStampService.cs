/*
 * Handles the request to clear all time stamps of one document. It looks up the document by the
 * event's id and sets TimeStamp to null on every item yielded by any of the injected versionable
 * enumerators.
 */
using System.Linq;
using Common.Events;
using Data.Events;
using Data.Interfaces;
using EnsureThat;

namespace Services.Versioning
{
  public class ClearTimeStampService : IHandles<ClearAllTimeStampsRequestedEvent>
  {
    /// <summary>
    /// Each enumerator supplies one kind of versionable item, so a kind is cleared only if its
    /// enumerator is registered.
    /// </summary>
    private readonly IVersionableEnumerator[] _versionableEnumerators;
    private readonly IRatDocumentsRepository _ratDocumentsRepository;

    public ClearTimeStampService(IVersionableEnumerator[] versionableEnumerators,
      IRatDocumentsRepository ratDocumentsRepository)
    {
      Ensure.That(versionableEnumerators, nameof(versionableEnumerators)).IsNotNull();
      Ensure.That(ratDocumentsRepository, nameof(ratDocumentsRepository)).IsNotNull();

      _versionableEnumerators = versionableEnumerators;
      _ratDocumentsRepository = ratDocumentsRepository;
    }

    public void Handle(ClearAllTimeStampsRequestedEvent @event)
    {
      var document = _ratDocumentsRepository.Find(@event.DocumentId);
      // An item yielded by more than one enumerator is just cleared again.
      foreach (var versionable in _versionableEnumerators.SelectMany(versionableEnumerator => versionableEnumerator.Enumerate(document)))
      {
        versionable.TimeStamp = null;
      }
    }
  }
}
