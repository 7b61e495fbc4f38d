/*
 * Builds one T-SQL script as a string: it creates the database named in the current SQL settings,
 * switches to it, then creates a context table and a data table that refers to it. Names are read
 * from SqlAppSettings.Current on every call. GO separators split the script into batches, so the
 * data table is created in a later batch than the context table it references.
 */
using System;
using Common;

namespace Sql.Services
{
    internal sealed class DatabaseScriptGenerator : IDatabaseScriptGenerator
    {
        public string Generate() =>
            $@"CREATE DATABASE [{SqlAppSettings.Current.DefaultDatabaseName}]{Environment.NewLine}GO"
                + $"{Environment.NewLine}USE [{SqlAppSettings.Current.DefaultDatabaseName}]"
                + $"{Environment.NewLine}{GenerateScriptForContextTable()}{Environment.NewLine}GO"
                + $"{Environment.NewLine}{GenerateScriptForDataTable()}";

        /// <summary>
        /// ID is the primary key that the data table's ContextID foreign key points to, so this
        /// table must be created first.
        /// </summary>
        private static string GenerateScriptForContextTable() =>
            $"CREATE TABLE [{SqlAppSettings.Current.ContextTableName}]("
                + $"{Environment.NewLine}    [ID]     int           NOT NULL PRIMARY KEY,"
                + $"{Environment.NewLine}    [Identifier] nvarchar(max) NOT NULL,"
                + $"{Environment.NewLine}    [Year]   numeric(4, 0) NOT NULL,"
                + $"{Environment.NewLine}    [Period] numeric(2, 0) NOT NULL)";

        /// <summary>
        /// The unique constraint allows one record per context, table, sheet, row and column
        /// combination, so each cell of a sheet holds at most one Value per context.
        /// </summary>
        private static string GenerateScriptForDataTable() =>
            $"CREATE TABLE [{SqlAppSettings.Current.DataTableName}]("
                + $"{Environment.NewLine}    [ContextID] int          NOT NULL FOREIGN KEY REFERENCES [{SqlAppSettings.Current.ContextTableName}]([ID]),"
                + $"{Environment.NewLine}    [Table]     nvarchar(50) NOT NULL,"
                + $"{Environment.NewLine}    [Sheet]     nvarchar(70) NULL,"
                + $"{Environment.NewLine}    [Row]       nvarchar(200) NOT NULL,"
                + $"{Environment.NewLine}    [Column]    nvarchar(20) NOT NULL,"
                + $"{Environment.NewLine}    [Value]     nvarchar(max) NOT NULL,"
                + $"{Environment.NewLine}    CONSTRAINT Unique_Record UNIQUE ([ContextID], [Table], [Sheet], [Row], [Column]))";
    }
}
