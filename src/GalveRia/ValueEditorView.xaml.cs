using System;
using Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Unity;
using CommonServiceLocator;
using Data;
using Data.Enums;
using Telerik.Windows.Controls;
using Services;

namespace GalveRia
{
    /// <summary>
    /// The user control used to display value entering picking functionality
    /// </summary>
    public partial class ValueEditorView : UserControl
    {
        #region Fields
        private readonly ApplicationMenuViewModel _avm;
        #endregion
        #region Construction
        /// <summary>
        /// Default constructor
        /// </summary>
        public ValueEditorView()
        {
            InitializeComponent();
            // The menu view model is resolved once here and kept, so this field may hold a
            // different instance from the DataContext this view is given later.
            this._avm = ServiceLocator.Current.GetInstance<ApplicationMenuViewModel>(); // Needed for Shortcut editing and adaptor dropdowns
            ValueEditorView_Source_AdaptorType_RadComboBox.Loaded += OnAdaptorTypeRadComboBoxLoaded;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// The AdaptorType dropdown selection changes.
        /// </summary>
        /// <param name="sender">The object firing the event.</param>
        /// <param name="e">The event arguments.</param>
        private void AdaptorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as RadComboBox)?.GetBindingExpression(Selector.SelectedValueProperty)?.UpdateTarget();
        }
        /// <summary>
        /// Focus on this control if it is in editing mode.
        /// </summary>
        public void FocusOnValueEditorControl()
        {
            // Only acts while shortcut edit mode is on and a tag is selected; otherwise nothing
            // happens and the mode flag stays as it is.
            if (!_avm.IsValueEditorControlInShortcutEditMode || _avm.ContextualSelectedTagDataObject == null)
                return;
            // A manual adaptor shows no adaptor dialog and leaves shortcut edit mode set.
            if (IsManualAdaptorSelected()) return;
            _avm.ShowDataAdaptorDialogCommand.Execute(new ShowDataAdaptorDialogParameter() { NewAdaptorType = _avm.ContextualSelectedTagDataObject.AdaptorType });
            // The mode is cleared only after the dialog command runs, so the dialog is opened once
            // for each shortcut edit.
            _avm.IsValueEditorControlInShortcutEditMode = false;
        }

        /// <summary>
        /// The adaptor button opens the adaptor dialog for the selected tag's adaptor type: the
        /// command acts only on a ShowDataAdaptorDialogParameter.
        /// </summary>
        private void ValueEditorView_Source_Adaptor_Button_Click(object sender, RoutedEventArgs e)
        {
            _avm.ShowDataAdaptorDialogCommand.Execute(new ShowDataAdaptorDialogParameter { NewAdaptorType = _avm.ContextualSelectedTagDataObjectAdaptorType });
        }

        /// <summary>
        /// Registers for closing the data adaptors dropdown list when a current document is loaded.
        /// </summary>
        /// <param name="sender">The object firing the event.</param>
        /// <param name="e">The event arguments.</param>
        private void ValueEditorView_UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This local reads the DataContext, not the field. A handler is added on each
            // change that has a current document, so the same instance can end up subscribed more
            // than once.
            var viewModel = this.DataContext as ApplicationMenuViewModel;

            if (viewModel?.CurrentDocument != null)
                viewModel.CloseTheDataAdaptorsDropDown += avm_CloseTheDataAdaptorsDropDown;
        }
        /// <summary>
        /// Focus on the AdaptorType dropdown if the manual adaptor is selected and the 
        /// value editor control type is Text. This has to be done when the data adaptors
        /// RadComboBox is loaded.
        /// </summary>
        private void OnAdaptorTypeRadComboBoxLoaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to the adaptor list only for a Text value that uses the manual adaptor;
            // every other case returns without doing anything.
            if (!(sender is RadComboBox adaptorsComboBox))
                return;

            if (this.SourceValueValueEditorControl.DataType != DataType.Text)
                return;

            if (!this.IsManualAdaptorSelected())
                return;

            adaptorsComboBox.Focus();
        }

        /// <summary>
        /// Close the data adaptors dropdown list.
        /// </summary>
        /// <param name="sender">The object firing the event.</param>
        /// <param name="e">The event arguments.</param>
        private void avm_CloseTheDataAdaptorsDropDown(object sender, EventArgs e)
        {
            ValueEditorView_Source_AdaptorType_RadComboBox.IsDropDownOpen = false;
        }
        /// <summary>
        /// Returns wether or not the manual adaptor is selected.
        /// </summary>
        /// <returns>A <see cref="bool"/> indicating whether or not the adaptor type is manual or not</returns>
        private bool IsManualAdaptorSelected()
        {
            // Adaptors are matched by their full type name string, so renaming or moving
            // ManualDataAdaptor would change this result.
            return _avm.ContextualSelectedTagDataObject?.AdaptorType == typeof(ManualDataAdaptor).FullName;
        }
        #endregion
    }
}
