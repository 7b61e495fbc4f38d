/*
 * Contract for a named user control that keeps its state in an IRatXmlSerializable object and
 * produces markup for printing.
 */
using Common.Interfaces;

namespace GalveRia.Interfaces
{
    public interface IEnhancedUserControl
    {
        void Save(IEnhancedUserControl enhancedUserControl, string name, IRatXmlSerializable dataToPersist);
        void Load(IRatXmlSerializable dataToPersist);
        string GetPrintMarkup();
        string Name { get; set; }
    }
}
