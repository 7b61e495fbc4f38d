/*
 * Decides whether a paragraph alignment counts as justified by checking membership in a fixed set.
 */
using System.Collections.Generic;
using XtraModel = DevExpress.XtraRichEdit.Model;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Extensions
{
    internal static class ParagraphAlignmentExtensions
    {
        /// <summary>
        /// Distribute and ThaiDistribute sit with the four justify variants, so all six are treated
        /// as justified and any other alignment is not.
        /// </summary>
        private static readonly ISet<XtraModel.ParagraphAlignment> JustifyParagraphAlignments = new HashSet<XtraModel.ParagraphAlignment>
        {
            XtraModel.ParagraphAlignment.Justify,
            XtraModel.ParagraphAlignment.JustifyHigh,
            XtraModel.ParagraphAlignment.JustifyLow,
            XtraModel.ParagraphAlignment.JustifyMedium,
            XtraModel.ParagraphAlignment.Distribute,
            XtraModel.ParagraphAlignment.ThaiDistribute
        };

        public static bool IsJustify(this XtraModel.ParagraphAlignment paragraphAlignment)
        {
            return JustifyParagraphAlignments.Contains(paragraphAlignment);
        }
    }
}
