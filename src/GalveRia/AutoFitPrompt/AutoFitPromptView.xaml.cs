/*
 * User control whose code only loads its XAML-defined content; it holds no state or logic of its
 * own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Double = System.Double;

namespace GalveRia.AutoFitPrompt
{
    /// <summary>
    /// Interaction logic for AutoFitPromptView.xaml
    /// </summary>
    public partial class AutoFitPromptView : UserControl
    {
        #region INITIALIZATION
        public AutoFitPromptView()
        {
            InitializeComponent();
        }  

        #endregion
    }
}
