/*
 * Holds the message list shown in the messages panel, plus the commands that clear or export it.
 * Messages arrive through AddMessage, through AddMessages, or through a
 * SendUserNotificationMessagesEvent, which Handle forwards to AddMessages. Each addition runs on
 * the view model's Dispatcher at Background priority, clears any grouping on the grid, and scrolls
 * toward the new rows. The view passes its grid in through MessageGridView. Selecting a message
 * that has an anchor id publishes an AnchorSelectionRequestedEvent carrying that id, unless
 * SelectInDocument is off.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

using EnsureThat;

using Prism.Events;

using GalveRia.Commands;
using Common;
using Common.Events;
using Common.Extensions;
using Common.ViewModelInfrastructure;
using Data;
using Data.Events;
using GalveRia.Properties;
using Services.Contracts.CurrentDocument;
using Services.Contracts.MessagePanel;
using Services.Presentation.Contracts.Events;

using Telerik.Windows.Controls;
using DelegateCommand = Common.ViewModelInfrastructure.DelegateCommand;

namespace GalveRia.MessagesPanel
{
    public sealed class MessagePanelViewModel : ViewModel, IMessagePanel, IHandles<SendUserNotificationMessagesEvent>
    {
        #region Fields

        private readonly ICurrentDocumentService _currentDocumentService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ShowExportGridDialogCommand _showExportGridDialogCommand;
        private RadGridView _messageGridView;
        private MessageItem _selectedItem;
        private ObservableCollection<MessageItem> _rows = new ObservableCollection<MessageItem>();
        /// <summary>
        /// On by default, so selecting a message requests selection of its anchor until this is
        /// turned off.
        /// </summary>
        private bool _selectInDocument = true;

        #endregion

        #region Constructors and Destructors

        public MessagePanelViewModel(ICurrentDocumentService currentDocumentService, IEventAggregator eventAggregator,
            ShowExportGridDialogCommand showExportGridDialogCommand)
        {
            Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
            Ensure.That(eventAggregator, "eventAggregator").IsNotNull();
            Ensure.That(showExportGridDialogCommand, "showExportGridDialogCommand").IsNotNull();

            _currentDocumentService = currentDocumentService;
            _eventAggregator = eventAggregator;
            _showExportGridDialogCommand = showExportGridDialogCommand;

            ClearListCommand = new DelegateCommand(ExecuteClearListCommand, CanExecuteClearListCommand);
            ExportCommand = new DelegateCommand(ExecuteExportCommand, CanExecuteExportCommand);
        }

        #endregion

        #region Public Properties

        public RadGridView MessageGridView
        {
            get => _messageGridView;
            set
            {
                _messageGridView = value;
                OnPropertyChanged("MessageGridView");
            }
        }

        public ObservableCollection<MessageItem> Rows
        {
            get => _rows;
            set
            {
                _rows = value;
                OnPropertyChanged("Rows");
            }
        }

        public bool SelectInDocument
        {
            get => _selectInDocument;
            set
            {
                _selectInDocument = value;
                OnPropertyChanged("SelectInDocument");
            }
        }

        public MessageItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// False when no document is open. Clear raises a change for this property so bindings
        /// re-read it.
        /// </summary>
        public bool IsDpm => _currentDocumentService.CurrentDocument != null &&
                             _currentDocumentService.CurrentDocument.IsDPMDocument;

        public ICommand ClearListCommand { get; }

        public ICommand ExportCommand { get; }

        #endregion

        #region Public Methods

        public void AddMessage(MessageItem message)
        {
            // Dispatcher.Invoke waits for the UI thread to run the action, so the caller returns
            // only after the row is added and scrolled to.
            Dispatcher.Invoke(new Action(() =>
            {
                if (MessageGridView != null && MessageGridView.GroupDescriptors.Count > 0)
                {
                    MessageGridView.GroupDescriptors.Clear();
                }

                Rows.Add(message);
                MessageGridView?.ScrollIndexIntoView(Rows.Count - 1, MessageGridView.Columns[0]);
            }), DispatcherPriority.Background);
        }

        public void AddMessages(IEnumerable<MessageItem> messages)
        {
            if (messages == null)
            {
                return;
            }

            // Materializes the sequence once, so the Any, Count, Take and First calls below do not
            // enumerate it again.
            var messageItems = messages as IList<MessageItem> ?? messages.ToList();

            if (messageItems.Any())
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (MessageGridView != null && MessageGridView.GroupDescriptors.Count > 0)
                    {
                        MessageGridView.GroupDescriptors.Clear();
                    }

                    // Read before adding, so the grid scrolls to the last existing row, just above
                    // the new ones. With 10 rows the index is 9; with none it is -1.
                    var scrollIndex = Rows.Count - 1;
                    // A setting of zero or less still loads one row.
                    var maxNumberOfGridRowsToLoad = Math.Max(MainAppSettings.Current.MaxNumberOfGridRowsToLoad, 1);

                    Rows.AddRange(messageItems.Take(maxNumberOfGridRowsToLoad));

                    // Example: 250 messages with a limit of 100 add 100 rows plus one summary row
                    // that reports 100 of 250, tagged with the first message's category.
                    if (messageItems.Count > maxNumberOfGridRowsToLoad)
                    {
                        var firstMessage = messageItems.First();
                        Rows.Add(CreateOtherErrorsSkippedMessage(messageItems.Count, maxNumberOfGridRowsToLoad,
                            firstMessage.Category, firstMessage.CategoryText));
                    }

                    MessageGridView?.ScrollIndexIntoView(scrollIndex, MessageGridView.Columns[0]);
                }), DispatcherPriority.Background);
            }
        }

        public int GetTotalNumberOfErrors()
        {
            var rows = Rows;
            if (rows == null)
            {
                return 0;
            }

            // The summary row added for a truncated batch has Error status, so it counts as one
            // error here. Rows of any other status are not counted.
            return rows.Count(ro => ro.Status == MessageItemStatusEnum.Error);
        }

        public void Clear()
        {
            // The CanExecute check skips clearing when there are no rows; IsDpm is re-announced
            // whether or not anything was cleared.
            if (ClearListCommand.CanExecute(null))
            {
                ClearListCommand.Execute(null);
            }

            OnPropertyChanged("IsDpm");
        }

        public void Handle(SendUserNotificationMessagesEvent @event)
        {
            AddMessages(@event.Messages);
        }

        #endregion

        #region Protected Methods

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Clearing the selection, turning SelectInDocument off, or selecting a message
                // without an anchor id publishes nothing.
                case "SelectedItem":
                    if (SelectedItem == null || !SelectInDocument || string.IsNullOrEmpty(SelectedItem.AnchorID))
                    {
                        break;
                    }

                    RaiseAnchorSelectionChangedEvent(SelectedItem.AnchorID);
                    break;
                // When the view hands over its grid, scroll it to the last row already in the
                // list; nothing happens while Rows is empty.
                case "MessageGridView":
                    if (Rows.Count - 1 >= 0)
                    {
                        MessageGridView.ScrollIndexIntoView(Rows.Count - 1, MessageGridView.Columns[0]);
                    }

                    break;
            }

            base.OnPropertyChanged(e);
        }

        #endregion

        #region Private Methods

        private bool CanExecuteClearListCommand(object parameter)
        {
            return Rows != null && Rows.Count > 0;
        }

        private void ExecuteClearListCommand(object parameter)
        {
            Rows.Clear();
        }

        private bool CanExecuteExportCommand(object parameter)
        {
            // Export needs an open document and at least one row. It passes the Messages source to
            // the shared export-dialog command.
            return _currentDocumentService.CurrentDocument != null && Rows != null && Rows.Any();
        }

        private void ExecuteExportCommand(object parameter)
        {
            _showExportGridDialogCommand.Execute(GridViewExportSource.Messages);
        }

        private void RaiseAnchorSelectionChangedEvent(string anchorId)
        {
            _eventAggregator.GetEvent<AnchorSelectionRequestedEvent>()
                .Publish(new AnchorSelectionRequestedEventArgs { AnchorId = anchorId });
        }

        private MessageItem CreateOtherErrorsSkippedMessage(int totalMessagesCount, int maxNumberOfGridRowsToLoad,
            MessageCategoryType category, string categoryText)
        {
            // The summary row is stamped with the current time and given Error status. The format
            // string receives the row limit, the total count and the category text, in that order.
            return new MessageItem
            {
                Date = DateTime.Now,
                Status = MessageItemStatusEnum.Error,
                Category = category,
                Message = string.Format(Resources.MessagesPaneSkipOtherText, maxNumberOfGridRowsToLoad,
                    totalMessagesCount, categoryText)
            };
        }

        #endregion
    }
}
