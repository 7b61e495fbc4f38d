/*
 * Calls the model's ToggleAllFieldCodes and EnsureImageLoadComplete methods by name through the
 * GetInstanceMethod helper, passing arguments as an object array.
 */
using Common.Extensions;
using DevExpress.XtraRichEdit.Model;

namespace Common.DevExpressExtensions
{
    public static class DocumentModelExtensions
    {
        public static void ToggleAllFieldCodes(this DocumentModel documentModel, bool shouldShowCodes)
        {
            // The typeof(bool) argument selects the overload that takes one bool.
            documentModel.GetInstanceMethod("ToggleAllFieldCodes", typeof(bool)).Invoke(documentModel, new object[] { shouldShowCodes });
        }

        public static void EnsureImageLoadComplete(this DocumentModel documentModel)
        {
            documentModel.GetInstanceMethod("EnsureImageLoadComplete").Invoke(documentModel, new object[0]);
        }
    }
}
