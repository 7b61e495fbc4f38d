/*
 * Shared logic for a reference to one table cell, addressed by table alias and by row, column and
 * sheet codes. Subclasses decide how the codes are stored per axis and how the cell code and
 * display name are formed. The alias can later be replaced by the full table code, or cleared when
 * it cannot be resolved. A value must be assigned before ToCalculationString, while
 * ToDisplayValueString falls back to the display name when none is set.
 */
using System;
using System.Collections.Generic;
using Common.Extensions;
using Data;
using EnsureThat;
using Common.Helpers;

namespace Validation.Taxonomy.DpmValidationRule
{
	internal abstract class TableCellReferenceBase : ITableCellReference
	{
		private ITableCellValue _value;

		protected TableCellReferenceBase(string tableAlias)
		{
			Ensure.That(tableAlias, "tableAlias").IsNotNullOrWhiteSpace();

			TableAlias = tableAlias;
		}

		public string TableAlias { get; protected set; }

		public virtual bool DoesReferenceTable(string tableCode)
		{
			Ensure.That(tableCode, "tableCode").IsNotNullOrWhiteSpace();

			// This is an exact, case-sensitive comparison with the current alias.
			return TableAlias == tableCode;
		}

		public virtual bool DoesReferenceTable(string tableCode, string sheetCode)
		{
			Ensure.That(tableCode, "tableCode").IsNotNullOrWhiteSpace();
			Ensure.That(sheetCode, "sheetCode").IsNotNullOrWhiteSpace();

			// The sheet matches when this reference covers all sheets, has no sheet code, or names
			// the same sheet.
			return TableAlias == tableCode && DoesSatisfySheetCode(sheetCode);
		}

		public TableCellReferenceCode Row
		{
			get { return GetCellCode(Axis.Row); }
			set { SetCellCode(value, Axis.Row); }
		}

		public TableCellReferenceCode Column
		{
			get { return GetCellCode(Axis.Column); }
			set { SetCellCode(value, Axis.Column); }
		}

		public TableCellReferenceCode Sheet
		{
			get { return GetCellCode(Axis.Sheet); }
			set { SetCellCode(value, Axis.Sheet); }
		}

		public ITableCellValue Value
		{
			get { return _value; }
			set
			{
				// Null cannot be assigned, but the field stays null until it is first set.
				Ensure.That(value, "value").IsNotNull();

				_value = value;
			}
		}

		public IEnumerable<ITableCellReference> GetCellReferences()
		{
			// A single cell yields itself as its only reference.
			return this.Yield();
		}

		public bool DoesRequireInnerExplosion
		{
			// True when any one axis covers all codes on that axis.
			get { return Column.IsAll || Row.IsAll || Sheet.IsAll; }
		}

		public void ResolveTableAlias(string fullTableCode)
		{
			Ensure.That(fullTableCode, "fullTableCode").IsNotNullOrWhiteSpace();

			TableAlias = fullTableCode;
		}

		public void MarkTableAliasAsNotResolved()
		{
			// An empty alias matches no table code, because DoesReferenceTable rejects empty or
			// whitespace codes.
			TableAlias = string.Empty;
		}

		public string ToCalculationString()
		{
			Ensure.That(Value, "Value").IsNotNull();

			// The expression string is percent-encoded, so characters such as spaces or quotes do
			// not appear raw in the calculation string.
			return Uri.EscapeDataString(Value.ToExpresionString());
		}

		public string ToDisplayValueString(string formatCulture)
		{
			Ensure.That(formatCulture, "formatCulture").IsNotNull();

			if (Value == null)
			{
				return ToDisplayNameString();
			}

			if (!Value.Type.IsNumeric)
			{
				// Non-numeric values are wrapped in single quotes, so abc becomes 'abc'.
				return "'" + Value.Value + "'";
			}

			// Numeric values are passed together with formatCulture to StringHelper for display.
			return StringHelper.InvariantToDecimalString(Value.Value, formatCulture);
		}

		public abstract string TableCellCode { get; }

		public abstract object Clone();

		public abstract string ToDisplayNameString();

		public abstract TableCellReferenceCode GetCellCode(Axis axis);

		public abstract void SetCellCode(TableCellReferenceCode code, Axis axis);

		private bool DoesSatisfySheetCode(string sheetCode)
		{
			// An 'all' sheet or an empty sheet code accepts any sheet code.
			return Sheet.IsAll || Sheet == TableCellReferenceCode.Empty || Sheet.Code == sheetCode;
		}
	}
}
