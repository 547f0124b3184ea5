/*
 * Holds one activity-feed entry as a plain SQLite row keyed by the string Id, with text fields for
 * content and media links and integer counters; it has no behavior of its own.
 */
using SQLite;

namespace CalvaZo
{
    public class ActivityModel
    {
        public ActivityModel()
        {
        }

        [PrimaryKey]
        public string Id { get; set; }

        public string Name { get; set; }

        public string Designation { get; set; }

        public string Comment { get; set; }

        public string DpUrl { get; set; }

        public string BannerUrl { get; set; }

        public string EventCode { get; set; }

        public string PostTime { get; set; }

        public string ApplicationID { get; set; }

        public int CommentCnt { get; set; }

        public int Like { get; set; }

        public int Share { get; set; }
    }
}
