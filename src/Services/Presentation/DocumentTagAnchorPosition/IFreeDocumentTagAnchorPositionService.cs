using Services.Presentation.Contracts;

namespace Services.Presentation.DocumentTagAnchorPosition
{
   /// <summary>
   /// Tag anchor selection in free-layout documents.
   /// </summary>
   internal interface IFreeDocumentTagAnchorPositionService : IDocumentTagAnchorPositionService
   {
   }
}
