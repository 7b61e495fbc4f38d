/*
 * A counter that grows by one each time TrackProgress is called and is read through Progress.
 */
namespace GalveRia.RollForwardRelationship.Data
{
    public sealed class RollForwardRelationshipProgress
    {
        private int _progress;

        public int Progress => _progress;

        public void TrackProgress() => _progress++;
    }
}
