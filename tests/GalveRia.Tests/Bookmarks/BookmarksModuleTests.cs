using System.Reflection;
using System.Runtime.Serialization;
using Bookmarks;
using Data;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native.Implementation;
using FluentValidation;
using Services.Contracts.CurrentDocument;
using Unity;
using Xunit;

namespace GalveRia.Tests.Bookmarks
{
    /// <summary>
    /// Bookmarks as BookmarksModule registers them. The module takes the interaction dialog
    /// service, which Mono can't build (its triggers are WPF types), and its views are WPF
    /// controls: Initialize runs here up to the first view, after the services, handlers and
    /// commands are registered. The handlers that work on a RatDocument or a Telerik document
    /// can't run under Mono (both hold WPF fonts).
    /// </summary>
    public class BookmarksModuleTests
    {
        private static IUnityContainer StartModule()
        {
            var container = new UnityContainer();
            var module = (BookmarksModule)FormatterServices.GetUninitializedObject(typeof(BookmarksModule));
            typeof(BookmarksModule).GetField("_container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(module, container);
            var exception = Record.Exception(module.Initialize);
            Assert.True(exception is null || exception.ToString().Contains("Presentation"), exception?.ToString());
            return container;
        }

        private static string SuggestNoteName(IUnityContainer container, string paragraphText)
        {
            const string service = "Bookmarks.Services.InsertNoteNumber.ISuggestedNoteNameService";
            var document = new RichEditDocumentServer().Document;
            document.InsertText(document.CreatePosition(0), paragraphText);
            // The stand-in's document keeps one paragraph and no paragraph ranges: it spans the text.
            ((NativeParagraph)document.Paragraphs[0]).Range = document.CreateRange(0, paragraphText.Length);
            document.CaretPosition = document.CreatePosition(0);
            return (string)JoinedModules.Call(JoinedModules.ResolveInternal(container, service), service, "GetSuggestedNoteNameFromDocumentSelection", document);
        }

        [Fact]
        public void TheNoteDialogSuggestsTheCaretParagraphsTextWithoutSpecialCharactersCutTo80()
        {
            var container = StartModule();

            Assert.Equal("Note 3 Revenue  costs 2024", SuggestNoteName(container, "  Note 3: Revenue & costs (2024)  "));
            Assert.Equal(new string('a', 80), SuggestNoteName(container, new string('a', 85)));
        }

        /// <summary>
        /// The note dialog's validator as the module's container builds it, over the dialog before
        /// a note name is set (its view model's base loads WPF, so it is the program's class left
        /// unconstructed, as the dialog's fields start).
        /// </summary>
        [Fact]
        public void TheNoteDialogReportsAnUnsetNoteNameAsAnError()
        {
            var container = StartModule();
            var bookmarks = JoinedModules.CreateWithServices().Resolve<IContentBookmarkRepository>();
            container.RegisterInstance<ICurrentDocumentService>(global::GalveRia.Tests.GalveRia.CurrentDocument.Service(
                global::GalveRia.Tests.GalveRia.CurrentDocument.Document((nameof(RatDocument.ContentBookmarks), bookmarks))));
            var dialog = FormatterServices.GetUninitializedObject(typeof(BookmarksModule).Assembly.GetType("Bookmarks.ViewModels.InsertNoteNumberDialogViewModel", true));
            var validator = (IValidator)container.Resolve(typeof(BookmarksModule).Assembly.GetType("Bookmarks.ViewModels.Validators.InsertNoteNumberDialogViewModelValidator", true));

            var result = validator.Validate(new ValidationContext<object>(dialog));

            Assert.Equal("NoteName", Assert.Single(result.Errors).PropertyName);
        }
    }
}
