/*
 * Computes report dates and the current and comparative periods for the wizard's periods page.
 * GetPeriods takes a slice of the fixed header list and walks backwards from the report date one
 * frequency step per period to set end and start dates. It then names each period from its end
 * date. The other methods give a default quarter-end report date or move a template date into the
 * current year.
 */
using Data.Enums;
using Dialogs.NewDocumentWizard.Interfaces;
using Dialogs.NewDocumentWizard.Properties;
using Dialogs.NewDocumentWizard.ViewModels.PeriodsPageViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Dialogs.NewDocumentWizard.Services
{
	public class PeriodsService : IPeriodsService
	{
		private const int MaxLeapYearFebruaryDayNumber = 29;
		private const int LastCorrectFebruaryDay = 28;
		private const string PeriodNameDateFormat = "MMM-yy";

		private readonly List<string> _periodsNames = new List<string>
		{
			Resources.NewDocumentWizardViewCurrentPeriodName,
			Resources.NewDocumentWizardViewFirstComparativePeriodName,
			Resources.NewDocumentWizardViewSecondComparativePeriodName,
			Resources.NewDocumentWizardViewThirdComparativePeriodName,
			Resources.NewDocumentWizardViewFourthComparativePeriodName,
			Resources.NewDocumentWizardViewFifthComparativePeriodName,
			Resources.NewDocumentWizardViewSixthComparativePeriodName,
			Resources.NewDocumentWizardViewSeventhComparativePeriodName,
			Resources.NewDocumentWizardViewEighthComparativePeriodName,
			Resources.NewDocumentWizardViewNinthComparativePeriodName,
			Resources.NewDocumentWizardViewTenthComparativePeriodName,
			Resources.NewDocumentWizardViewEleventhComparativePeriodName
		};

		public DateTime GetReportDateFromTemplateReportDate(DateTime templateDate)
		{
			// A template dated 29 February becomes 28 February in a non-leap current year, since
			// constructing 29 February there would throw.
			var date = templateDate.Month == 2 && templateDate.Day == MaxLeapYearFebruaryDayNumber &&
				!DateTime.IsLeapYear(DateTime.Now.Year)
					? LastCorrectFebruaryDay
					: templateDate.Day;
			return new DateTime(DateTime.Now.Year, templateDate.Month, date);
		}

		public IReadOnlyCollection<PeriodViewModel> GetPeriods(int startIndex, int comparativePeriodsCount, DateTime reportDate,
			Frequency selectedFrequency, string culture)
		{
			// Takes headers from startIndex through comparativePeriodsCount inclusive; for
			// example, startIndex 1 and count 3 give the first three comparative headers. The list
			// holds only twelve names.
			var periods = _periodsNames.Skip(startIndex).Take(comparativePeriodsCount - startIndex + 1).Select(name =>
				new PeriodViewModel {PeriodHeader = name}).ToList();
			// When the slice starts after the current period, the first period ends the day before
			// the report date.
			if (startIndex != 0)
			{
				reportDate = reportDate.AddDays(-1);
			}
			ApplyPeriodDates(periods, reportDate, selectedFrequency);
			ApplyPeriodNames(periods, selectedFrequency, culture);
			return periods;
		}

		public DateTime GetDefaultReportDate()
		{
			var currentYear = DateTime.Today.Year;
			if (DateTime.Today.Month <= 3)
			{
				return new DateTime(currentYear, 3, 31);
			}

			if (DateTime.Today.Month <= 6)
			{
				return new DateTime(currentYear, 6, 30);
			}

			if (DateTime.Today.Month <= 9)
			{
				return new DateTime(currentYear, 9, 30);
			}

			return new DateTime(currentYear, 12, 31);
		}

		private static void ApplyPeriodDates(IEnumerable<PeriodViewModel> periods, DateTime reportDate, Frequency frequency)
		{
			foreach (var period in periods)
			{
				period.PeriodEndDate = reportDate;
				// Each start date is one frequency step back from the day after the end date, and
				// the next end is the day before that start. For example, quarterly with an end of
				// 31 March gives a start of 1 January and a next end of 31 December.
				reportDate = SubtractingFrequency(reportDate.AddDays(1), frequency);
				period.PeriodStartDate = reportDate;
				reportDate = reportDate.AddDays(-1);
			}
		}

		private static void ApplyPeriodNames(IEnumerable<PeriodViewModel> periods, Frequency frequency, string culture)
		{
			foreach (var period in periods)
			{
				period.PeriodName = frequency == Frequency.Annual
					? period.PeriodEndDate.Year.ToString()
					: period.PeriodEndDate.ToString(PeriodNameDateFormat, new CultureInfo(culture));
			}
		}

		/// <summary>
		/// Any frequency other than annual, biannual or quarterly steps back one month.
		/// </summary>
		private static DateTime SubtractingFrequency(DateTime dateTime, Frequency frequency)
		{
			switch (frequency)
			{
				case Frequency.Annual:
					return dateTime.AddYears(-1);
				case Frequency.Biannual:
					return dateTime.AddMonths(-6);
				case Frequency.Quarterly:
					return dateTime.AddMonths(-3);
				default:
					return dateTime.AddMonths(-1);
			}
		}
	}
}
