using System;
using SQLite;
namespace CalvaZo
{
    /// <summary>
    /// Sponsor as sent by the API and cached in SQLite; like an exhibitor, with the level it is
    /// listed under and its rank within it.
    /// </summary>
    public class Sponsor
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string AspNetUserId { get; set; }
        public string Company { get; set; }
        string _logo;
        public string Logo
        {
            get { return _logo; }
            set
            {
                _logo = value;
                if (!string.IsNullOrEmpty(_logo))
                {
                    if (!_logo.Contains("http"))
                        _logo = string.Format("{0}{1}", Utility.bucketName, _logo);
                }
            }
        }
        public string Profile { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Twitter { get; set; }
        public string Facebook { get; set; }
        public string GooglePlus { get; set; }
        public string LinkedIn { get; set; }
        public int EventId { get; set; }
        public int EventFeatureId { get; set; }
        public int Rank { get; set; }
        public string LevelName { get; set; }
        public string LevelName1 { get; set; }

        /// <summary>
        /// Not stored; the level in the second language when one is set.
        /// </summary>
        [Ignore]
        public string LocaleLevelName
        {
            get
            {
                if (Utility.IsSecondLanguage && !string.IsNullOrEmpty(LevelName1))
                    return LevelName1;
                return LevelName;
            }
        }
        public bool IsFollowing { get; set; }
    }
}
