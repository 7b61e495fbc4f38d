using DevExpress.XtraRichEdit.API.Native;

namespace Data
{
	using System.Runtime.CompilerServices;

	using Common.Helpers;


	/// <summary>
	/// Class containing the style and configuration settings for a Quick Table
	/// </summary>
	public sealed class QuickTableSettings : TableSettings, IQuickTableSettings
	{

		/// <summary>
		/// All shared table settings come from the passed-in settings through the base constructor;
		/// Entity, Currency and Scale start unset.
		/// </summary>
		public QuickTableSettings(ITableSettings tableSettings) : base(tableSettings)
		{
			
		}

	

		/// <summary>
		/// The entity to which the Quick Table refers
		/// </summary>
		public XbrlEntity Entity { get; set; }

		/// <summary>
		/// The currency to use for the quick table
		/// </summary>
		public XbrlUnit Currency { get; set; }

		/// <summary>
		/// The scale to use for the quick table cells.
		/// </summary>
		public IScale Scale { get; set; }

        /// <summary>
        /// The alignment used to display the Notes column (when not set to <see cref="NoteColumnPosition.None"/>)
        /// </summary>
        public ParagraphAlignment GetNoteColumnTextAlignment(bool isBlankOrDataRow)
        {
	        // AfterDescription always centres the note text, whatever the row kind.
	        if (NoteColumnPosition == NoteColumnPosition.AfterDescription)
	        {
		        return ParagraphAlignment.Center;
	        }
	        else if(NoteColumnPosition == NoteColumnPosition.Start && isBlankOrDataRow)
	        {
				// With notes at the start, only blank or data rows are right-aligned; every other
				// case falls through to left.
				return ParagraphAlignment.Right;
	        }

	        return ParagraphAlignment.Left;
        }

        /// <summary>
		///   Makes a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public override object Clone()
        {
            // The base clone is cast back to ITableSettings so this constructor can copy it.
            // Scale, Currency and Entity are copied by reference, not cloned.
            var clone = new QuickTableSettings((ITableSettings)base.Clone())
            {
                Scale = this.Scale,
                Currency = this.Currency,
                Entity = this.Entity
            };

            return clone;
        }

	}

}
