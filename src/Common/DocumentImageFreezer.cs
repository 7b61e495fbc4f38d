using System.Collections.Generic;
using System.Linq;

using Common;

using Telerik.Windows;
using Telerik.Windows.Documents.Model;
using EnsureThat;

namespace Common
{
    /// <summary>
    /// This is a helper class for Document Image Freezing.
    /// </summary>
    public class DocumentImageFreezer : IDocumentImageFreezer
    {
        /// <summary>
        /// This method searches the document and for each image inside the document it invokes the Freeze method on the ImageSource property.
        /// </summary>
        /// <param name="document">The document.</param>
        public void FreezeDocumentImages(RadDocument document)
        {
            // Every image source in the document is frozen so it can be shared across threads.
            Ensure.That(document, nameof(document)).IsNotNull();

            // Floating images are reached through their ImageInline; images inside floating blocks
            // may also appear in the inline enumeration and get frozen twice.
            List<FloatingImageBlock> floatingImageBlocks = document.EnumerateAllChildrenOfType<FloatingImageBlock>().ToList();

            List<ImageInline> inlineImages = document.EnumerateAllChildrenOfType<ImageInline>().ToList();

            foreach (FloatingImageBlock floatingImageBlock in floatingImageBlocks)
            {
                floatingImageBlock.ImageInline.ImageSource.Freeze();
            }

            foreach (ImageInline inlineImage in inlineImages)
            {
                inlineImage.ImageSource.Freeze();
            }
        }
    }
}
