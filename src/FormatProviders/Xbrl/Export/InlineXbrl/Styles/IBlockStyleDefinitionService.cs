/*
 * Builds CSS for positioned blocks from layout rectangles. It either returns a full style string
 * for a rectangle within its parent or appends block, width and height properties to a
 * StringBuilder the caller owns. Position defaults to absolute, z-index defaults to
 * Constants.ZIndex.Default, and all corrections default to zero.
 */
using System.Drawing;
using System.Text;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Styles
{
	internal interface IBlockStyleDefinitionService
	{
		string GetBlockStyleDefinition(
			Rectangle rect,
			Rectangle parentRect,
			string position = "absolute",
			int zIndex = Constants.ZIndex.Default
		);

		void AppendBlockProperties(
			StringBuilder styleDefinition,
			Rectangle rect,
			Rectangle parentRect,
			float widthCorrectionInPx = 0f,
			float heightCorrectionInPx = 0f,
			string position = "absolute",
			int zIndex = Constants.ZIndex.Default
		);

		void AppendWidthAndHeightProperties(
			StringBuilder styleDefinition,
			Rectangle rectangle,
			int widthCorrection = 0,
			int heightCorrection = 0);

		/// <summary>
		/// Unlike the int overload, this one has no defaults; both corrections must be given and
		/// are named as pixel values.
		/// </summary>
		void AppendWidthAndHeightProperties(
			StringBuilder styleDefinition,
			Rectangle rectangle,
			float widthCorrectionInPx,
			float heightCorrectionInPx);
	}
}
