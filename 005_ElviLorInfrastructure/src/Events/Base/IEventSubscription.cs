/*
 * Describes a subscription that carries a settable token and supplies a delegate taking an object
 * array.
 */
using System;

namespace ElviLor.Infrastructure.Events.Base
{
    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }
        Action<object[]> GetExecutionStrategy();
    }
}
