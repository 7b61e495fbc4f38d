/*
 * Decides whether a hypercube query is split into parts, and how, based on the total cell count
 * and the configured QueryResultLimit. PartCount gives the number of parts, and the two Get
 * methods return a part's slice of members for a part index from 0 to PartCount - 1. In uniform
 * mode the uniform axis members are sliced; otherwise the list of non-uniform members is sliced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Essbase.ConfigureParameters;
using Prism.Logging;

namespace Essbase.Services
{
	internal sealed class RequestHypercubeSplitter
	{
		private readonly bool _shouldSplit;
		private readonly int _axisMembersPerPart;
		private readonly bool _isUniformMode;

		/// <summary>
		/// Stays 1 when no split is needed.
		/// </summary>
		public int PartCount { get; } = 1;

		public RequestHypercubeSplitter(
			RequestHypercube hypercube,
			ILoggerFacade logger,
			IEssbaseConfigurationProvider configurationProvider)
		{
			var resultLimit = configurationProvider.QueryResultLimit;
			var cellCount = CalculateTotalCellCount(hypercube);
			logger.Info("Cell count: " + cellCount);

			// A cell count equal to the limit also triggers a split.
			_shouldSplit = cellCount >= resultLimit;

			if (!_shouldSplit)
			{
				return;
			}

			_isUniformMode = hypercube.UniformAxes.IsNotEmpty();

			if (_isUniformMode)
			{
				// Example: a total of 500 cells with 50 members on the last uniform axis and a
				// limit of 120. Cells per member are 500 / 50 = 10, so 12 members go in each part,
				// and the 50 members need (50 + 11) / 12 = 5 parts.
				var uniformAxisMemberCount = hypercube.UniformAxes.Last().MemberCount;
				var uniformCellCount = cellCount / uniformAxisMemberCount;
				// Math.Max keeps at least one member per part even when one member's cells already
				// exceed the limit.
				_axisMembersPerPart = Math.Max(1, resultLimit / uniformCellCount);
				PartCount = DivideWithCeiling(uniformAxisMemberCount, _axisMembersPerPart);
			}
			else
			{
				var nonUniformMemberCount = hypercube.NonUniformMembers.Count;
				// Here the limit counts members directly. For example, 250 members with a limit of
				// 100 give 3 parts of 100, 100 and 50.
				_axisMembersPerPart = resultLimit;
				PartCount = DivideWithCeiling(nonUniformMemberCount, _axisMembersPerPart);
			}
		}

		public IReadOnlyCollection<string> GetNonUniformMembers(RequestHypercube hypercube, int partIndex)
		{
			// With no split, or in uniform mode, the full non-uniform list is used for every part.
			if (!_shouldSplit || _isUniformMode)
			{
				return hypercube.NonUniformMembers;
			}

			var all = hypercube.NonUniformMembers.ToList();

			return GetSafeRange(all, partIndex * _axisMembersPerPart, _axisMembersPerPart);
		}

		public IReadOnlyCollection<string> GetUniformMembers(RequestAxis axis, int partIndex)
		{
			if (!_shouldSplit || !_isUniformMode)
			{
				return axis.Members;
			}

			var all = axis.Members.ToList();

			return GetSafeRange(all, partIndex * _axisMembersPerPart, _axisMembersPerPart);
		}

		/// <summary>
		/// The result is the product of the axis member counts, so no axes gives 1.
		/// </summary>
		private static int CalculateTotalCellCount(RequestHypercube hypercube) =>
			hypercube.Axes.Aggregate(1, (cells, axis) => cells * axis.MemberCount);

		/// <summary>
		/// Ceiling division for positive divisor, e.g. (12 + 5 - 1) / 5 = 3.
		/// </summary>
		private static int DivideWithCeiling(int dividend, int divisor) => (dividend + divisor - 1) / divisor;

		/// <summary>
		/// The count is clamped so the last part takes only the members that remain.
		/// </summary>
		private static IReadOnlyList<T> GetSafeRange<T>(List<T> list, int index, int count)
			=> list.GetRange(index, Math.Min(count, list.Count - index));
	}
}
