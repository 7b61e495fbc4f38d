using DocumentManagement.Contracts;
using Prism.Interactivity.InteractionRequest;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Unity;
using Xunit;
using CurrentDocument = GalveRia.Tests.GalveRia.CurrentDocument;

namespace GalveRia.Tests.DocumentManagement
{
    /// <summary>
    /// Closing the current document through the close service as the modules join it. It can't be
    /// built under Mono (the save service it takes reaches the message service), so it runs on
    /// Windows only. Closing a document goes on the application's dispatcher, which a test has
    /// none of; the prompt's Cancel keeps the document open and needs none.
    /// </summary>
    public class CloseFileTests
    {
        [WindowsFact]
        public void A_document_never_saved_is_not_closed_without_asking_and_cancelling_the_prompt_keeps_it_open()
        {
            var container = SaveFileTests.StartModules();
            var document = CurrentDocument.Document();
            container.RegisterInstance<ICurrentDocumentService>(CurrentDocument.Service(document));
            var prompts = 0;
            // The prompt closed with no button pressed, as the dialog's trigger ends it.
            container.Resolve<IInteractionDialogService>()
                .GetInteractionRequest<InteractionRequest<Confirmation>>("CloseFilePrompt")
                .Raised += (sender, e) => { prompts++; e.Callback(); };

            var result = container.Resolve<ICloseFileService>().CloseFileAsync().Result;

            Assert.Equal(CloseFileResult.Cancelled, result);
            Assert.Equal(1, prompts);
            Assert.Same(document, container.Resolve<ICurrentDocumentService>().CurrentDocument);
            Assert.False(container.Resolve<IBusyService>().GetBusyState("MainBusyState").IsBusy);
        }
    }
}
