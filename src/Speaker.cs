/*
 * Holds a speaker record that is both stored as a SQLite row and exchanged as JSON. Each
 * displayable text field has a base value and a "1" variant, and the [Ignore] Locale properties
 * choose between them by Utility.IsSecondLanguage without being stored. The Photo setter turns
 * bare file names into full image URLs as they are assigned. The file list travels in JSON through
 * Files, while the database keeps it as serialized text in strFile, so the two properties must
 * stay paired.
 */
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;
namespace CalvaZo
{
    public class Speaker
    {
        private string _photo;

        public Speaker()
        {
        }

        [PrimaryKey]
        public string Id { get; set; }

        public string AspNetUserId { get; set; }

        public bool IsAddUser { get; set; }

        public string FirstName { get; set; }

        public string FirstName1 { get; set; }

        /// <summary>
        /// Returns FirstName1 only when Utility.IsSecondLanguage is true and FirstName1 is
        /// non-empty; otherwise it returns FirstName, so a missing translation falls back to the
        /// base text. For example, with FirstName "Ana" and FirstName1 "", the result is "Ana" in
        /// both languages. The other Locale properties below follow the same rule.
        /// </summary>
        [Ignore]
        public string LocaleFirstName
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(this.FirstName1))
                    {
                        return this.FirstName1;
                    }
                    else
                    {
                        return this.FirstName;
                    }
                }
                else
                {
                    return this.FirstName;
                }
            }
        }

        public string LastName { get; set; }

        public string LastName1 { get; set; }

        [Ignore]
        public string LocaleLastName
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(this.LastName1))
                    {
                        return this.LastName1;
                    }
                    else
                    {
                        return this.LastName;
                    }
                }
                else
                {
                    return this.LastName;
                }
            }
        }

        public string Company { get; set; }

        public string Company1 { get; set; }

        [Ignore]
        public string LocaleCompany
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(this.Company1))
                    {
                        return this.Company1;
                    }
                    else
                    {
                        return this.Company;
                    }
                }
                else
                {
                    return this.Company;
                }
            }
        }

        public string Position { get; set; }

        public string Position1 { get; set; }

        [Ignore]
        public string LocalePosition
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(this.Position1))
                    {
                        return this.Position1;
                    }
                    else
                    {
                        return this.Position;
                    }
                }
                else
                {
                    return this.Position;
                }
            }
        }

        public string Description { get; set; }

        public string Description1 { get; set; }

        [Ignore]
        public string LocaleDescription
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(this.Description1))
                    {
                        return this.Description1;
                    }
                    else
                    {
                        return this.Description;
                    }
                }
                else
                {
                    return this.Description;
                }
            }
        }

        public string Photo
        {
            get
            {
                return _photo;
            }
            set
            {
                this._photo = value;
                // Normalization happens on assignment, not on read. A value with no "http"
                // substring, such as "p.jpg", gets the base image URL prepended. A value already
                // containing "http", including an https link or a previously prefixed value, is
                // kept, so reassigning the result does not double the prefix. Null and empty
                // values are stored unchanged.
                if (!string.IsNullOrEmpty(this._photo) && !(this._photo).Contains("http"))
                {
                    this._photo = string.Format("{0}{1}", "http://api.invitehub.example/images/", this._photo);
                }
            }
        }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Twitter { get; set; }

        public string Facebook { get; set; }

        public string GooglePlus { get; set; }

        public string LinkedIn { get; set; }

        public int EventId { get; set; }

        public int EventFeatureId { get; set; }

        /// <summary>
        /// Serialized JSON copy of the file list; it is stored as a SQLite column but left out of
        /// JSON payloads, the reverse of Files.
        /// </summary>
        [JsonIgnore]
        public string strFile { get; set; }

        private List<Files> _file;

        [JsonProperty]
        [Ignore]
        public List<Files> Files
        {
            get
            {
                // A non-blank strFile wins over _file, so lists loaded from the database are
                // rebuilt from the stored text; _file is returned only when strFile is null, empty
                // or whitespace.
                if (!string.IsNullOrWhiteSpace(strFile))
                {
                    return strFile.Deserialize<List<Files>>();
                }

                return _file;
            }
            set
            {
                // Keeps strFile in step with the list so that it is persisted; assigning null
                // stores the text "null", which is non-blank and so still routes the getter
                // through deserialization.
                strFile = JsonConvert.SerializeObject(value);
                _file = value;
            }
        }

        public int? FollowCount { get; set; }

        public bool? IsFollowing { get; set; }
    }
}
