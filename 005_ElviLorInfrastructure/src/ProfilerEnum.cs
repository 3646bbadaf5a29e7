namespace ElviLor.Infrastructure
{
    /// <summary>
    /// 消息记录类型
    /// </summary>
    [System.Flags]
    public enum ProfilerEnum
    {
        //The AuditTrial event is used to record user actions
        AuditTrial = 0,
        //The Performance event is used to record some time difference
        Performance = 1,
        //The Memory event is used to track some memory's information
        Memory = 2,
        //All of the above
        All = Performance | Memory
    }
}
