/*
 * Subscription actions: subscribe to one item, unsubscribe from one item, or unsubscribe from all.
 */
namespace ElviLor.Infrastructure.Models
{
    public enum SubscribeEventType
    {
        SingleSubscribe,

        SingleUnSubscribe,

        AllUnSubscribe

    }
}
