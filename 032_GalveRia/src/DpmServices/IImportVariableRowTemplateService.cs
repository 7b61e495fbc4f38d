using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using GalveRia.Common;
using GalveRia.Data;
using GalveRia.Data.Interfaces;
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
