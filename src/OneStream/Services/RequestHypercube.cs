/*
 * Builds, for a set of data objects, one axis per connection dimension holding the labels those
 * objects use, and reports whether the request fits a buffer.
 */
using Data;
using OneStream.Models;
using System.Collections.Generic;
using System.Linq;

namespace OneStream.Services
{
    public sealed class RequestHypercube
    {
        private readonly List<RequestDimension> _axes = new List<RequestDimension>();

        public IReadOnlyList<RequestDimension> Axes => _axes;

        public void Add(RequestDimension axis)
        {
            _axes.Add(axis);
        }

        /// <summary>
        /// True only when each axis is a filter dimension or has one distinct member; a hypercube
        /// with no axes also returns true.
        /// </summary>
        public bool DoesSupportBuffer() => Axes.All(axis => axis.Dimension.IsFilter || axis.MemberCount == 1);

        public static RequestHypercube Parse(IReadOnlyCollection<IGenericDataObject> dataObjects, OneStreamDataConnection connection)
        {
            RequestHypercube hypercube = new RequestHypercube();
            foreach (OneStreamDimension dimension in connection.GetDimensions())
            {
                RequestDimension axis = new RequestDimension(dimension);
                axis.AddRange(dataObjects.Select(d => GetMemberValue(dimension, d)));
                hypercube.Add(axis);
            }

            return hypercube;
        }

        private static string GetMemberValue(OneStreamDimension dimension, IGenericDataObject dataObject) => dimension.GetLabel(dataObject);
    }
}
