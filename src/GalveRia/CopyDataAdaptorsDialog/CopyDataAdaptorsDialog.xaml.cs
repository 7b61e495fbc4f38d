/*
 * Hosts a CopyDataAdaptorsViewModel in a window. When the view model raises RequestClose, the
 * dialog copies the event's Value into DialogResult and closes, so the caller of ShowDialog
 * receives that value. The view model must be non-null and is subscribed through a weak event.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Data;
using EnsureThat;

namespace GalveRia.CopyDataAdaptorsDialog
{
    public partial class CopyDataAdaptorsDialog
    {

        #region Bindable Properties Declarations

        public static readonly DependencyProperty CopyDataAdaptorsViewModelProperty =
            DependencyProperty.Register(nameof(CopyDataAdaptorsViewModel), typeof(CopyDataAdaptorsViewModel),
                typeof(CopyDataAdaptorsDialog));

        public CopyDataAdaptorsViewModel CopyDataAdaptorsViewModel
        {
            get => (CopyDataAdaptorsViewModel) GetValue(CopyDataAdaptorsViewModelProperty);
            set => SetValue(CopyDataAdaptorsViewModelProperty, value);
        }


        #endregion


        #region Constructors

        public CopyDataAdaptorsDialog()
        {
            InitializeComponent();
        }

        [SuppressMessage("ReSharper", "UseNameofExpressionForArgument")]
        public CopyDataAdaptorsDialog(CopyDataAdaptorsViewModel copyDataAdaptorsViewModel) : this()
        {
            Ensure.That(copyDataAdaptorsViewModel, "copyDataAdaptorsViewModel").IsNotNull();

            CopyDataAdaptorsViewModel = copyDataAdaptorsViewModel;

            AttachHandlers();
        }

        void AttachHandlers()
        {
            WeakEventManager<CopyDataAdaptorsViewModel, RequestCloseEventArgs>.AddHandler(
                CopyDataAdaptorsViewModel, nameof(CopyDataAdaptorsViewModel.RequestClose),
                CopyDataAdaptorsViewModel_RequestClose
            );
        }

        internal void CopyDataAdaptorsViewModel_RequestClose(object sender, RequestCloseEventArgs e)
        {
            // Setting DialogResult is valid only when the window was opened with ShowDialog. The
            // value becomes the return value of that call.
            DialogResult = (e.Value);
            Close();
        }
        #endregion
    }
}
