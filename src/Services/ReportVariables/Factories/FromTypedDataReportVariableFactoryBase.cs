/*
 * Adapts the untyped Create(object) path to a typed one: the sealed override casts the data to
 * TData and forwards it to the subclass's Initialize.
 */
using Data;
using EnsureThat;
using Services.ReportVariables.ValueProviders;

namespace Services.ReportVariables.Factories
{
    internal abstract class FromTypedDataReportVariableFactoryBase<TData> : ReportVariableFactoryWithParamsBase
    {
        //------------------------------------------------------------------------------------------
        #region Constructors

        protected FromTypedDataReportVariableFactoryBase(IIconSourceProvider iconSourceProvider)
            : base(iconSourceProvider)
        {
            // Nothing to do.
        }

        #endregion Constructors
        //------------------------------------------------------------------------------------------
        #region Methods

        protected sealed override void Initialize(ReportVariable reportVariable, object data)
        {
            // Create has already rejected null, so a failing cast here means the caller passed an
            // object of another type, and the cast throws InvalidCastException.
            Initialize(reportVariable, (TData)data);
        }

        protected abstract void Initialize(ReportVariable reportVariable, TData data);

        #endregion Methods
        //------------------------------------------------------------------------------------------
    }
}
