/*
 * Pairs a member script key with the cell value a buffer read returned for it.
 */
namespace OneStream.Models
{
    public sealed class BufferValue
    {
        public string MemberScript { get; set; }

        public object CellValue { get; set; }
    }
}
