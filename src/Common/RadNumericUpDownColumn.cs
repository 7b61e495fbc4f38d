/*
 * Defines a grid column that shows a bound number as label text and edits it with a
 * RadNumericUpDown. The display element binds one way to the column's DataMemberBinding path. The
 * edit element binds two way to the same path, updating the source on every change and turning
 * exceptions into validation errors. Minimum, maximum and editability come from the column's own
 * dependency properties, with bound defaults read from a RadNumericUpDown created at type
 * initialisation. CopyPropertiesFrom copies the column's Value after the base copy.
 */
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Telerik.Windows;
    using Telerik.Windows.Data;
    using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

    public class RadNumericUpDownColumn : GridViewBoundColumnBase
    {
        #region DefaultValues

        // See https://github.com/telerik/xaml-sdk/tree/master/GridView/CustomGridViewTypes
        private static readonly double MinimumDefaultValue = new RadNumericUpDown().Minimum;
        /// <summary>
        /// Like MinimumDefaultValue, this is taken from a throwaway control so the column's default
        /// bounds match RadNumericUpDown's own.
        /// </summary>
        private static readonly double MaximimDefaultValue = new RadNumericUpDown().Maximum;

        #endregion

        #region ValueProperty
        
        /// <summary>
        /// The column's own "Value": registered on the column, so that a RadNumericUpDown's Value
        /// in XAML still finds the control's property (a null default for a double threw).
        /// </summary>
        public static readonly DependencyProperty ValuePropertyy =
            DependencyProperty.Register("Value", typeof(double), typeof(RadNumericUpDownColumn),
            new PropertyMetadata(0d));

        /// <summary>
        /// Wrapper over ValuePropertyy. The cell element factories below never read it; it is only
        /// copied in CopyPropertiesFrom.
        /// </summary>
        public double NumericUpDownValue
        {
            get
            {
                return (double)this.GetValue(RadNumericUpDownColumn.ValuePropertyy);
            }
            set
            {
                this.SetValue(RadNumericUpDownColumn.ValuePropertyy, value);
            }
        }
        #endregion

        #region NumericUpAndDown_MinimumValueProperty

        /// <summary>
        /// Lower bound given to each new edit control. It defaults to RadNumericUpDown's own
        /// Minimum.
        /// </summary>
        public static DependencyProperty NumericUpAndDown_MinimumValueProperty =
                    DependencyProperty.Register("NumericUpAndDown_MinimumValue", typeof(double), typeof(RadNumericUpDown),
            new PropertyMetadata(MinimumDefaultValue));

        public double NumericUpAndDown_MinimumValue
        {
            get
            {
                return (double)this.GetValue(RadNumericUpDownColumn.NumericUpAndDown_MinimumValueProperty);
            }
            set
            {
                this.SetValue(RadNumericUpDownColumn.NumericUpAndDown_MinimumValueProperty, value);
            }
        }

        #endregion

        #region NumericUpAndDown_MaximumValueProperty

        /// <summary>
        /// Upper bound given to each new edit control in CreateCellEditElement.
        /// </summary>
        public static readonly DependencyProperty NumericUpAndDown_MaximumValueProperty =
            DependencyProperty.Register("NumericUpAndDown_MaximumValue", typeof(double), typeof(RadNumericUpDownColumn),
            new PropertyMetadata(MaximimDefaultValue));

        public double NumericUpAndDown_MaximumValue
        {
            get
            {
                return (double)this.GetValue(RadNumericUpDownColumn.NumericUpAndDown_MaximumValueProperty);
            }
            set
            {
                this.SetValue(RadNumericUpDownColumn.NumericUpAndDown_MaximumValueProperty, value);
            }
        }

        #endregion

        #region NumericUpAndDown_IsEdittableProperty

        /// <summary>
        /// Defaults to false, so the edit control gets IsEditable false unless this is set. The
        /// value is read once for each edit element created.
        /// </summary>
        public static DependencyProperty NumericUpAndDown_IsEdittableProperty =
            DependencyProperty.Register("NumericUpAndDown_IsEdittable", typeof(Boolean), typeof(RadNumericUpDown),
            new PropertyMetadata(false));


        public Boolean NumericUpAndDown_IsEdittable
        {
            get
            {
                return (Boolean)this.GetValue(RadNumericUpDownColumn.NumericUpAndDown_IsEdittableProperty);
            }
            set
            {
                this.SetValue(RadNumericUpDownColumn.NumericUpAndDown_IsEdittableProperty, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the display element: a Label whose Content follows the item one way through the
        /// DataMemberBinding path. The Binding has no Source, so it resolves against the inherited
        /// data context.
        /// </summary>
        public override FrameworkElement CreateCellElement(GridViewCell cell, object dataItem)
        {
            Telerik.Windows.Controls.Label textBlock = new Telerik.Windows.Controls.Label();
            Binding binding = new Binding(this.DataMemberBinding.Path.Path);
            binding.Mode = BindingMode.OneWay;
            textBlock.SetBinding(ContentControl.ContentProperty, binding);
            return textBlock;
        }

        /// <summary>
        /// Creates a fresh RadNumericUpDown for each edit, copying the column's bounds and
        /// editability. NumberDecimalDigits is forced to 0, so values display with no decimal
        /// places.
        /// </summary>
        public override FrameworkElement CreateCellEditElement(GridViewCell cell, object dataItem)
        {
            RadNumericUpDown radNumericUpDown = new RadNumericUpDown();

            // Tells the base column which property of the edit element carries the cell value.
            this.BindingTarget = RadNumericUpDown.ValueProperty;

            radNumericUpDown.Minimum = this.NumericUpAndDown_MinimumValue;
            radNumericUpDown.Maximum = this.NumericUpAndDown_MaximumValue;
            radNumericUpDown.IsEditable = this.NumericUpAndDown_IsEdittable;
            radNumericUpDown.NumberDecimalDigits = 0;

            Binding binding = this.CreateValueBinding();

            radNumericUpDown.SetBinding(RadNumericUpDown.ValueProperty, binding);

            return radNumericUpDown;
        }

        /// <summary>
        /// TwoWay with a PropertyChanged trigger pushes each spin or typed change to the item at
        /// once. ValidatesOnExceptions turns a throwing setter into a validation error, and
        /// NotifyOnValidationError raises the Validation.Error event for it.
        /// </summary>
        private Binding CreateValueBinding()
        {
            Binding valueBinding = new Binding();
            valueBinding.Mode = BindingMode.TwoWay;
            valueBinding.NotifyOnValidationError = true;
            valueBinding.ValidatesOnExceptions = true;
            valueBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            valueBinding.Path = new PropertyPath(this.DataMemberBinding.Path.Path);

            return valueBinding;
        }

        /// <summary>
        /// Runs the base copy first, then copies the column's own Value. A null source skips that
        /// extra copy.
        /// </summary>
        public override void CopyPropertiesFrom(GridViewColumn source)
        {
            base.CopyPropertiesFrom(source);

            if (source != null)
            {
                this.SetValue(RadNumericUpDownColumn.ValuePropertyy, source.GetValue(RadNumericUpDownColumn.ValuePropertyy));
            }
        }
        #endregion
    }
}
