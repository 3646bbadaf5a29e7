using System.Collections.Generic;
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// The event aggregator and commands every view model is wired through.
    /// </summary>
    public class Infrastructure_EventsCommandsTests
    {
        private readonly List<bool> _received = new List<bool>();

        private void OnNetworkChanged(bool connected)
        {
            _received.Add(connected);
        }

        [Fact]
        public void PublishedPayloadReachesSubscribersUntilUnsubscribed()
        {
            var aggregator = new EventAggregator();
            Assert.Same(aggregator.GetEvent<NetworkChangedEvent>(), aggregator.GetEvent<NetworkChangedEvent>());

            aggregator.GetEvent<NetworkChangedEvent>().Subscribe(OnNetworkChanged);
            aggregator.GetEvent<NetworkChangedEvent>().Publish(false);
            // Callers unsubscribe with a new delegate made from the same method group.
            aggregator.GetEvent<NetworkChangedEvent>().Unsubscribe(OnNetworkChanged);
            aggregator.GetEvent<NetworkChangedEvent>().Publish(true);

            Assert.Equal(new[] { false }, _received);
        }

        [Fact]
        public void CommandRunsItsActionOnlyWhenItCanExecute()
        {
            var runs = new List<object>();
            var allowed = false;
            var command = new Command("交易登录", p => runs.Add(p), p => allowed);

            Assert.False(command.CanExecute(null));
            command.Execute("ignored");
            allowed = true;
            Assert.True(command.CanExecute(null));
            command.Execute("run");

            Assert.Equal(new object[] { "run" }, runs);
        }

        [Fact]
        public void AutoClearCommandCannotRunAgainWhileRunning()
        {
            Command command = null;
            var canExecuteInside = true;
            command = new Command("创建云托管", p => canExecuteInside = command.CanExecute(null), null, true);

            command.Execute(null);

            Assert.False(canExecuteInside);
            Assert.True(command.CanExecute(null));
        }
    }
}
