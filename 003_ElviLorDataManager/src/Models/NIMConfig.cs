/*
 * Holds the data for an IM configuration result: a numeric code and a message, plus a nested Data
 * object that groups a Staff entry, an IMAccount with username, password and avatar, and an app id
 * and key, an enable flag and a tips string.
 */
using ElviLor.Infrastructure.Models;

namespace ElviLor.DataManager.Models
{
    public class NIMConfig
    {
        public int code { get; set; }
        public string msg { get; set; }
        public Data data { get; set; }

        public class Data
        {


            public Staff staff { get; set; }


            /// <summary>
            /// Typed by the nested IMAccount class declared below, not by any type from the
            /// imported namespace.
            /// </summary>
            public IMAccount ImAccount { get; set; }


            public int appId { get; set; }



            public string appKey { get; set; }


            public bool enable { get; set; }


            public string tips { get; set; }
        }



        public class Staff
        {



            public string imAccount { get; set; }


            public string nickname { get; set; }
        }


        public class IMAccount
        {


            public string username { get; set; }


            public string password { get; set; }


            public string avatar { get; set; }
        }
    }
}
