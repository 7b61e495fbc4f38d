/*
 * Maps an 11124 cell text value to IHfmCellTextLabelResult, taking the label as Name and the text
 * as Value, both copied once at construction.
 */
using EnsureThat;
using HFM.Data.Interfaces;
using CellTextValue = HFM.Hfm11124WebService.cellTextValue;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124CellTextLabelResultProxy : IHfmCellTextLabelResult
    {
        public Hfm11124CellTextLabelResultProxy(CellTextValue instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();


            Name = instance.label;
            Value = instance.text;
        }



        public string Name
        { get; }

        public string Value
        { get; }

    }
}
