using System;
using System.Globalization;
using Data;
using HFM.Properties;

namespace HFM.HFM_11._1._2._3
{
    /// <summary>
    /// The summary message of a refresh, as the other adaptors' refresh services word theirs: the
    /// items read, and the errors found when there were any.
    /// </summary>
    internal partial class Hfm11123RefreshLinksService
    {
        private static void AddSummaryMessage(RefreshProcessInfo refreshProcessInfo)
        {
            // Counts are formatted with the document's culture.
            var numberFormat = new CultureInfo(refreshProcessInfo.Document.FormatCulture).NumberFormat;
            var itemsRead = refreshProcessInfo.AdaptorItems.Count.ToString(numberFormat);
            var errorsFound = refreshProcessInfo.StatusItem.ErrorsFound;

            refreshProcessInfo.AddMessage(new MessageItem
            {
                Category = MessageCategoryType.DataAdaptorRefreshSummary,
                Date = DateTime.Now,
                Status = errorsFound == 0 ? MessageItemStatusEnum.Done : MessageItemStatusEnum.Error,
                Message = errorsFound == 0
                    ? string.Format(Resources.HFM11123RefreshLinksValuesSuccessMessage, itemsRead)
                    : string.Format(Resources.HFM11123RefreshLinksValuesNotSuccessMessage, itemsRead, errorsFound.ToString(numberFormat))
            });
        }
    }
}
