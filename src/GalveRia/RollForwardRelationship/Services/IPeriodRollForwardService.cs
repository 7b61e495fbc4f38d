/*
 * Rolls forward to a future period given by its start and end dates.
 */
using System;

namespace GalveRia.RollForwardRelationship.Services
{
    internal interface IPeriodRollForwardService
    {
        void RollForward(DateTime futurePeriodStartDate, DateTime futurePeriodEndDate);
    }
}
