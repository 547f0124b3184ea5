/*
 * An exhibitor record for one event feature, stored through SQLite and filled from JSON. Logo puts
 * Utility.bucketName in front of relative paths when it is set. Files is kept in the strFile
 * column as JSON, because the list itself is marked Ignore for storage, while the JSON attributes
 * keep Files and drop strFile on the wire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace CalvaZo
{
    public class Exhibitor
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string AspNetUserId { get; set; }
        public bool IsAddUser { get; set; }
        public string AdminUserName { get; set; }
        public string Company { get; set; }
        public string Booth { get; set; }
        string _logo;
        public string Logo
        {
            get { return _logo; }
            set
            {
                _logo = value;
                // A value containing "http" is kept as given, and any other becomes
                // Utility.bucketName followed by the value, so logo.png gets the bucket prefix. A
                // null or empty value is stored unchanged.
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
        [Newtonsoft.Json.JsonIgnore]
        public string strFile { get; set; }
        [Newtonsoft.Json.JsonProperty]
        [Ignore]
        public List<Files> Files
        {
           
            get {
                // Reads prefer the JSON text, so a row loaded from SQLite with only strFile filled
                // still yields its files. Changes made to a returned list never reach strFile
                // unless the list is set again.
                if (!string.IsNullOrWhiteSpace(strFile))
                    return strFile.Deserialize<List<Files>>();
                else
                    return _file;
            }
            set {              
                    
                    // Setting the list keeps strFile and the backing field in step, so the next
                    // read and the next database write both see the same files.
                    strFile = Newtonsoft.Json.JsonConvert.SerializeObject(value);
                    _file = value;                

            }
        }
        List<Files> _file;
        public int? FollowCount { get; set; }
        public bool? IsFollowing { get; set; }
    }
    public class Files
    {
        public Files()
        {
        }
        public string Id { get; set; }
        public string Name { get; set; }
        public string fileName { get; set; }
        public string Title { get; set; }
    }
}
