/*
 * Declares a block export taking a content-writing action, a container and a page-body flag.
 */
using System;

namespace FormatProviders.Xbrl.Export.InlineXbrl
{
    internal interface IBlockExporter
    {
        void ExportBlock(Action exportBlock, object blockContainer, bool isPageBody);
    }
}
