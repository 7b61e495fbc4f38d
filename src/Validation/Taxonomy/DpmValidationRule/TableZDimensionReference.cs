/*
 * Refers to a table by alias and Z code, with its cell code given by the Z code. Only the Z axis
 * stores a code, the sheet, which starts empty; other axes read as empty, and setting them is
 * ignored. Clone copies only the alias and Z code, so the clone's sheet is empty again.
 */
using Data;
using EnsureThat;

namespace Validation.Taxonomy.DpmValidationRule
{
	internal sealed class TableZDimensionReference : TableCellReferenceBase
	{
		private TableCellReferenceCode _sheet = TableCellReferenceCode.Empty;

		public TableZDimensionReference(string tableAlias, string zCode)
			: base(tableAlias)
		{
			Ensure.That(zCode, "zCode").IsNotNullOrWhiteSpace();

			ZCode = zCode;
		}

		public override string TableCellCode
		{
			get
			{
				return ZCode;
			}
		}

		public string ZCode { get; }

		public override string ToDisplayNameString()
		{
			return TableAlias + " " + Sheet.Code + " " + ZCode;
		}

		public override TableCellReferenceCode GetCellCode(Data.Axis axis)
		{
			if (axis != Axis.Z)
			{
				return TableCellReferenceCode.Empty;
			}

			return _sheet;
		}

		public override void SetCellCode(TableCellReferenceCode code, Data.Axis axis)
		{
			Ensure.That(code, "code").IsNotNull();

			if (axis != Axis.Z)
			{
				return;
			}

			_sheet = code;
		}

		public override object Clone()
		{
			return new TableZDimensionReference(TableAlias, ZCode);
		}
	}
}
