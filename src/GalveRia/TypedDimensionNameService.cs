using EnsureThat;
using Controls.TableEditor.Interfaces;

namespace GalveRia
{
    /// <summary>
    /// Implementatio of ITypedDimensionNameService to be consumed buy Controls.TableEditor.DLL
    /// </summary>
    internal sealed class TypedDimensionNameService : ITypedDimensionNameService
    {
        /// <summary>
        /// This adapter holds no state of its own; each lookup goes through to the editor view
        /// model passed in.
        /// </summary>
        private readonly TablesDocumentEditorViewModel _tablesDocumentEditor;

        /// <summary>
        /// Constructor
        /// </summary>
        public TypedDimensionNameService(TablesDocumentEditorViewModel tablesDocumentEditor)
        {
            // The argument is not checked here, so a null editor fails only when a name is first
            // requested.
            _tablesDocumentEditor = tablesDocumentEditor;
        }

        /// <summary>
        /// Implements the method with the same name as the ITypedDimensionNameService interface.
        /// </summary>
        public string GetTypedDimensionName(string typedDimensionId)
        {
            return _tablesDocumentEditor.GetTypedDimensionName(typedDimensionId);
        }
    }
}
