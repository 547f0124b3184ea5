/*
 * Defines the session, track and user-session records that are stored in SQLite and exchanged as
 * JSON. Each nested object lives in a string column: setting the object property serializes it
 * into that column. Reading the property deserializes from the column whenever the column is
 * non-blank. Speakers are stored only as comma-joined ids, and the speaker rows themselves are
 * saved and looked up through SQLClient.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using SQLite;
using System.Linq;

namespace CalvaZo
{

    public class Session
	{
		/// <summary>
		/// Fallback values, returned by the object properties only while their string column is
		/// blank.
		/// </summary>
		UserSession _UserSession;
		Track _track;
		List<Files> _file;
        public Session()
        {
        }

        [PrimaryKey]
        public string Id { get; set; }
        public string Title { get; set; }
        public string Title1 { get; set; }

        [Ignore]
        public string LocaleTitle
        {
            get
            {
                // In second-language mode Title1 wins unless it is null or empty, so a Title1 of
                // "" falls back to Title.
                if (Utility.IsSecondLanguage)
                {
                    if (!string.IsNullOrEmpty(Title1))
                        return Title1;
                    else
                        return Title;
                }
                else
                    return Title;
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
                    if (!string.IsNullOrEmpty(Description1))
                        return Description1;
                    else
                        return Description;
                }
                else
                    return Description;
            }
        }
        public string Location{get;set;}
		public int EventId { get; set; }
		public int EventFeatureId { get; set; }
		public int Option { get; set; }
		public TimeSpan StartTime { get; set; }
		public TimeSpan EndTime { get; set; }
		public DateTime SessionDate { get; set; }
		public float Rating { get; set; }
		public float RatingCount { get; set; }
		/// <summary>
		/// This column is what SQLite persists, and it is left out of JSON, where the object form
		/// is sent instead.
		/// </summary>
		[JsonIgnore]
		public string strUserSession {get;set;}
		[JsonProperty]
		[Ignore]
		public UserSession UserSession
		{
			get
			{
				// A non-blank column takes priority over the field, so a session loaded from the
				// database gets its object back from the stored text.
				if (!String.IsNullOrWhiteSpace(strUserSession))
					return Extensions.Deserialize<UserSession>(strUserSession);
				else
					return _UserSession;
			}
			set
			{
				// The column is written before the field. Assigning null stores the text "null",
				// which is non-blank, so later reads go through Extensions.Deserialize rather than
				// the field.
				strUserSession = JsonConvert.SerializeObject(value);
				_UserSession = value;
			}
		}
		[JsonIgnore]
		public string strTrack { get; set; }
		[JsonProperty]
		[Ignore]
		public Track Track
		{
			get
			{
				// The same column-first rule applies: JSON stored in strTrack takes priority over
				// _track.
				if(!String.IsNullOrWhiteSpace(strTrack))
					return Extensions.Deserialize<Track>(strTrack);
				else
					return _track;
			}
			set
			{
				strTrack = JsonConvert.SerializeObject(value);
				_track = value;
			}
		}
		[JsonIgnore]
		public string SpeakerIds { get; set; }
		[Ignore]
		public List<string> lstSpeakerId
		{
			get
			{
				// Splits on commas without removing empties, so "a,,b" yields three entries, the
				// middle one empty.
				return SpeakerIds.Split(',').ToList();
			}
		}
		[JsonProperty]
		[Ignore]
		public List<Speaker> Speaker
		{
			get
			{
				// Without stored ids the result is null rather than an empty list.
				if (this.SpeakerIds != null)
				{
					List<Speaker> lstSpeaker = new List<Speaker>();
					List<string> lstKey = SpeakerIds.Split(',').ToList();
					if (lstKey != null && lstKey.Count > 0)
					{
						foreach(string str in lstKey)
						{
							// Empty pieces, such as the trailing one in "s1,s2,", are skipped.
							// Each remaining id costs one SQLClient lookup on every read.
							if(!string.IsNullOrEmpty(str))
								lstSpeaker.Add(SQLClient<Speaker>.Instance.GetById(str));
						}
						return lstSpeaker;
					}
					else
						return null;
				}
				else
					return null;
			}
			set
			{
				// A null list leaves SpeakerIds unchanged. Otherwise speakers s1 and s2 give
				// "s1,s2", and each speaker is saved so the getter can find it later.
				if (value != null)
				{
                    SpeakerIds = String.Join(",", value.Select(x => x.Id));
					foreach(Speaker speaker in value)
					{
						SQLClient<Speaker>.Instance.InsertOrReplace(speaker);
					}
				}
			}
		}
		[JsonIgnore]
		public string strFile{get;set;}
		[JsonProperty]
		[Ignore]
		public List<Files> Files
		{
			get
			{
				if (!String.IsNullOrWhiteSpace(strFile))
					return Extensions.Deserialize<List<Files>>(strFile);
				else
					return _file;
			}
			set
			{
				strFile = JsonConvert.SerializeObject(value);
				_file = value;
			}
		}
    }

	public class Track
	{
		public Track()
		{
		}
		public string Id { get; set; }
		public string Name { get; set; }
		public string Name1 { get; set; }
		[Ignore]
		public string LocaleName
		{
			get
			{
				// Name1 is used only in second-language mode, and only when it is non-empty.
				if (Utility.IsSecondLanguage)
				{
					if (!string.IsNullOrEmpty(Name1))
						return Name1;
					else
						return Name;
				}
				else
					return Name;
			}
		}
		public int EventId { get; set; }
		public int EventFeatureId { get; set; }
	}

	public class UserSession
	{
		public UserSession()
		{ }
		public string Id { get; set; }
		public string SessionId { get; set; }
		public float Rating { get; set; }
		public string Message { get; set; }
		public int? Reminder { get; set; }
	}

}
