/*
 * Pairs a sheet label with an Excel scope type to describe where a named range applies.
 * PropertyChanged is raised on every set of either property, whether or not the value changed. The
 * two static methods map between a scope object and a plain sheet label: an empty label stands for
 * the workbook scope, and a non-empty one for the sheet scope of that name.
 */
using Common.Helpers;

using Kent.Boogaart.HelperTrinity.Extensions;

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Common
{
    /// <summary>
    /// It is used to capture Excel Named Range Scope. 
    /// </summary>
    public class NamedRangeScope : INotifyPropertyChanged
    {
        private string _label;
        private ExcelHelper.ExcelScopeType _scope;

        /// <summary>
        /// Gets or sets the Label/Name of the sheet.
        /// </summary>
        public string Label
        {
            get { return _label; }
            set { _label = value; this.PropertyChanged.Raise(this, new PropertyChangedEventArgs(nameof(Label))); }
        }

        /// <summary>
        /// Gets or sets the Excel scope type.
        /// </summary>
        public ExcelHelper.ExcelScopeType Scope
        {
            get { return _scope; }
            set { _scope = value; this.PropertyChanged.Raise(this, new PropertyChangedEventArgs(nameof(Scope))); 
            }
        }

        public static NamedRangeScope ConvertToScope(string scopeSheetLabel, ObservableCollection<NamedRangeScope> scopes)
        {
            // A non-empty label picks the first Sheet scope with exactly that label, such as
            // "Sheet1", and yields null if there is none. An empty or null label picks the first
            // WorkBook scope.
            if (scopes != null)
            {
                if (!String.IsNullOrEmpty(scopeSheetLabel))
                {
                    return
                        scopes.Where(scop => scop.Label == scopeSheetLabel && scop.Scope == ExcelHelper.ExcelScopeType.Sheet)
                            .FirstOrDefault();
                }

                return scopes.Where(scop => scop.Scope == ExcelHelper.ExcelScopeType.WorkBook).FirstOrDefault();
            }

            return null;
        }

        public static string ConvertFromScope(NamedRangeScope value)
        {
            var result = string.Empty;

            // Workbook scopes and null both map to an empty string, so ConvertToScope on the
            // result finds the workbook entry again.
            if (value != null && value.Scope == ExcelHelper.ExcelScopeType.Sheet)
            {
                result = value.Label;
            }

            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
