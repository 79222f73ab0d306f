using Core.Server;
using Newtonsoft.Json;

namespace UnitySlot
{
    /// <summary>
    /// One slot of the hall's list, from the variables file or the server's list; stored in the
    /// prefs with its download state.
    /// </summary>
    public class SlotInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public int MinLevel { get; set; }

        public bool ComingSoon { get; set; }

        public bool NewSlot { get; set; }

        public bool UpdateSlot { get; set; }

        public bool IsStartDownload { get; set; }

        public bool IsFinishDownload { get; set; }

        /// <summary>
        /// The bundle's version in the server's list.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Free space, in bytes, the download needs.
        /// </summary>
        public long NeedSize { get; set; }

        /// <summary>
        /// Size of the slot's bundle in bytes.
        /// </summary>
        public double SlotSize { get; set; }

        /// <summary>
        /// The bundle lies under the slots address that the server names (FtpUrl).
        /// </summary>
        [JsonIgnore]
        public string URL
        {
            get { return SessionData.Instance.FtpUrl + Id + ".unity3d"; }
        }
    }
}
