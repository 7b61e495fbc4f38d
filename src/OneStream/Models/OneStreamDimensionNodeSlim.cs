/*
 * A dimension node for the shared tree model, bound to one OneStream dimension. Only the Account
 * dimension can create an adaptor, and setting a code writes it into that dimension on the data
 * object.
 */
using Data;
using DataAdaptors.Common.Models;

namespace OneStream.Models
{
    public sealed class OneStreamDimensionNodeSlim : DimensionNodeSlimBase
    {
        public OneStreamDimensionNodeSlim(OneStreamDimension dimension)
        {
            Dimension = dimension;
        }

        public OneStreamDimension Dimension { get; }

        public override bool CanCreateAdaptor => Dimension == OneStreamDimension.Account;

        public override DataAdaptorInfo AdaptorInfo => OneStreamDataAdaptor.Info;

        public override void SetCode(IGenericDataObject dataObject, string code)
        {
            Dimension.Set(dataObject, code);
        }
    }
}
