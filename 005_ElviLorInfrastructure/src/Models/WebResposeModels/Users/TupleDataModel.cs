namespace ElviLor.Infrastructure.Models.WebResposeModels.Users
{
    using System;

    /// <summary>
    /// Response carrying a single untyped string row of one or two strings.
    /// </summary>
    public class TupleDataModel : WebResposeBaseModel
    {
        public Tuple<string> Data1 { get; set; }

        public Tuple<string, string> Data2 { get; set; }
    }
}
