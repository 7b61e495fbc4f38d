/*
 * Exposes a RichEditControlEx to UI Automation clients as both a text provider and a scroll
 * provider. GetPattern hands back the peer itself for those two patterns, so clients call its
 * members directly. Text ranges wrap the owner's document selections or its whole range in
 * RichEditControlTextSelectionAutomationProvider objects. Scroll members read and write the
 * owner's scroll bars on a 0 to 100 percent scale.
 */
namespace GalveRia.Automation
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Automation;
	using System.Windows.Automation.Peers;
	using System.Windows.Automation.Provider;

	using DevExpress.XtraRichEdit.API.Native;

	using GalveRia.CustomRichEditControl;

	public sealed class RichEditControlAutomationPeer : FrameworkElementAutomationPeer, ITextProvider, IScrollProvider
	{
		/// <summary>
		/// UI Automation passes -1 for an axis that must stay where it is.
		/// </summary>
		private const double NoScroll = -1;
		private readonly RichEditControlEx _owner;

		public RichEditControlAutomationPeer(RichEditControlEx owner)
			: base(owner)
		{
			_owner = owner;
		}

		public override object GetPattern(PatternInterface patternInterface)
		{
			if (patternInterface == PatternInterface.Text || patternInterface == PatternInterface.Scroll)
				return this;
			return base.GetPattern(patternInterface);
		}

		public ITextRangeProvider[] GetSelection()
		{
			// Each document selection becomes its own range provider, so two selections yield a
			// two-element array.
			return _owner.Document.Selections.Select(s => new RichEditControlTextSelectionAutomationProvider(_owner, s)).ToArray<ITextRangeProvider>();
		}

		public ITextRangeProvider DocumentRange
		{
			get { return new RichEditControlTextSelectionAutomationProvider(_owner, _owner.Document.Range); }
		}

		void IScrollProvider.Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
		{
			throw new NotSupportedException();
		}

		public void SetScrollPercent(double horizontalPercent, double verticalPercent)
		{
			// The percent is scaled onto the bar's span, e.g. 50 percent with Minimum 0 and
			// Maximum 200 sets Value to 100.
			if (!Equals(horizontalPercent, NoScroll))
				_owner.HorizontalScrollBar.Value = horizontalPercent * (_owner.HorizontalScrollBar.Maximum - _owner.HorizontalScrollBar.Minimum) / 100;
			if (!Equals(verticalPercent, NoScroll))
				_owner.VerticalScrollBar.Value = verticalPercent * (_owner.VerticalScrollBar.Maximum - _owner.VerticalScrollBar.Minimum) / 100;
		}

		public double HorizontalScrollPercent
		{
			get
			{
				// Inverse of SetScrollPercent: Value 100 over a span of 200 reports 50.
				return _owner.HorizontalScrollBar.Value * 100 / (_owner.HorizontalScrollBar.Maximum - _owner.HorizontalScrollBar.Minimum);
			}
		}

		public double VerticalScrollPercent
		{
			get
			{
				return _owner.VerticalScrollBar.Value * 100 / (_owner.VerticalScrollBar.Maximum - _owner.VerticalScrollBar.Minimum);
			}
		}

		public double HorizontalViewSize
		{
			get { return _owner.HorizontalScrollBar.ViewportSize; }
		}

		public double VerticalViewSize
		{
			get { return _owner.VerticalScrollBar.ViewportSize; }
		}

		public bool HorizontallyScrollable
		{
			// Only Visible counts, so a hidden or collapsed bar reports the axis as not
			// scrollable.
			get { return _owner.HorizontalScrollBarVisibility == Visibility.Visible; }
		}

		public bool VerticallyScrollable
		{
			get { return _owner.VerticalScrollBarVisibility == Visibility.Visible; }
		}

		ITextRangeProvider[] ITextProvider.GetVisibleRanges()
		{
			throw new NotSupportedException();
		}

		ITextRangeProvider ITextProvider.RangeFromChild(IRawElementProviderSimple childElement)
		{
			throw new NotSupportedException();
		}

		ITextRangeProvider ITextProvider.RangeFromPoint(Point screenLocation)
		{
			throw new NotSupportedException();
		}

		SupportedTextSelection ITextProvider.SupportedTextSelection
		{
			get { throw new NotSupportedException(); }
		}
	}
}
