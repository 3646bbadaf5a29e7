namespace ElviLor.Infrastructure.Events.Base
{
    public enum ThreadOption
    {
        /// <summary>
        /// Specifies the event handler is called on same thread as the thread the events is raised on.
        /// </summary>
        PublisherThread,

        /// <summary>
        /// Specifies the event handler is called on the UI thread.  Make sure that no operations are pending prior to calling PublisherThread from a manually created thread.
        /// </summary>
        UIThread,

        /// <summary>
        /// Specifies the event handler is called on the application's thread pool.
        /// </summary>
        BackgroundThread
    } 
}
