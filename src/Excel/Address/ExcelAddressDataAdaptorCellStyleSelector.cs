/*
 * Picks a cell style for a grid row so that, in a row whose status is Fail, only the earliest
 * failed check is highlighted. The checks run in order: connection, sheet name, cell address, then
 * last read value. Each selector instance looks at one Field and returns ErrorStyle only when its
 * field is the first invalid one. Otherwise it returns null, which leaves the default style in
 * place.
 */
using System.Windows;
using System.Windows.Controls;

using Data;
using Excel.Properties;

namespace Excel.Address
{
	internal class ExcelAddressDataAdaptorCellStyleSelector : StyleSelector
	{
		public ExcelAddressValidationField Field { get; set; }
		public Style ErrorStyle { get; set; }

		public override Style SelectStyle(object item, DependencyObject container)
		{
			var data = item as ExcelAddressMultiAdaptorRowViewModel;
			if (data != null && data.Status == Common.Enums.DataAdaptorStatus.Fail)
			{
				switch (this.Field)
				{
					case ExcelAddressValidationField.Connection:
						if (!data.ConnectionValid)
						{
							return ErrorStyle;
						}
						break;
					case ExcelAddressValidationField.SheetName:
						// The connection must be valid here, so a sheet error stays hidden while
						// the connection itself is failing.
						if (data.ConnectionValid && !data.SheetNameValid)
						{
							return ErrorStyle;
						}
						break;
					case ExcelAddressValidationField.CellAddress:
						if (data.ConnectionValid && data.SheetNameValid && !data.CellAddressValid)
						{
							return ErrorStyle;
						}
						break;
					case ExcelAddressValidationField.LastReadValue:
						if (data.ConnectionValid && data.SheetNameValid && data.CellAddressValid && !data.LastReadValueValid)
						{
							return ErrorStyle;
						}
						break;
					default:
						break;
				}

			}
			return null;
		}
	}
}
