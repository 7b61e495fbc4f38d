/*
 * Prism pub/sub event that publishes the chosen report date as a DateTime.
 */
using Prism.Events;
using System;
namespace Dialogs.NewDocumentWizard.Events
{
    public class ReportDateChangedEvent : PubSubEvent<DateTime>
    {
    }
}
