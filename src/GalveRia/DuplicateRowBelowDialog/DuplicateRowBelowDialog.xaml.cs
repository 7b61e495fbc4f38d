/*
 * Hosts the duplicate-row dialog window. The container constructor resolves a
 * DuplicateRowBelowViewModel from Unity and stores it in a dependency property the XAML can bind
 * to. It then closes the window when that view model raises RequestClose. The parameterless
 * constructor only loads the XAML and leaves the view model unset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Unity;
using Kent.Boogaart.HelperTrinity.Extensions;
using System.Windows.Controls.Primitives;

namespace GalveRia.DuplicateRowBelowDialog
{
    /// <summary>
    /// Interaction logic for DuplicateRowBelowDialog.xaml
    /// </summary>
    public partial class DuplicateRowBelowDialog : Window
    {
        private IUnityContainer _container;

        internal DuplicateRowBelowViewModel DuplicateRowBelowViewModel
        {
            get { return (DuplicateRowBelowViewModel)GetValue(DuplicateRowBelowDialogProperty); }
            set { SetValue(DuplicateRowBelowDialogProperty, value); }
        }

        /// <summary>
        /// Registered under the name DuplicateRowBelowViewModel, which is the name a binding path
        /// must use. No default metadata is supplied, so the value stays null until the container
        /// constructor sets it.
        /// </summary>
        public static readonly DependencyProperty DuplicateRowBelowDialogProperty =
            DependencyProperty.Register("DuplicateRowBelowViewModel", typeof(DuplicateRowBelowViewModel), 
            typeof(DuplicateRowBelowDialog));


        public DuplicateRowBelowDialog()
        {
            InitializeComponent();
        }


        public DuplicateRowBelowDialog(IUnityContainer container) : this()
        {
            this._container = container;

            this.DuplicateRowBelowViewModel = _container.Resolve<DuplicateRowBelowViewModel>();
            this.DuplicateRowBelowViewModel.RequestClose += new EventHandler<EventArgs>(DuplicateRowBelowViewModel_RequestClose);
        }

        void DuplicateRowBelowViewModel_RequestClose(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
