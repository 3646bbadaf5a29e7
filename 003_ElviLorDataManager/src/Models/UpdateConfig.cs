/*
 * Holds version and update settings, stamping SaveTime with local time when created and on each
 * UpdateTime call.
 */
using System;

namespace ElviLor.DataManager.Models
{
    public class UpdateConfig
    {
        public string CurrentVersion { get; set; }

        public DateTime SaveTime { get; set; }


        public string LastVersion { get; set; }

        public string UpdateUrl { get; set; }

        public string FilePath { get; set; }

        public UpdateConfig()
        {

            this.SaveTime = DateTime.Now;
        }

        /// <summary>
        /// Call before saving to refresh SaveTime; nothing else changes it.
        /// </summary>
        public void UpdateTime()
        {
            this.SaveTime = DateTime.Now;
        }



    }
}
