using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Commands;
using Xunit;

namespace GalveRia.Tests.Common
{
    /// <summary>
    /// AsyncRelayCommand runs its asynchronous delegate only while CanExecute allows it, a
    /// parameter of the wrong type disables it instead of throwing, and a missing parameter runs it
    /// with the default value.
    /// </summary>
    public class AsyncRelayCommandTests
    {
        private readonly List<int> _executed = new List<int>();
        private bool _enabled = true;

        private Task RecordAsync(int value)
        {
            _executed.Add(value);
            return Task.FromResult(0);
        }

        private bool CanRecord(int value) => _enabled;

        [Fact]
        public async Task ExecutesOnlyWhileEnabled()
        {
            var command = new AsyncRelayCommand<int>(RecordAsync, CanRecord);

            await command.ExecuteAsync(1);
            _enabled = false;
            await command.ExecuteAsync(2);

            Assert.Equal(new[] { 1 }, _executed);
            Assert.False(command.CanExecute("not a number"));
        }

        [Fact]
        public void ExecuteWithoutParameterRunsWithTheDefaultValue()
        {
            var command = new AsyncRelayCommand<int>(RecordAsync, CanRecord);

            command.Execute(null);

            Assert.Equal(new[] { 0 }, _executed);
        }
    }
}
