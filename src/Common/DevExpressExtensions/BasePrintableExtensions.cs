/*
 * Opens print preview and print dialogs for a printable component, styled with the theme read from
 * the rich edit control. DevExpress members that these calls need are found by name through
 * reflection. The preview path wraps the component in a legacy link, builds a preview helper type
 * from that link and the theme, and asks the helper for a themed window, which is shown modally.
 * The print path calls a static Print overload of PrintHelper with the component and theme.
 */
using System;
using System.Windows;
using Common.Extensions;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraPrinting;

namespace Common.DevExpressExtensions
{
    public static class BasePrintableExtensions
    {
        public static void ShowPrintPreviewDialog(this IBasePrintable printableComponent, RichEditControl editor, string title, string fileName)
        {
            // The helper type is loaded by its full name from the assembly that holds PrintHelper,
            // so a rename there makes this fail at run time.
            object CreateLegacyLinkPreviewHelper(LegacyPrintableComponentLink link, string themeName)
                => Activator.CreateInstance(typeof(PrintHelper).Assembly.GetType("DevExpress.Xpf.Printing.Native.LegacyLinkPreviewHelper"), new object[] { link, themeName });

            // The method is matched by its exact parameter list (owner window, title, command bar
            // style), so an overload with other parameter types is not picked up.
            System.Reflection.MethodInfo GetCreatePreviewWindow(object linkPreviewHelper)
                => linkPreviewHelper.GetInstanceMethod(
                    "CreatePreviewWindow", new Type[] { typeof(Window), typeof(string), typeof(DevExpress.Xpf.DocumentViewer.CommandBarStyle) });

            // The link is disposed only after ShowDialog returns, so the preview helper built from
            // it stays usable while the modal window is open.
            using (var printableComponentLink = new LegacyPrintableComponentLink(printableComponent, fileName))
            {
                string themeName = (string)editor.GetValue(ThemeManager.ThemeNameProperty);
                object linkPreviewHelper = CreateLegacyLinkPreviewHelper(printableComponentLink, themeName);
                var createPreviewWindowMethod = GetCreatePreviewWindow(linkPreviewHelper);
                // The owner window comes from the editor's property named Window, read by
                // reflection.
                var parentWindow = editor.GetInstancePropertyValue<Window>("Window");
                var preview = (ThemedWindow)createPreviewWindowMethod.Invoke(
                    linkPreviewHelper, new object[] { parentWindow, title, DevExpress.Xpf.DocumentViewer.CommandBarStyle.Ribbon });
                preview.WindowState = WindowState.Maximized;
                preview.ControlBoxButtonSet = ControlBoxButtons.Close;
                preview.ShowInTaskbar = true;
                preview.ShowDialog();
            }
        }

        public static void ShowPrintDialog(this IBasePrintable printableComponent, RichEditControl editor)
        {
            string themeName = (string)editor.GetValue(ThemeManager.ThemeNameProperty);
            // The target is null because Print is looked up as a static method; the overload
            // taking an IBasePrintable and a theme name is selected.
            typeof(PrintHelper).GetStaticMethod("Print", new Type[] { typeof(IBasePrintable), typeof(string) })
                .Invoke(null, new object[] { printableComponent, themeName });
        }
    }
}
