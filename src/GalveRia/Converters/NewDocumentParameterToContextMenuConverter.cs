/*
 * Builds a context menu for new document wizard entries that are templates, offering edit, delete
 * and show in folder. Each item's command comes from the application menu view model, which is
 * resolved once when the converter is created. Each command receives the bound parameter object as
 * its command parameter. A fresh menu with fresh icon images is created on every conversion, and
 * any other value gets no menu.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using GalveRia.ExplorerPanel;
using Services.Contracts.Data;
using CommonServiceLocator;
using Unity;
using System.Windows.Controls;
using System.Windows;
using Data;
using Telerik.Windows.Controls;
using System.Windows.Media;
using GalveRia.Properties;

namespace GalveRia.Converters
{
	public class NewDocumentParameterToContextMenuConverter : IValueConverter
	{
        IUnityContainer _container;
		ApplicationMenuViewModel _avm;

        /// <summary>
        /// The service locator must be configured and ApplicationMenuViewModel resolvable before
        /// this converter is created.
        /// </summary>
        public NewDocumentParameterToContextMenuConverter()
		{
			_container = ServiceLocator.Current.GetInstance<IUnityContainer>();
			_avm = _container.Resolve<ApplicationMenuViewModel>();
		}

		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var param = value as NewDocumentWizardParameter;

			// Non-template parameters and values of other types return null, leaving the element
			// without a context menu.
			if (param != null && param.DocumentType == NewDocumentWizardDocumentType.Template)
			{
				ContextMenu contextMenu = new ContextMenu();

				var editMenuItem = new MenuItem();
				editMenuItem.Header = Resources.NewDocumentParameterToContextMenuConverterEditTemplate;
				editMenuItem.Command = _avm.EditTemplateCommand;
				// The whole parameter object is handed to the command, so the command decides
				// which template to edit.
				editMenuItem.CommandParameter = value;
				// One converter instance turns all three paths into images; the cast requires its
				// result to be a WPF Image control.
				var imageConverter = new ImageConverter();
				var editImage = (System.Windows.Controls.Image)imageConverter.ConvertFromString("/GalveRia.Professional;component/Images/Edit Pen.png");
				// Each icon is fixed at 16 by 16 and scaled uniformly, so it keeps its aspect
				// ratio inside the menu's icon slot.
				editImage.Height = 16;
				editImage.Width = 16;
				editImage.Stretch = Stretch.Uniform;
				editMenuItem.Icon = editImage;
				contextMenu.Items.Add(editMenuItem);

				var deleteMenuItem = new MenuItem();
				deleteMenuItem.Header = Resources.NewDocumentParameterToContextMenuConverterDeleteTemplate;
				deleteMenuItem.Command = _avm.DeleteFileCommand;
				// Delete receives the same parameter object, so it acts on the same template entry
				// as edit.
				deleteMenuItem.CommandParameter = value;
				var deleteImage = (System.Windows.Controls.Image)imageConverter.ConvertFromString("/GalveRia.Professional;component/Images/Delete.png");
				deleteImage.Height = 16;
				deleteImage.Width = 16;
				deleteImage.Stretch = Stretch.Uniform;
				deleteMenuItem.Icon = deleteImage;
				contextMenu.Items.Add(deleteMenuItem);

				var showInFolderItem = new MenuItem();
				showInFolderItem.Header = Resources.NewDocumentParameterToContextMenuConverterShowInFolder;
				showInFolderItem.Command = _avm.ShowTemplateInFolderCommand;
				showInFolderItem.CommandParameter = value;
				var showInFolderImage = (System.Windows.Controls.Image)imageConverter.ConvertFromString("/GalveRia.Professional;component/Images/Window Find.png");
				showInFolderImage.Width = 16;
				showInFolderImage.Height = 16;
				showInFolderImage.Stretch = Stretch.Uniform;
				showInFolderItem.Icon = showInFolderImage;
				contextMenu.Items.Add(showInFolderItem);

				return contextMenu;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// One-way; returns null.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
