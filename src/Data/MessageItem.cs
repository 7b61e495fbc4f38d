/*
 * Describes one message, tied to an anchor, with its category, location, text and status.
 */
using System;
using Common.Helpers;

namespace Data
{
    public class MessageItem
    {
        public string AnchorID
        { get; set; }

        public DateTime Date
        { get; set; }

        /// <summary>
        /// Computed from Date on each read, using the current culture's long time format.
        /// </summary>
        public string Time
        { get { return Date.ToLongTimeString(); } }

        public MessageCategoryType Category
        { get; set; }

        public string FullSegmentName
        { get; set; }

        public string CategoryText
        {
            // Recomputed from Category by EnumHelper on every read; there is no setter.
            get { return EnumHelper.GetDescription(Category); }
        }

        public string Position
        { get; set; }

        public string Table
        { get; set; }

        public string Address
        { get; set; }

        public string Message
        { get; set; }

        public MessageItemStatusEnum Status
        { get; set; }
    }
}
