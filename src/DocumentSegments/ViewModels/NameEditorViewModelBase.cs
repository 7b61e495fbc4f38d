/*
 * Base for view models that edit a single name against the current document. Its commit command
 * can execute only while a current document exists and validation reports no errors; subclasses
 * override either the synchronous or the asynchronous commit step.
 */
using System;
using System.Threading.Tasks;
using EnsureThat;
using Common.Commands;
using Common.ViewModelInfrastructure;
using DocumentSegments.Services;

namespace DocumentSegments.ViewModels
{
    internal abstract class NameEditorViewModelBase : ValidatableViewModel
    {
        protected readonly IRaCurrentDocumentService CurrentDocumentService;
        private string _name;

        protected NameEditorViewModelBase(IRaCurrentDocumentService currentDocumentService)
        {
            Ensure.That(currentDocumentService, nameof(currentDocumentService)).IsNotNull();
            
            CurrentDocumentService = currentDocumentService;
            CommitChangesCommand = new AsyncRelayCommand(DoCommitChangesAsync, CanCommitChanges);
        }

        public IAsyncCommand CommitChangesCommand { get; }

        protected virtual Task DoCommitChangesAsync()
        {
            DoCommitChanges();

            // Wraps the synchronous step in an already-completed task.
            return Task.FromResult(0);
        }

        protected virtual void DoCommitChanges() { }

        protected virtual bool CanCommitChanges()
        {
            return CurrentDocumentService.CurrentDocument != null && !HasErrors;
        }

        public string Name
        {
            get => _name;
            set
            {
                SetValue(ref _name, value);

                // Validation runs on every assignment, even when the value is unchanged.
                ValidateAsync(nameof(Name));
            }
        }

        /// <summary>
        /// Null when Name is null; otherwise Name without leading and trailing white space.
        /// </summary>
        protected string TrimmedName => Name?.Trim();
    }
}
