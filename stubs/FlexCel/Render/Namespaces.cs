// Stands in for FlexCel's renderer (FlexCel.Render) and PDF writer (FlexCel.Pdf). The parts name
// these namespaces in usings but call none of their types, so each holds only a marker.
namespace FlexCel.Render
{
    internal static class NamespaceMarker
    {
    }
}

namespace FlexCel.Pdf
{
    internal static class NamespaceMarker
    {
    }
}
