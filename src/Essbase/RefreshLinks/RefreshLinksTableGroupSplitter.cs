/*
 * Splits a table group into smaller groups for querying. Each table is parsed into a request
 * hypercube in parallel and is judged perfect when its non-uniform axes fit its row and column
 * counts. Each imperfect table gets its own group. Perfect tables share one group flagged perfect
 * if they all have the same number of single-member axes; otherwise each gets its own perfect
 * group. Finally, every group with more than one table is cut into consecutive chunks whose total
 * cell count stays within the configured query result limit.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Extensions;
using Essbase.ConfigureParameters;
using Essbase.RefreshLinks.Models;

namespace Essbase.RefreshLinks
{
  internal sealed class RefreshLinksTableGroupSplitter : IRefreshLinksTableGroupSplitter
  {
    private readonly IEssbaseConfigurationProvider _configurationProvider;

    public RefreshLinksTableGroupSplitter(IEssbaseConfigurationProvider configurationProvider)
    {
      _configurationProvider = configurationProvider;
    }

    public IReadOnlyList<RefreshLinksTableGroup> GetTableGroups(RefreshLinksTableGroup tableGroup,
      EssbaseConnectionInfo connectionInfo)
    {
      // The results are indexed like tableGroup.Tables, so the loop below pairs each table with
      // its result by position.
      IReadOnlyList<(bool, RequestHypercube)> isPerfectTableList = GetIsPerfectTableList(tableGroup, connectionInfo);
      List<RefreshLinksTableGroup> splittedTables = new List<RefreshLinksTableGroup>();
      List<(RefreshLinksTable Table, RequestHypercube RequestHypercube)> perfectTables =
        new List<(RefreshLinksTable Table, RequestHypercube RequestHypercube)>();
      for (int i = 0; i < tableGroup.Tables.Count; i++)
      {
        RefreshLinksTable table = tableGroup.Tables[i];
        (bool isPerfect, RequestHypercube requestHypercube) = isPerfectTableList[i];
        if (isPerfect)
        {
          perfectTables.Add((table, requestHypercube));
        }
        else
        {
          // Imperfect tables are not combined here; each one becomes a one-table group.
          splittedTables.Add(new RefreshLinksTableGroup(table.Yield()));
        }
      }

      if (perfectTables.IsNotEmpty())
      {
        // perfectTables is non-empty at this point, which IsPerfectGroup relies on when it reads
        // the first entry.
        if (IsPerfectGroup(perfectTables))
        {
          splittedTables.Add(new RefreshLinksTableGroup(perfectTables.Select(x => x.Table), true));
        }
        else
        {
          splittedTables.AddRange(perfectTables.Select(t => new RefreshLinksTableGroup(t.Table.Yield(), true)));
        }
      }

      return SplitBySize(splittedTables);
    }

    private IReadOnlyList<(bool isPerfect, RequestHypercube requestHypercube)> GetIsPerfectTableList(
      RefreshLinksTableGroup tableGroup, EssbaseConnectionInfo connectionInfo)
    {
      (bool, RequestHypercube)[] isPerfectTableList = new (bool, RequestHypercube requestHypercube)[tableGroup.Tables.Count];
      // Each iteration writes only its own slot, so the array is filled concurrently without
      // locking and still ends up in table order.
      Parallel.For(0, tableGroup.Tables.Count,
        i => { isPerfectTableList[i] = IsPerfectTable(tableGroup.Tables[i], connectionInfo); });
      return isPerfectTableList;
    }

    private (bool, RequestHypercube) IsPerfectTable(RefreshLinksTable table, EssbaseConnectionInfo connectionInfo)
    {
      RequestHypercube requestHypercube = RequestHypercube.Parse(table.Items.Select(t => t.DataObject).ToReadOnly(), connectionInfo.Connection, false);
      return (IsPerfectTable(table, requestHypercube), requestHypercube);
    }

    private static bool IsPerfectTable(RefreshLinksTable table, RequestHypercube requestHypercube)
    {
      // A table is imperfect if it has any uniform axis or more than two non-uniform axes.
      if (requestHypercube.NonUniformAxes.Count > 2 || requestHypercube.UniformAxes.IsNotEmpty())
      {
        return false;
      }

      if (requestHypercube.NonUniformAxes.Count == 1)
      {
        int memberCount = requestHypercube.NonUniformAxes.Single().MemberCount;
        // With one non-uniform axis, its members only need to fit along either dimension; for
        // example, 8 members fit a 3-row, 10-column table because 8 <= 10.
        return memberCount <= table.ColumnCount || memberCount <= table.RowCount;
      }

      int first = requestHypercube.NonUniformAxes.First().MemberCount;
      int second = requestHypercube.NonUniformAxes.Last().MemberCount;
      // Because && binds tighter than ||, the two axes must fit either as (columns, rows) or
      // swapped as (rows, columns). Example: axes of 5 and 12 members fit a 12-row, 5-column table
      // because 5 <= 5 and 12 <= 12, but they do not fit a 4-row, 5-column table.
      return first <= table.ColumnCount && second <= table.RowCount || first <= table.RowCount && second <= table.ColumnCount;
    }

    private static bool IsPerfectGroup(IReadOnlyList<(RefreshLinksTable Table, RequestHypercube RequestHypercube)> tables)
    {
      // Perfect tables are combined only when every one has the same slicer size, meaning the same
      // number of single-member axes as the first table.
      int slicerSize = tables.First().RequestHypercube.SingleMemberAxes.Count;
      return tables.All(r => r.RequestHypercube.SingleMemberAxes.Count == slicerSize);
    }

    /// <summary>
    /// One-table groups pass through unchanged, even when they exceed the limit. Other groups are
    /// packed greedily in order: a table joins the current chunk while the running cell total stays
    /// at or below the limit, and otherwise starts a new chunk. Example with a limit of 1000 and
    /// tables of 600, 300 and 200 cells: 600 + 300 = 900 is kept, 900 + 200 = 1100 is not, giving
    /// chunks [600, 300] and [200].
    /// </summary>
    private IReadOnlyList<RefreshLinksTableGroup> SplitBySize(
      IEnumerable<RefreshLinksTableGroup> tableGroups)
    {
      List<RefreshLinksTableGroup> result = new List<RefreshLinksTableGroup>();
      int maxSize = _configurationProvider.QueryResultLimit;
      foreach (RefreshLinksTableGroup group in tableGroups)
      {
        if (group.Tables.Count == 1)
        {
          result.Add(group);
          continue;
        }

        RefreshLinksTable first = group.Tables.First();
        List<RefreshLinksTable> currentTables = new List<RefreshLinksTable> { first };
        int currentSize = GetTableSize(first);
        foreach (RefreshLinksTable table in group.Tables.Skip(1))
        {
          int tableSize = GetTableSize(table);
          if (currentSize + tableSize <= maxSize)
          {
            currentTables.Add(table);
            currentSize += tableSize;
          }
          else
          {
            // Chunks keep the source group's IsPerfect flag, and a single table larger than the
            // limit still forms a chunk of its own.
            result.Add(new RefreshLinksTableGroup(currentTables, group.IsPerfect));
            currentTables = new List<RefreshLinksTable> { table };
            currentSize = tableSize;
          }
        }

        result.Add(new RefreshLinksTableGroup(currentTables, group.IsPerfect));
      }

      return result;
    }

    private static int GetTableSize(RefreshLinksTable table)
    {
      return table.RowCount * table.ColumnCount;
    }
  }
}
