/*
 * Asynchronously updates the order of a container's items, with a busy indicator supplied through
 * a separate setter.
 */
using System.Threading.Tasks;

using Common.Interfaces;
using Common.ServiceInfrastructure;

using DocumentSegments.ViewModels;

namespace DocumentSegments.Services
{
    internal interface IRaSegmentItemOrderUpdateService
    {
        Task UpdateContainerItemsOrderAsync(IRaSegmentItemContainerViewModel container);
        
        void SetBusyIndicator(IBusyIndicative busyIndicator);
    }
}
