/*
 * Renders the dimension members of a tag as readable text. It walks the segment members, then the
 * scenario members, of a tag. Explicit members are resolved to a label through the tag's taxonomy,
 * and typed members through the current document's typed domain items. Labels are joined with ", "
 * on one line, or written one per line when UseSeparateLines is set. Both services are resolved
 * from the container once, when the converter is constructed.
 */
namespace GalveRia.Converters {
    using System;
    using System.Text;
    using System.Windows.Data;
    using System.Globalization;
    using System.Linq;
    using Data;
    using Unity;
    using CommonServiceLocator;

    /// <summary>
    /// Converts a xbrl tag data instance to a readable string.
    /// </summary>
    public class XbrlTagDataToStringConverter : IValueConverter {

        /// <summary>
        /// Resolved once in the constructor; only used there to obtain the two dependencies below.
        /// </summary>
        private IUnityContainer _container;
        private Services.Contracts.Taxonomy.ITaxonomyService _taxonomyService;
        /// <summary>
        /// Supplies the current document whose typed domain items name typed members.
        /// </summary>
        private ApplicationMenuViewModel _avm;

        public bool UseSeparateLines { get; set; }

        public XbrlTagDataToStringConverter() {
            _container = ServiceLocator.Current.GetInstance<IUnityContainer>();
            _taxonomyService = _container.Resolve<Services.Contracts.Taxonomy.ITaxonomyService>();
            _avm = _container.Resolve<ApplicationMenuViewModel>();
        }



        /// <summary>
        /// Convert the incoming XbrlTagData instance into a string form.
        /// </summary>
        /// <param name="value">An instance of XbrlTagData.</param>
        /// <param name="targetType">Unused.</param>
        /// <param name="parameter">Unused.</param>
        /// <param name="culture">Unused.</param>
        /// <returns>The segment data represented in string format.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            StringBuilder outString = new StringBuilder();

            XbrlTagData inTag = value as XbrlTagData;

            // Non-tag values, or tags without a taxonomy id, produce an empty string.
            if (inTag != null && !String.IsNullOrEmpty(inTag.TaxonomyId)) {
                ApplicationTaxonomy taxonomy = _taxonomyService.GetTaxonomy(inTag.TaxonomyId);
                int count = 0;
                // Union yields segment members first, then scenario members not already yielded,
                // so a member found by default equality in both appears once.
                foreach (BaseDomainMemberReference segDomainMember in inTag.SegmentContent.Union(inTag.ScenarioContent)) {
                    // get the related domains
                    count++;

                    ExplicitDomainMemberReference edm = segDomainMember as ExplicitDomainMemberReference;
                    if (edm != null) {  
                        string dmlabel = taxonomy.GetDomainMemberNodeDisplayLabelByName(edm);

                        if (count > 1 && !UseSeparateLines) {
                            outString.Append(", ");
                        }

                        // In separate-line mode each label ends with a line break, so the text has
                        // a trailing newline and no commas.
                        if (!UseSeparateLines) {
                            outString.Append(dmlabel);
                        } else {
                            outString.AppendLine(dmlabel);
                        }
                    }

                    if (segDomainMember is TypedDomainMemberReference) {
                        TypedDomainMemberReference rv = (TypedDomainMemberReference)segDomainMember;
                        // Looked up by object id in the current document's collection; the display
                        // name of the found item is used as the label.
                        var typedDomainItem = _avm.CurrentDocument.TypedDomainItems.Find(rv.TypedReferenceObjectId);
                        if (count > 1 && !UseSeparateLines) {
                            outString.Append(", ");
                        }

                        if (!UseSeparateLines) {
                            outString.Append(typedDomainItem.DisplayName);
                        } else {
                            outString.AppendLine(typedDomainItem.DisplayName);
                        }
                        
                    }
                }
            }

            return outString.ToString();
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Throws whenever called, so this converter works only for one-way display.
            throw new NotImplementedException();
        }
    }
}
