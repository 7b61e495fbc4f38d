/*
 * Backs the insert-hyperlink dialog. At construction it loads the bookmark names stored for the
 * current segment of the current document and validates the empty form. When the dialog is opened
 * with hyperlink parameters, it fills the display text, target frame, address type and address
 * from them. Only DisplayText and Address go through the validator, and confirmation is allowed
 * only while no validation errors remain.
 */
namespace Bookmarks.ViewModels
{
    using System.Collections.Generic;
    using Common.Interaction;
    using Contracts;
    using Contracts.Interaction;
    using Data;
    using global::Services.Contracts.CurrentDocument;
    using FluentValidation;
    using Properties;
    using ViewModels.Validators;

    internal sealed class InsertHyperlinkDialogViewModel : ConfirmationDialogViewModelBase, IInteractionAware
    {
        #region Fields

        private string _displayText;
        private string _displayTargetFrame;
        private HyperlinkAddressType _addressType;
        private string _address;

        #endregion

        #region Constructors and Destructors

        public InsertHyperlinkDialogViewModel(
            ICurrentDocumentService currentDocumentService)
        {
            var currentDocument = currentDocumentService.CurrentDocument;

            // Uses the bookmark set stored under the current segment's id. If that segment has
            // none, an empty set is used instead, so any place-in-document address is cleared when
            // parameters arrive.
            Bookmarks = currentDocument.ContentBookmarks.TryGetValue(
                currentDocument.CurrentSegment.SegmentId,
                out var segmentBookmarks)
                ? segmentBookmarks
                : new HashSet<string>();

            // Validates before any value is set, so HasErrors, and with it CanConfirm, already
            // reflects the initial empty values.
            ValidateAllAsync();
        }

        #endregion

        #region Public Methods and Operators

        public void OnInteractionRequested(IInteractionParams interactionParams)
        {
            // Parameters of any other type, including null, are ignored and leave the current
            // values unchanged.
            if (!(interactionParams is InsertHyperlinkDialogInteractionParams insertHyperlinkDialogInteractionParams))
            {
                return;
            }

            DisplayText = insertHyperlinkDialogInteractionParams.SelectedText;
            DisplayTargetFrame = GetDisplayTargetFrame(insertHyperlinkDialogInteractionParams.TargetFrame);
            // AddressType is set before Address because the choice of address below reads the new
            // AddressType.
            AddressType = insertHyperlinkDialogInteractionParams.AddressType;
            // For a place-in-document address, only a name found in this segment's bookmark set is
            // kept. With Bookmarks {intro}, "intro" stays as it is but "outro" becomes an empty
            // string. Addresses of every other type pass through unchanged.
            Address = (AddressType == HyperlinkAddressType.PlaceInDocument)
                ? Bookmarks.Contains(insertHyperlinkDialogInteractionParams.Address)
                    ? insertHyperlinkDialogInteractionParams.Address
                    : string.Empty
                : insertHyperlinkDialogInteractionParams.Address;
        }

        #endregion

        #region Public Properties

        public string DisplayText
        {
            get => _displayText;

            set => SetAndValidateValue(ref _displayText, value);
        }

        /// <summary>
        /// Builds a new list on each read, holding the two display labels in the order new window,
        /// then same frame.
        /// </summary>
        public IReadOnlyCollection<string> DisplayTargetFrames => new List<string>
        {
            Resources.DisplayTargetFrameNewWindow,
            Resources.DisplayTargetFrameSameFrame
        };

        public string DisplayTargetFrame
        {
            get => _displayTargetFrame;

            set => SetValue(ref _displayTargetFrame, value);
        }

        public HyperlinkAddressType AddressType
        {
            get => _addressType;

            set => SetValue(ref _addressType, value);
        }

        public string Address
        {
            get => _address;

            set => SetAndValidateValue(ref _address, value);
        }

        public ISet<string> Bookmarks { get; }

        #endregion

        #region Methods

        protected override IValidator GetValidator()
        {
            return new InsertHyperlinkDialogViewModelValidator();
        }

        protected override bool CanConfirm()
        {
            return !HasErrors;
        }

        /// <summary>
        /// Only an exact match with the same-frame value gives the same-frame label. Any other
        /// value, including null, shows as new window.
        /// </summary>
        private static string GetDisplayTargetFrame(string hyperlinkTargetFrame)
        {
            return (hyperlinkTargetFrame == Resources.HyperlinkTargetFrameSameFrame)
                ? Resources.DisplayTargetFrameSameFrame
                : Resources.DisplayTargetFrameNewWindow;
        }

        #endregion
    }
}
