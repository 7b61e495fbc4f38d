/*
 * Wraps another save service and turns its result into application events. Each save first
 * requests that the backstage be disabled, then awaits the inner save. It then raises
 * SaveCompletedEvent for Success or SaveCancelledEvent for Cancelled and returns the same result.
 */
using System;
using System.Threading.Tasks;
using Common.Events;
using Data;
using DocumentManagement.Contracts;
using DocumentManagement.Contracts.Events;
using EnsureThat;
using Services.Application.Events;

namespace DocumentManagement.SaveFile.Services
{
    public class ResultBroadcastSaveFileService : ISaveFileService
    {
        private readonly ISaveFileService _saveFileService;

        public ResultBroadcastSaveFileService(ISaveFileService saveFileService)
        {
            Ensure.That(saveFileService, nameof(saveFileService)).IsNotNull();

            _saveFileService = saveFileService;
        }

        public async Task<SaveFileResult> SaveAsync(IRatDocument document)
        {
            DisableBackstage();

            var result = await _saveFileService.SaveAsync(document);
            Broadcast(result, document);

            return result;
        }

        public async Task<SaveFileResult> SaveAsAsync(IRatDocument document, DocumentType documentType)
        {
            DisableBackstage();

            var result = await _saveFileService.SaveAsAsync(document, documentType);
            Broadcast(result, document);

            return result;
        }

        private static void DisableBackstage()
        {
            var @event = new BackstageStatusChangeRequestedEvent(false);
            DomainEvents.Raise(@event);
        }

        /// <summary>
        /// Any other result throws ArgumentOutOfRangeException after the inner save has already
        /// run. If the inner save throws, no event is raised here, and this class sends no request
        /// to re-enable the backstage on any path.
        /// </summary>
        private static void Broadcast(SaveFileResult result, IRatDocument document)
        {
            switch (result)
            {
                case SaveFileResult.Success:
                    var completedEvent = new SaveCompletedEvent(document);
                    DomainEvents.Raise(completedEvent);
                    break;
                case SaveFileResult.Cancelled:
                    var cancelledEvent = new SaveCancelledEvent();
                    DomainEvents.Raise(cancelledEvent);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }
    }
}
