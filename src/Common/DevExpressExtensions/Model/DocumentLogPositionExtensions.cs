/*
 * Reads the integer value of a document log position through its IConvertToInt interface, which
 * takes the cast to reach.
 */
using System;
using DevExpress.Utils;
using DevExpress.XtraRichEdit.Model;

namespace Common.DevExpressExtensions.Model
{
    public static class DocumentLogPositionExtensions
    {
        public static Int32 ToInt(this DocumentLogPosition documentLogPosition)
        {
            return ((IConvertToInt<DocumentLogPosition>)documentLogPosition).ToInt();
        }
    }
}
