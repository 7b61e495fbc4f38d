/*
 * Lets XAML use the folder-type icon converter as a markup extension by returning the converter's
 * Current instance.
 */
using System;
using System.Windows.Markup;

namespace GalveRia.RollForwardRelationship.Converters
{
    internal sealed class RollForwardRelationshipHierarchyFolderTypeToIconExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return RollForwardRelationshipHierarchyFolderTypeToIconConverter.Current;
        }
    }
}
