/*
 * Album record stored as a row in a local SQLite table keyed by Id and exchanged as JSON. Its
 * display name depends on the current language, and its photo list is kept as a JSON string
 * column.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace CalvaZo
{
    public class Albums
    {
        [JsonIgnore]
        private List<Images> _photos;
        private string _name;
        public Albums()
        {

        }

        [PrimaryKey]
        public string Id { get; set; }

        /// <summary>
        /// Returns Name1 whenever Utility.IsSecondLanguage is set. The setter also fills Name1
        /// while it is still null, so until Name1 is set on its own, both languages show the same
        /// name.
        /// </summary>
        public string Name
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    return Name1;
                }
                else
                {
                    return _name;
                }
            }
             set { _name = value; if (Name1 == null) Name1 = value; }
        }
        public string Name1 { get; set; }
        public string CoverPhoto { get; set; }
        [JsonIgnore]
        public string strPhotos { get; set; }
        [JsonProperty]
        [Ignore]
        public List<Images> Photos
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(strPhotos))
                {
                    return strPhotos.Deserialize<List<Images>>();
                }
                else
                {
                    return _photos;
                }
            }
            set
            {
                strPhotos = JsonConvert.SerializeObject(value);
                _photos = value;
            }
        }
    }

    public class Images
    {
        public Images() { }

        public string Id { get; set; }
        public string Title { get; set; }
        public string Title1 { get; set; }
        public string Photo { get; set; }
    }
}
