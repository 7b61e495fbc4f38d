/*
 * Markup extension that returns SingletonBase's Current instance of the tree item image converter,
 * so XAML can reference the converter directly.
 */
using System;
using System.Windows.Markup;
using Common.Converters;

namespace GalveRia.Converters
{
	public sealed class TablesTreeItemTypeToImageExtension : MarkupExtension
	{
		public override Object ProvideValue(IServiceProvider serviceProvider)
		{
			return SingletonBase<TablesTreeItemTypeToImageConverter>.Current;
		}
	}
}
