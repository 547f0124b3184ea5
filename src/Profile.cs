/*
 * A user's profile with second-language copies of the first name, last name, position and company.
 * The Locale properties choose between each pair by Utility.IsSecondLanguage. ImagePath rewrites
 * the value it is given when set. Participant adds an id, an event and an update time to whatever
 * By carries, and it is stored under the Id primary key.
 */
using System;
using System.Linq;

using SQLite;

namespace CalvaZo
{
    public class Profile
    {
        string _imagePath;
        public string FirstName { get; set; }
        public string FirstName1 { get; set; }
        /// <summary>
        /// SQLite skips each Locale property. Each returns the suffixed value, such as FirstName1,
        /// only when the second language is on and that value is non-empty; otherwise it returns
        /// the primary value.
        /// </summary>
        [Ignore]
        public string LocaleFirstName
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(FirstName1))
                        return FirstName1;
                    else
                        return FirstName;
                }
                else
                    return FirstName;
            }
        }
        public string LastName { get; set; }
        public string LastName1 { get; set; }
        /// <summary>
        /// Uses the same fallback as LocaleFirstName, between LastName1 and LastName.
        /// </summary>
        [Ignore]
        public string LocaleLastName
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(LastName1))
                        return LastName1;
                    else
                        return LastName;
                }
                else
                    return LastName;
            }
        }
        public string Position { get; set; }
        public string Position1 { get; set; }
        /// <summary>
        /// Uses the same fallback, between Position1 and Position.
        /// </summary>
        [Ignore]
        public string LocalePosition
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(Position1))
                        return Position1;
                    else
                        return Position;
                }
                else
                    return Position;
            }
        }
        public string Company { get; set; }
        public string Company1 { get; set; }
        /// <summary>
        /// Uses the same fallback, between Company1 and Company.
        /// </summary>
        [Ignore]
        public string LocaleCompany
        {
            get
            {
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(Company1))
                        return Company1;
                    else
                        return Company;
                }
                else
                    return Company;
            }
        }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                _imagePath = value;
                // Setting the value follows three cases. A value containing
                // Utility.byteArrayPrefix has every occurrence of it removed; otherwise a value
                // without "http" gets Utility.bucketName in front; otherwise it is kept as given.
                // Null or empty is stored unchanged.
                if (!string.IsNullOrEmpty(_imagePath))
                {
                    // The prefix check runs first, so a value holding both the prefix and "http"
                    // is only stripped and never given the bucket name.
                    if (_imagePath.Contains(Utility.byteArrayPrefix))
                        _imagePath = _imagePath.Replace(Utility.byteArrayPrefix, string.Empty);
                    else
                    {
                        if (!_imagePath.Contains("http"))
                            _imagePath = string.Format("{0}{1}", Utility.bucketName, _imagePath);
                    }
                }
            }
        }
        public string TwitterUsername { get; set; }
        public string InstagramUrl { get; set; }
        public string LinkedUrl { get; set; }
        public string FacebookUrl { get; set; }
        public string WebsiteUrl { get; set; }
        public string GooglePlus { get; set; }
        public string PhoneNumber { get; set; }
        public bool ReceivePush { get; set; }
        public bool SoundNotification { get; set; }        
        public int FollowCount { get; set; }
        public int FollowingCount { get; set; }

    }

    public class Participant: By
    {
        public Participant()
        {
        }
        /// <summary>
        /// Rows are keyed by Id alone, so the same Id under two different EventId values maps to a
        /// single row.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }
        public DateTime UpdatedDate { get; set; }
        public int EventId { get; set; }       
    }
}
