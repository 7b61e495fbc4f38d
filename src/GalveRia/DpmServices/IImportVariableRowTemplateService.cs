/*
 * Imports variable rows from a row source into a target table asynchronously and returns the
 * resulting messages. Progress is reported through the given reporter, and showErrors is set on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Common;
using Data;
using Data.Interfaces;
using GalveRia.DpmServices.Models;

namespace GalveRia.DpmServices;

public interface IImportVariableRowTemplateService
{
    Task<IEnumerable<MessageItem>> ImportVariableRowTemplateAsync(
        IVariableRowSource source,
        ITableEditor targetTable,
        IProgress<ProgressReportData> progress,
        bool showErrors);
}
