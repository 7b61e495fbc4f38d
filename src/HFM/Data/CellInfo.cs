/*
 * Pairs a cell's data string with its text label results. The label collection must not be null,
 * but the data string is not checked and may be null.
 */
using System.Collections.Generic;
using EnsureThat;
using HFM.Data.Interfaces;

namespace HFM.Data
{
	public sealed class CellInfo
	{
		public CellInfo(string data, IReadOnlyCollection<IHfmCellTextLabelResult> text)
		{
			Ensure.That(text, nameof(text)).IsNotNull();
			Data = data;
			Text = text;
		}

		public string Data { get; }
		public IReadOnlyCollection<IHfmCellTextLabelResult> Text { get; }
	}
}
