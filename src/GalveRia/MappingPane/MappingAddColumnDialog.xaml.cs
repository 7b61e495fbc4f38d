/*
 * Modal dialog that asks for a new column name and refuses names that are blank or already listed
 * in ExistingColumnNames. WPF validation calls the IDataErrorInfo indexer for the bound
 * ColumnName. That call also sets the _columnNameValid flag, which is the only input to the OK
 * command's CanExecute. OK closes the window with DialogResult true, and Cancel sets DialogResult
 * false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Common.ViewModelInfrastructure;
using GalveRia.Properties;

namespace GalveRia.MappingPane
{
    /// <summary>
    /// Interaction logic for MappingAddColumnDialog.xaml
    /// </summary>
    public partial class MappingAddColumnDialog : Window, IDataErrorInfo
    {
        #region Public Dependency Properties

        public static readonly DependencyProperty ColumnNameProperty =
            DependencyProperty.Register("ColumnName", typeof(string), typeof(MappingAddColumnDialog),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty OKCommandProperty =
            DependencyProperty.Register("OKCommand", typeof(ICommand), typeof(MappingAddColumnDialog));

        public static readonly DependencyProperty CancelCommandProperty =
            DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(MappingAddColumnDialog));

        #endregion

        #region Public Properties

        public string ColumnName
        {
            get => (string)GetValue(ColumnNameProperty);
            set => SetValue(ColumnNameProperty, value);
        }

        /// <summary>
        /// Names the new column must not match after trimming. List.Contains compares them exactly
        /// and case-sensitively. The list starts empty, so only blank names are refused unless the
        /// caller fills or replaces it.
        /// </summary>
        public List<string> ExistingColumnNames { get; set; }

        public ICommand OKCommand
        {
            get => (ICommand)GetValue(OKCommandProperty);
            set => SetValue(OKCommandProperty, value);
        }

        public ICommand CancelCommand
        {
            get => (ICommand)GetValue(CancelCommandProperty);
            set => SetValue(CancelCommandProperty, value);
        }

        #endregion

        #region Constructors and Destructors

        public MappingAddColumnDialog()
        {
            InitializeComponent();

            ExistingColumnNames = new List<string>();

            OKCommand = new DelegateCommand(ExecuteOKCommand, CanExecuteOKCommand);
            CancelCommand = new DelegateCommand(ExecuteCancelCommand);
            // Starts false so OK stays disabled until validation has run on ColumnName at least
            // once.
            _columnNameValid = false;
        }

        #endregion

        #region IDataErrorInfo Members

        public string Error => string.Empty;

        private bool _columnNameValid;

        public string this[string columnName]
        {
            get
            {
                var result = string.Empty;

                if (columnName == "ColumnName")
                {
                    // Assume the name is valid, then let each check below clear the flag. The flag
                    // keeps its value after this getter returns and drives CanExecuteOKCommand.
                    _columnNameValid = true;

                    if (string.IsNullOrEmpty(ColumnName.Trim()))
                    {
                        result = Properties.Resources.MappingAddColumnDialogColumnEmptyNameMessage;
                        _columnNameValid = false;
                    }

                    if (_columnNameValid)
                    {
                        // Checks the trimmed text but puts the untrimmed text in the message. With
                        // "Id" already present, input " Id " is rejected, and the message shows "
                        // Id ".
                        if (ExistingColumnNames.Contains(ColumnName.Trim()))
                        {
                            _columnNameValid = false;
                            result = string.Format(Properties.Resources.MappingAddColumnDialogNameExistsMessage, ColumnName);
                        }
                    }
                }
                return result;
            }
        }

        #endregion

        #region Private Methods

        private void ExecuteOKCommand(object parameter)
        {
            DialogResult = true;
            Close();
        }

        private bool CanExecuteOKCommand(object parameter)
        {
            return _columnNameValid;
        }

        private void ExecuteCancelCommand(object parameter)
        {
            DialogResult = false;
        }

        #endregion

        #region Event Handling

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Moves keyboard focus into the name box once the window loads, so the user can type
            // straight away.
            Keyboard.Focus(MappingAddColumnDialog_NameTextBox);
        }

        #endregion
    }
}
