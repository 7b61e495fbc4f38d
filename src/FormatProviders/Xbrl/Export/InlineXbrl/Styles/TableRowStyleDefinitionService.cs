/*
 * Builds the inline CSS for a table row, giving its height in points when the row declares a
 * height and display none when the row is hidden. The result is trimmed, so a row needing neither
 * declaration gets an empty string.
 */
using System.Text;
using DevExpress.Office;
using DevExpress.XtraRichEdit.Export.Html;
using DevExpress.XtraRichEdit.Model;
using EnsureThat;
using FormatProviders.Xbrl.Export.InlineXbrl.Extensions;
using FormatProviders.Xbrl.Export.InlineXbrl.Helpers;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
    internal sealed class TableRowStyleDefinitionService : ITableRowStyleDefinitionService
    {
        private readonly DocumentModelUnitConverter _unitConverter;
        private readonly HtmlStyleHelper _htmlStyleHelper;

        public TableRowStyleDefinitionService(
            LegacyInlineXbrlExportingContext context)
        {
            Ensure.That(context, nameof(context)).IsNotNull();

            _unitConverter = context.UnitConverter;
            _htmlStyleHelper = context.HtmlStyleHelper;
        }

        public string GetTableRowStyle(TableRow row)
        {
            var styleDefinition = new StringBuilder();

            // Height is written before display, so a hidden row with a set height carries both
            // declarations.
            AddHeightIfNeeded(styleDefinition, row);
            AddDisplayIfNeeded(styleDefinition, row);

            return styleDefinition.ToString()
                .Trim();
        }

        private void AddHeightIfNeeded(StringBuilder styleDefinition, TableRow row)
        {
            if (!row.Properties.UseHeight)
            {
                return;
            }

            // Row.Height is read only when UseHeight is set. It is converted from model units to
            // points and then formatted by the HTML style helper.
            var heightInPts = _unitConverter.ModelUnitsToPointsF(row.Height.Value);

            StyleHelper.AppendProperty(styleDefinition, "height", _htmlStyleHelper.GetHtmlSizeInPoints(heightInPts));
        }

        private static void AddDisplayIfNeeded(StringBuilder styleDefinition, TableRow row)
        {
            if (!row.IsHidden())
            {
                return;
            }

            StyleHelper.AppendProperty(styleDefinition, "display", "none");
        }
    }
}
