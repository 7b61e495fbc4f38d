/*
 * Cloneable object that round-trips through XML text with GetXml and LoadXml.
 */
using System;

namespace Common.Interfaces
{
    public interface IRatXmlSerializable : ICloneable
    {
        string GetXml();

        void LoadXml(string xml);

    }
}
