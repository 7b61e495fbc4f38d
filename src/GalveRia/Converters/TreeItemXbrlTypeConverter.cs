/*
 * Chooses a taxonomy tree icon for a node, tag, tuple or plain string. It first reduces the value
 * to four facts: type name, abstract, tuple, and manually created. Abstract items take their image
 * from the type definition, with fixed fallbacks. Non-abstract items go through an ordered chain
 * of special cases before the type definition and the current document are consulted. Services are
 * resolved in the constructor except in design mode.
 */
namespace GalveRia.Converters
{
    using System;
    using System.ComponentModel;
    using Common.Converters;
    using TaxonomyData;
    using Common.Constants;
    using CommonServiceLocator;
    using JetBrains.Annotations;
    using Data;
    using Data.Interfaces;
    using Services.Contracts.Taxonomy;
    using System.Windows;

    [UsedImplicitly]
    public sealed class TreeItemXbrlTypeConverter : ValueConverterBase<TreeItemXbrlTypeConverter>
    {
        private const string TaxonomyViewImagesPath = "pack://application:,,,/GalveRia.Professional;component/Images/TaxonomyView/";

        private readonly ITaxonomyService _taxonomyService;
        private readonly Services.Contracts.CurrentDocument.ICurrentDocumentService _currentDocumentService;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeItemXbrlTypeConverter"/> class.
        /// </summary>
        public TreeItemXbrlTypeConverter()
        {
            // In the designer the services are never resolved and stay null.
            var isInDesignMode = (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
            if (isInDesignMode) return;

            _taxonomyService = ServiceLocator.Current.GetInstance<ITaxonomyService>();
            _currentDocumentService = ServiceLocator.Current.GetInstance<Services.Contracts.CurrentDocument.ICurrentDocumentService>();
        }

        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var (xbrlType, isAbstract, isTuple, isManuallyCreated) = GetProperties(value);
            // The non-abstract helper builds the full path itself, while the abstract helper
            // returns a name relative to the TaxonomyView folder.
            if (isAbstract == false) return GetFullPathToNonAbstractType(xbrlType, isTuple, isManuallyCreated);
            return TaxonomyViewImagesPath + GetRelativePathToAbstractType(xbrlType);
        }

        private static (string xbrlType, bool isAbstract, bool isTuple, bool isManuallyCreated) GetProperties(object value)
        {
            // Local method (Functional C#)
            bool IsTuple(TaxonomyNodeBase taxonomyNode) 
            {
                return taxonomyNode.SubstitutionGroup == SubstitutionGroupType.Tuple;
            }

            // Cases are matched top to bottom; a TaxonomyNode takes the first case, so its
            // manually-created flag is kept.
            switch (value)
            {
                case TaxonomyNode taxonomyNode:
                    return (taxonomyNode.Type, taxonomyNode.IsAbstract, IsTuple(taxonomyNode), taxonomyNode.IsManuallyCreated);

                case TaxonomyNodeBase taxonomyNode:
                    return (taxonomyNode.Type, taxonomyNode.IsAbstract, IsTuple(taxonomyNode), false);

                // Tags and tuples are always treated as non-abstract.
                case IXbrlTag tag:
                    return (tag.XbrlTypeName, false, false, tag.IsFromManuallyCreatedNode);

                case IXbrlTuple tag:
                    return (tag.XbrlTypeName, false, true, tag.IsFromManuallyCreatedNode);

                default:
                {
                    // When called from the console (logging), returns 'String'.
                    var typeName = value.ToString();
                    // Any other value is identified by its string form; only the exact text
                    // "tuple" is treated as a tuple.
                    return (typeName, false, typeName == "tuple", false);
                }
            }
        }

        private string GetRelativePathToAbstractType(string typeName)
        {
            var xbrlType = _taxonomyService.GetTypeDefinition(typeName);

            // Unknown type name: falls back to a generic category image.
            if (xbrlType == null) return "Categories.png";

            // Otherwise the type definition's own image path is used only when it opts in for
            // abstract items.
            if (xbrlType.UseImageForAbstract == false) return "Insurance.png";
            return xbrlType.ImagePath;
        }

        private string GetFullPathToNonAbstractType(string typeName, bool isTuple, bool isManuallyCreated)
        {
            // Tuples take priority over every other rule and resolve one folder up into Small.
            if (isTuple) return $"{TaxonomyViewImagesPath}../Small/Objects.png";

            if (typeName == "nonnum:textBlockItemType") return TaxonomyViewImagesPath + "TextBlock.png";

            // A monetary type gets the extension icon only for manually created items; otherwise
            // it falls through to the type definition lookup.
            if (XbrliItemTypeNames.IsMonetaryBased(typeName) && isManuallyCreated) return TaxonomyViewImagesPath + "MoneyExtension.png";

            var xbrlType = _taxonomyService.GetTypeDefinition(typeName);
            if (xbrlType != null) return TaxonomyViewImagesPath + xbrlType.ImagePath;

            // Checked after the type-definition lookup, so a defined type named "taxonomy" would
            // take that definition's image instead.
            if (typeName == "taxonomy") return TaxonomyViewImagesPath + "../Small/General Ledger.png";

            // With no open document there is no further source, so an empty string is returned.
            if (_currentDocumentService.CurrentDocument == null) return string.Empty;
            return _taxonomyService.GetDataTagTypeIcon(_currentDocumentService.CurrentDocument, typeName);
        }
    }
}
