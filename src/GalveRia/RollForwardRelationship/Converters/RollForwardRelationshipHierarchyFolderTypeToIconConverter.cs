/*
 * Turns a hierarchy folder type into a WPF pack URI for a PNG icon in the Resources/Images folder
 * of the GalveRia.DocumentSegments assembly. Each enum member has its own icon file name, and the
 * converter is used wherever a folder type has to be shown as an image.
 */
using System;
using System.Globalization;
using Common.Converters;
using GalveRia.RollForwardRelationship.Data;

namespace GalveRia.RollForwardRelationship.Converters
{
    internal sealed class RollForwardRelationshipHierarchyFolderTypeToIconConverter : ValueConverterBase<RollForwardRelationshipHierarchyFolderTypeToIconConverter>
    {
        /// <summary>
        /// The value is cast straight to the folder-type enum, so a null or differently typed value
        /// throws. The target type, parameter and culture are ignored.
        /// </summary>
        public override object Convert(object value, Type _, object __, CultureInfo ___)
        {
            return @"pack://application:,,,/GalveRia.DocumentSegments;component/Resources/Images/" + GetIconName((RollForwardRelationshipHierarchyFolderType)value) + ".png";
        }

        private static string GetIconName(RollForwardRelationshipHierarchyFolderType folderType)
        {
            switch (folderType)
            {
                case RollForwardRelationshipHierarchyFolderType.Section:
                    return "Segment_Section";
                case RollForwardRelationshipHierarchyFolderType.ContinuousSection:
                    return "Segment_ContiniousSection";
                case RollForwardRelationshipHierarchyFolderType.Page:
                    return "Segment_Page";
                case RollForwardRelationshipHierarchyFolderType.Paragraph:
                    return "Segment_Paragraph";
                case RollForwardRelationshipHierarchyFolderType.Grouping:
                    return "Folder_Grouping";
                case RollForwardRelationshipHierarchyFolderType.Variation:
                    return "Folder_Variation";
                default:
                    // Any value without a case throws here, including an undefined number cast to
                    // the enum, so a new folder type also needs an icon case.
                    throw new ArgumentOutOfRangeException(nameof(folderType), folderType, null);
            }
        }
    }
}
