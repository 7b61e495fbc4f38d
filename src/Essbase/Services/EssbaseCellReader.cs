/*
 * Reads cell values for data objects from an Essbase connection and returns one EssbaseCellData
 * per input, in input order. Objects are validated unless the caller says they already are, then
 * combined into a RequestHypercube. That hypercube is queried in parts through
 * RequestHypercubeSplitter and QueryBuilder, and the part results are joined by
 * RequestResultMerger. Values are mapped back to each object through its hypercube index. On an
 * unknown-member or formula error, objects using the member named in the error are dropped and the
 * rest are queried again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Collections;
using Common.Extensions;
using Data;
using DataAdaptors.Common.Models;
using Essbase.ConfigureParameters;
using Essbase.Data;
using Essbase.Data.Exceptions;
using Essbase.Data.Interfaces;
using Essbase.RefreshLinks.Models;
using Prism.Logging;
using Services.Contracts.Data;
using DataAdaptors.Common.Exceptions;
using System.Threading;

namespace Essbase.Services
{
	internal sealed class EssbaseCellReader : IEssbaseCellReader
	{
		private readonly ILoggerFacade _logger;
		private readonly IDataService _dataService;
		private readonly IDataObjectValidator _dataObjectValidator;
		private readonly IEssbaseConfigurationProvider _configurationProvider;
		private readonly QueryBuilder _queryBuilder;

		public EssbaseCellReader
			(
			ILoggerFacade logger,
			IDataService dataService,
			IDataObjectValidator dataObjectValidator,
			IEssbaseConfigurationProvider configurationProvider,
			QueryBuilder queryBuilder
			)
		{
			_logger = logger;
			_dataService = dataService;
			_dataObjectValidator = dataObjectValidator;
			_configurationProvider = configurationProvider;
			_queryBuilder = queryBuilder;
		}

		public EssbaseCellData GetCellData(IGenericDataObject dataObject, EssbaseDataConnection connection)
		{
			// Single succeeds because the result always has exactly one entry per input object.
			return GetCellsData(new[] { dataObject }, false, false, connection).Single();
		}

		public IReadOnlyList<EssbaseCellData> GetCellsData(IReadOnlyCollection<IGenericDataObject> dataObjects, EssbaseDataConnection connection)
		{
			return GetCellsData(dataObjects, false, false, connection);
		}

		public IReadOnlyList<EssbaseCellData> GetCellsData(RefreshLinksTableGroup tableGroup, EssbaseDataConnection connection)
		{
			var dataObjects = tableGroup
				.Tables
				.SelectMany(t => t.Items.Select(i => i.DataObject))
				.ToReadOnly();

			// Table groups are passed as already validated, and their IsPerfect flag decides how
			// the hypercube is parsed.
			return GetCellsData(dataObjects, isPerfect: tableGroup.IsPerfect, areAlreadyValidated: true, connection: connection);
		}

		public IReadOnlyList<EssbaseCellData> GetCellsData
			(
			IReadOnlyCollection<IGenericDataObject> dataObjects,
			bool areAlreadyValidated,
			bool isPerfect,
			EssbaseDataConnection connection
			)
		{
			// Every slot starts as one shared, immutable empty-value cell. Objects that are
			// skipped or not valid therefore come back with an empty string rather than an error.
			var result = Enumerable
				.Repeat(CreateValueCellData(string.Empty), dataObjects.Count)
				.ToList();

			// A connection that is not open, or a fingerprint that does not match, returns
			// all-empty results without running any query.
			if (connection.ConnectionState != Enums.EssbaseConnectionState.ConnectionOpen
				|| !connection.DoesConfigFingerPrintMatched(connection.FingerPrint))
			{
				return result;
			}

			var validDataObjects = GetValidDataObjects(dataObjects, areAlreadyValidated, connection);

			// With objects to read, the retry loop calls TryReadEssbaseCells until it returns
			// true. It returns false only after removing at least one object from the list, so the
			// loop always ends.
			if (validDataObjects.IsEmpty())
			{
                return result;
			}

			//Retry logic
			while (!TryReadEssbaseCells(ref validDataObjects, isPerfect, connection, result))
			{
				//loop again
			}

			return result;
		}

		private static EssbaseCellData CreateValueCellData(string value) =>
			new EssbaseCellData(EssbaseErrorInfo.Empty, value);

		private IReadOnlyList<IndexedItem<IGenericDataObject>> GetValidDataObjects
			(
			IEnumerable<IGenericDataObject> dataObjects,
			bool areAlreadyValidated,
			EssbaseDataConnection connection
			)
		{
			// IndexedItem keeps each object's original position, so results land in the right slot
			// after filtering. The validator runs only when areAlreadyValidated is false.
			return dataObjects
				.Select(IndexedItem.Create)
				.Where(d => areAlreadyValidated || _dataObjectValidator.GetValidationResult(d.Item, connection).IsValid)
				.ToList();
		}

		private bool TryReadEssbaseCells(
			ref IReadOnlyList<IndexedItem<IGenericDataObject>> validDataObjects,
			bool isPerfect,
			EssbaseDataConnection connection,
			IList<EssbaseCellData> result)
		{
			// The hypercube is rebuilt from the current list on every attempt, so members dropped
			// on a retry are no longer queried.
			var hypercube = RequestHypercube.Parse(validDataObjects.Select(x => x.Item).ToReadOnly(), connection, isPerfect);
			// lastQuery stays null until a query is built, so the error logs show the last query
			// attempted, or nothing.
			string lastQuery = null;

			try
			{
				var values = ReadCommandValues(hypercube, connection, out lastQuery);

				for (int index = 0; index < validDataObjects.Count; index++)
				{
					var dataObject = validDataObjects[index].Item;
					// The value is read at the object's position in the hypercube but written at
					// its original input position.
					var commandIndex = hypercube.GetIndex(dataObject, connection);
					var value = values[commandIndex];
					var formattedValue = TryGetFormattedValue(dataObject, value);
					result[validDataObjects[index].Index] = CreateValueCellData(formattedValue);
				}
			}
			catch (TimeoutException exception)
			{
				_logger.Error($"Timeout! {exception}");
				// A timeout is rethrown with the connection name and ends the whole read.
				throw new TimeoutException(
					string.Format(Properties.Resources.EssbaseConnectionTimeoutError, connection.Name),
					exception);
			}
			catch (EssbaseErrorResponseException exception)
			{
				_logger.Error("Essbase MDX Query = {" + lastQuery + "}");
				_logger.Error($"Essbase error occurred while getting cell data. {exception}");

				// Only UnknownMember and FormulaError lead to a retry. Other codes fall through to
				// return true without changing the result, so those objects keep what they already
				// hold.
				if (IsKnownAdomdErrorCode(exception.ErrorCode))
				{
					_logger.Error($"Error code: {(Enums.EssbaseAdomdError)exception.ErrorCode}");

					// All current objects are first marked failed. Objects excluded here therefore
					// keep their error cell, while the survivors get overwritten if the retry
					// succeeds.
					var remainingDataObjects =
						ProcessUnknownMemberError(validDataObjects, exception, result, connection);

					if (remainingDataObjects.IsNotEmpty())
					{
						_logger.Info($"{remainingDataObjects.Count}/{validDataObjects.Count} are valid.");
						validDataObjects = remainingDataObjects;
						return false; //Retry
					}

					_logger.Info($"{validDataObjects.Count} marked as invalid.");
				}
			}
			catch (EssbaseConnectionException exception)
			{
				_logger.Error($"Connection was interrupted while getting cell data. {exception}");
				// A broken connection is rethrown as ConnectionInterruptedException and ends the
				// whole read.
				throw new ConnectionInterruptedException(
					string.Format(Properties.Resources.EssbaseConnectionInterrupted, connection.Name),
					exception);
			}
			catch (Exception exception)
			{
				_logger.Error("Essbase MDX Query = [" + lastQuery + "]");
				_logger.Error($"Unknown error occurred while getting cell data. {exception}");

				// Any other error marks every current object with the exception message and stops
				// without a retry.
				MarkFailedDataObjects(validDataObjects, exception, result);
				_logger.Info($"{validDataObjects.Count} marked as invalid and will be processed at the second try.");

				return true; //No retry
			}

			return true; //No retry
		}

		/// <summary>
		/// Runs one query per split part and appends each part's values to the merger in part
		/// order. Each command is disposed before the next part starts.
		/// </summary>
		private IReadOnlyList<object> ReadCommandValues(RequestHypercube hypercube, EssbaseDataConnection connection,
			out string lastQuery)
		{
			var splitter = new RequestHypercubeSplitter(hypercube, _logger, _configurationProvider);
			var resultMerger = new RequestResultMerger();
			lastQuery = null;
			_logger.Info($"Total parts: {splitter.PartCount}");

			for (int partIndex = 0; partIndex < splitter.PartCount; partIndex++)
			{
				var sw = Stopwatch.StartNew();
				_logger.Info($"Part {partIndex + 1} started...");

				lastQuery = _queryBuilder.CreateQuery(hypercube, connection, splitter, partIndex);

				using (var cmd = connection.CreateQueryCommand(lastQuery))
				{
					resultMerger.Add(cmd.ReadValues());
					_logger.Info($"Part {partIndex + 1} finished. Time: {sw.Elapsed:g}");
				}
			}

			return resultMerger;
		}

		private static bool IsKnownAdomdErrorCode(int errorCode) =>
			errorCode == (int)Enums.EssbaseAdomdError.UnknownMember ||
			errorCode == (int)Enums.EssbaseAdomdError.FormulaError;

		/// <summary>
		/// A null or empty cell gives an empty unformatted string; anything else goes through
		/// GetInvariantString first. The data service then formats the value for the object's type.
		/// Any exception is logged and returns null, which is stored as the cell value with no
		/// error info.
		/// </summary>
		private string TryGetFormattedValue(IGenericDataObject dataObject, object value)
		{
			try
			{
				var cellValue = value?.ToString();
				var unformattedValue = string.IsNullOrEmpty(cellValue)
					? string.Empty
					: GetInvariantString(value);
				return _dataService.GetFormatCultureBasedValue(string.Empty, dataObject.Type, unformattedValue);
			}
			catch (Exception)
			{
				_logger.Error($"Exception occurred while converting string to decimal with value {value} with typeof() {value?.GetType()}");
				return null;
			}
		}

		/// <summary>
		/// Known numeric types are printed in invariant culture. Anything else is parsed as a
		/// decimal with NumberStyles.Any, so "1,234.5" becomes "1234.5", and text that is not a
		/// number throws to the caller.
		/// </summary>
		private static string GetInvariantString(object value)
		{
			switch (value)
			{
				case decimal decimalValue:
					return decimalValue.ToString(CultureInfo.InvariantCulture);
				case double doubleValue:
					return doubleValue.ToString(CultureInfo.InvariantCulture);
				case int intValue:
					return intValue.ToString(CultureInfo.InvariantCulture);
				default:
					var parsed = decimal.Parse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture);
					return parsed.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Every given object gets the same error cell carrying the exception message.
		/// </summary>
		private static void MarkFailedDataObjects(
			IReadOnlyList<IndexedItem<IGenericDataObject>> validDataObjects,
			Exception exception,
			IList<EssbaseCellData> result)
		{
			var cellData = CreateErrorCellData(exception);

			foreach (var indexedDataObject in validDataObjects)
			{
				result[indexedDataObject.Index] = cellData;
			}
		}

		private static EssbaseCellData CreateErrorCellData(Exception exception) =>
			new EssbaseCellData(new EssbaseErrorInfo(exception.Message), null);

		/// <summary>
		/// Finds the first bracketed token in the error message, such as "[Jan]", brackets
		/// included. It then keeps only the objects for which RequestHypercube.HasMember is false
		/// for that token. An empty list, meaning no retry, is returned when no token is found or
		/// when nothing was removed.
		/// </summary>
		private IReadOnlyList<IndexedItem<IGenericDataObject>> ProcessUnknownMemberError(
			IReadOnlyList<IndexedItem<IGenericDataObject>> validDataObjects,
			EssbaseErrorResponseException essbaseErrorResponseException,
			IList<EssbaseCellData> result, EssbaseDataConnection connection)
		{
			//Rollback to default
			MarkFailedDataObjects(validDataObjects, essbaseErrorResponseException, result);

			var match = MemberRegex.Match(essbaseErrorResponseException.Message);

			if (!match.Success)
			{
				return CollectionEx.Empty<IndexedItem<IGenericDataObject>>();
			}

			var member = match.Value;
			var newDataObjects = validDataObjects.Where(dO => !RequestHypercube.HasMember(dO.Item, connection, member))
				.ToList();
			_logger.WarnHigh($"Excluded invalid member {member}, result: {newDataObjects.Count}/{validDataObjects.Count}.");

			if (newDataObjects.Count != validDataObjects.Count)
			{
				return newDataObjects;
			}

			return CollectionEx.Empty<IndexedItem<IGenericDataObject>>();
		}

		private static readonly Regex MemberRegex = new Regex(@"\[[^]]+\]", RegexOptions.Compiled);
	}
}
