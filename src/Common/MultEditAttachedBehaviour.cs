/*
 * Lets a RadGridView copy a committed cell edit to the other selected rows. Setting
 * EnableMultiEdit on a grid subscribes or unsubscribes OnGridViewCellEditEnded from that grid's
 * CellEditEnded event. On a commit in a selected row, the handler takes the new value, or reads it
 * back from the edited item through the column's binding path, and writes it into the same column
 * of every other selected item. It then forces a layout pass and rebinds the grid. A bulk update
 * manager attached to the application's main window, not to the grid, is suspended around the copy
 * loop when the grid's EnableBulkUpdate is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Controls;
using Common.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using Telerik.Windows.Controls.GridView;
using System.Diagnostics;

using log4net;

namespace Common
{
    /// <summary>
    /// Holds no per-grid state of its own: everything lives in the attached property values on each
    /// DependencyObject, and the only static field is the logger.
    /// </summary>
    public static class MultEditAttachedBehaviour
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(MultEditAttachedBehaviour));

        /// <summary>
        /// The edit handler reads this from Application.Current.MainWindow, not from the grid. A
        /// null value, the default, skips the suspend and resume steps.
        /// </summary>
        public static readonly DependencyProperty BulkUpdateManagerProperty =
            DependencyProperty.RegisterAttached("BulkUpdateManager", typeof(IBulkUpdateManager), typeof(MultEditAttachedBehaviour),
                                                    new UIPropertyMetadata(null));

        /// <summary>
        /// Only its change callback matters. True subscribes the grid to CellEditEnded and false
        /// unsubscribes it.
        /// </summary>
        public static readonly DependencyProperty EnableMultiEditProperty =
            DependencyProperty.RegisterAttached("EnableMultiEdit", typeof(bool), typeof(MultEditAttachedBehaviour),
                                                    new UIPropertyMetadata(false, OnEnableMultiEditPropertyChanged));

        /// <summary>
        /// Read on the grid itself and defaults to true. It only decides whether the main window's
        /// bulk update manager is suspended and resumed around the copy.
        /// </summary>
        public static readonly DependencyProperty EnableBulkUpdateProperty =
        DependencyProperty.RegisterAttached("EnableBulkUpdate", typeof(bool), typeof(MultEditAttachedBehaviour),
                                                new UIPropertyMetadata(true));

        public static IBulkUpdateManager GetBulkUpdateManager(DependencyObject obj)
        {
            return (IBulkUpdateManager)obj.GetValue(BulkUpdateManagerProperty);
        }

        public static void SetBulkUpdateManager(DependencyObject obj, IBulkUpdateManager value)
        {
            obj.SetValue(BulkUpdateManagerProperty, value);
        }

        public static bool GetEnableMultiEdit(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableMultiEditProperty);
        }

        public static void SetEnableMultiEdit(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableMultiEditProperty, value);
        }

        public static bool GetEnableBulkUpdate(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableBulkUpdateProperty);
        }

        public static void SetEnableBulkUpdate(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableBulkUpdateProperty, value);
        }

        /// <summary>
        /// Targets that are not a RadGridView are ignored. WPF calls this only when the value
        /// actually changes, so each switch adds or removes exactly one subscription.
        /// </summary>
        private static void OnEnableMultiEditPropertyChanged(DependencyObject dpo, DependencyPropertyChangedEventArgs args)
        {
            var control = dpo as RadGridView;
            if (control != null)
            {
                if ((bool)args.NewValue)
                    control.CellEditEnded += OnGridViewCellEditEnded;
                else
                    control.CellEditEnded -= OnGridViewCellEditEnded;
            }
        }

        private static void OnGridViewCellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            _log.DebugFormat("OnGridViewCellEditEnded() - Entered");

            // Cancelled edits skip both the copy and the Rebind.
            if (e.EditAction == GridViewEditAction.Commit)
            {
                var control = (RadGridView)sender;
                // Only an edit in a selected row is fanned out. An edit in an unselected row still
                // reaches the Rebind below.
                if (((e.Cell.ParentRow as RadRowItem).IsSelected))
                {
                    // if new data is not available try and get it from parent
                    object cellValue = e.NewData;
                    // When NewData is null, the value is read back from the edited item by its
                    // binding path. If that is also null nothing is copied, so null is never
                    // spread to other rows.
                    if (cellValue == null)
                        cellValue = GetBoundValue((e.Cell.ParentRow as RadRowItem).Item.GetType(), e.Cell.DataColumn.DataMemberBinding.Path.Path
                        , (e.Cell.ParentRow as RadRowItem).Item);

                    if (cellValue != null)
                    {

                        // Takes a snapshot of the selection before any writes, so the set of items
                        // updated is fixed before the loop starts.
                        List<object> dataContexts = control.SelectedItems.ToList();

                        _log.DebugFormat("{0} items to update", dataContexts.Count);

                        Stopwatch outerStopWatch = new Stopwatch();
                        outerStopWatch.Start();

                        // With no main window the handler returns here, skipping the copy loop,
                        // the timing logs and the Rebind.
                        if (Application.Current.MainWindow == null)
                            return;
                        var bulkUpdateManager = GetBulkUpdateManager(Application.Current.MainWindow);

                        // Suspending before the loop and resuming after UpdateLayout uses the same
                        // two conditions, so every suspend is matched by a resume on the normal
                        // path.
                        if (GetEnableBulkUpdate(control) && bulkUpdateManager != null)
                        {
                            bulkUpdateManager.SuspendBulkChangeEvents();
                        }

                        dataContexts.ForEach((dataContext) =>
                       {
                           // The edited row already holds the value, so it is skipped; the
                           // comparison is by reference.
                           if (dataContext != (e.Cell.ParentRow as RadRowItem).Item)
                           {
                               _log.DebugFormat("Item {0} start update", dataContexts.IndexOf(dataContext));

                               Stopwatch innerStopWatch = new Stopwatch();
                               innerStopWatch.Start();

                               // PromptOnChange is switched off for the write so a validating item
                               // does not prompt once per row. It is set back to true afterwards
                               // whatever its earlier value was.
                               if (dataContext is IRowValidator)
                               {
                                   (dataContext as IRowValidator).PromptOnChange = false;
                               }

                               // Writes through the edited cell's column, so each item gets the
                               // value at the same member the user edited.
                               Common.Helpers.GridViewHelper.SetUnderlyingValue(e.Cell.DataColumn, dataContext, cellValue);

                               if (dataContext is IRowValidator)
                               {
                                   (dataContext as IRowValidator).PromptOnChange = true;
                               }

                               innerStopWatch.Stop();
                               _log.DebugFormat("Item {0} completed update in {1}ms", dataContexts.IndexOf(dataContext), innerStopWatch.ElapsedMilliseconds);
                           }
                       });

                        Stopwatch forceUILayoutstopWatch = new Stopwatch();
                        forceUILayoutstopWatch.Start();

                        // Forces the layout pass synchronously, so its cost lands inside this
                        // stopwatch.
                        control.UpdateLayout();

                        forceUILayoutstopWatch.Stop();
                        _log.DebugFormat("UI updated in {0}ms", forceUILayoutstopWatch.ElapsedMilliseconds);

                        outerStopWatch.Stop();
                        _log.DebugFormat("Total time taken : {0}ms", outerStopWatch.ElapsedMilliseconds);

                        if (GetEnableBulkUpdate(control) && bulkUpdateManager != null)
                        {
                            bulkUpdateManager.ResumeBulkChangeEvents();
                        }
                    }
                }

                // Runs for every committed edit, whether or not any items were copied.
                control.Rebind(); // this line is necessary - otherwise rows do not update

            }

            _log.DebugFormat("OnGridViewCellEditEnded() - Exited");
        }

        /// <summary>
        /// Reads the value at propertyPath by reflection. For "A.B" on item x it gets x.A, then B
        /// on the runtime type of that result. A component with no matching public property is
        /// skipped, leaving the walk on the current object, and a null along the way ends it with
        /// null. Only a plain name falls back to the IDynamicAccess indexer when the type has no
        /// such property.
        /// </summary>
        private static object GetBoundValue(Type type, string propertyPath, object value)
        {
            object bindingValue = null;
            PropertyInfo pinfo = null;

            if (propertyPath.Contains("."))
            {
                string[] components = propertyPath.Split('.');

                Type currentType = type;
                object currentValue = value;

                foreach (string component in components)
                {

                    PropertyInfo componentProperty = currentType.GetProperty(component);
                    if (componentProperty != null)
                    {
                        currentValue = componentProperty.GetValue(currentValue, null);
                        if (currentValue == null)
                            break;
                        // Uses the runtime type of the value rather than the declared property
                        // type, so properties declared on derived types are found.
                        currentType = currentValue.GetType();
                    }
                }

                if (currentValue != null)
                {

                    bindingValue = currentValue;
                }


            }
            else
            {
                pinfo = type.GetProperty(propertyPath);
                if (pinfo != null)
                {

                    bindingValue = pinfo.GetValue(value, null);
                }
                else
                {
                    // If the property name is not found then it may be a dynamic setter/getter
                    var dynamicValue = value as IDynamicAccess;
                    if (dynamicValue != null)
                    {
                        return dynamicValue[propertyPath];
                    }
                }
            }

            return bindingValue;
        }

        /// <summary>
        /// Write-side counterpart of GetBoundValue. Every component but the last is read to reach
        /// the owning object, and then the last component's property is set on it; for "A.B" on x
        /// it reads x.A and sets B there. A plain name with no matching property is ignored.
        /// </summary>
        private static void SetBoundValue(Type type, string propertyPath, object targetObject, object value)
        {
            PropertyInfo pinfo = null;

            if (propertyPath.Contains("."))
            {
                string[] components = propertyPath.Split('.');

                Type currentType = type;
                object currentObject = targetObject;

                PropertyInfo objPinfo = null;
                foreach (string component in components)
                {

                    objPinfo = currentType.GetProperty(component);
                    if (objPinfo != null)
                    {
                        // Only components before the last are followed. The last component's
                        // PropertyInfo stays in objPinfo for the set below.
                        if (components.ToList().IndexOf(component) != components.Length - 1)
                        {
                            currentObject = objPinfo.GetValue(currentObject, null);
                            currentType = currentObject.GetType();
                        }

                    }
                }

                objPinfo.SetValue(currentObject, value, null);
            }
            else
            {
                pinfo = type.GetProperty(propertyPath);
                if (pinfo != null)
                {
                    pinfo.SetValue(targetObject, value, null);
                }
            }
        }
    }
}
