/*
 * Dialog view model for configuring one anchor's data object within a document. It offers save and
 * cancel commands, a close request event and an event to open the connections dialog, plus a check
 * and a message for when the dialog cannot be shown.
 */
namespace Data
{
    using Data.Enums;
    using System;
    using System.Windows.Input;

    public interface ISingleDataAdaptorConfigurationViewModel
    {
        DataType DataType { get; set; }

        string AnchorId { get; set; }

        string TaxonomyId { get; set; }

        string ElementName { get; set; }

        string AnchorName { get; set; }

        IGenericDataObject DataObject { get; set; }

        IRatDocument Document { get; set; }

        ICommand SaveCommand { get; }

        ICommand CancelCommand { get; }

        bool IsCheckedAutoApplyParameter { get; set; }

        bool CanAutoApplyParameter { get; }

        event EventHandler<RequestCloseEventArgs> RequestClose;

        event EventHandler<EventArgs> OpenConnectionsDialog;

        string Title { get; }

        bool CanShowDialog();

        string GetNoSingleEditAvailableMessage();

        bool IsNew { get; set; }
    }
}
