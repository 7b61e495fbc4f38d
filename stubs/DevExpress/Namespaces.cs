// Stands in for DevExpress: namespaces that the parts import (each needs one type to exist in a
// referenced assembly) but of which they use no type. The marker types are internal.
namespace DevExpress.Utils.Drawing { internal static class NamespaceMarker { } }
namespace DevExpress.Utils.Graphics { internal static class NamespaceMarker { } }
namespace DevExpress.XtraRichEdit.Localization { internal static class NamespaceMarker { } }
namespace DevExpress.XtraSpellChecker.Localization { internal static class NamespaceMarker { } }
namespace DevExpress.XtraRichEdit.Keyboard { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.RichEdit.Import.Rtf { internal static class NamespaceMarker { } }
namespace DevExpress.Xpf.Core.Native.SplashScreen { internal static class NamespaceMarker { } }
namespace DevExpress.XtraRichEdit.Model.History { internal static class NamespaceMarker { } }
namespace DevExpress.XtraRichEdit.API.Behaviors { internal static class NamespaceMarker { } }
namespace DevExpress.XtraRichEdit.API.Internal { internal static class NamespaceMarker { } }
namespace DevExpress.XtraPrinting.Export.Web { internal static class NamespaceMarker { } }
namespace DevExpress.Office.Model { internal static class NamespaceMarker { } }
