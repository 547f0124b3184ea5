/*
 * Defines the data models for posts, their authors, comments, application settings and events,
 * which are stored in SQLite and exchanged as JSON. Post keeps each nested value as JSON text in a
 * str-prefixed column marked JsonIgnore. A matching property marked Ignore exposes that value as
 * an object for JSON: setting the object writes the text, and reading it parses the text again.
 * The Locale properties return a second-language field when Utility.IsSecondLanguage is set and
 * that field is non-empty. Several image properties turn a bare file name into a full address on a
 * fixed image host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SQLite;
using CalvaZo;

namespace CalvaZo
{
	public class Post
	{
		[PrimaryKey]
		public string Id { get; set; }

		/// <summary>
		/// Column text that holds the author as JSON; only the By setter writes it.
		/// </summary>
		[JsonIgnore]
		public string strBy { get; set; }

		/// <summary>
		/// Each read parses strBy again, so every get returns a fresh By and edits to it are not
		/// kept unless the property is set again. _By is returned only while strBy is null or
		/// whitespace.
		/// </summary>
		[JsonProperty]
		[Ignore]
		public By By
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(strBy))
				{
					return strBy.Deserialize<By>();
				}
				return _By;
			}
			set
			{
				// Setting null stores the JSON text null, which is not blank, so later reads go
				// through Deserialize rather than returning _By.
				strBy = JsonConvert.SerializeObject(value);
				_By = value;
			}
		}
		private By _By;

		public int EventId { get; set; }
		public string Title { get; set; }
		public string Desc { get; set; }

		[JsonIgnore]
		public string strImage { get; set; }
		[JsonProperty]
		[Ignore]
		public List<string> Images
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(strImage))
				{
					return strImage.Deserialize<List<string>>();
				}
				return _Image;
			}
			set
			{
				strImage = JsonConvert.SerializeObject(value);
				_Image = value;
			}
		}
		private List<string> _Image;


		[JsonIgnore]
		public string strAudios { get; set; }
		[JsonProperty]
		[Ignore]
		public List<string> Audios
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(strAudios))
				{
					return strAudios.Deserialize<List<string>>();
				}
				return _Audios;
			}
			set
			{
				strAudios = JsonConvert.SerializeObject(value);
				_Audios = value;
			}
		}
		private List<string> _Audios;

		[JsonIgnore]
		public string strVideo { get; set; }
		[JsonProperty]
		[Ignore]
		public List<Video> VideoList
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(strVideo))
				{
					return strVideo.Deserialize<List<Video>>();
				}
				return _Videos;
			}
			set
			{
				strVideo = JsonConvert.SerializeObject(value);
				_Videos = value;
			}
		}
		private List<Video> _Videos;

		public bool IsLike { get; set; }
		public int LikeCount { get; set; }
		public int CommentCount { get; set; }
		public DateTime UpdatedDate { get; set; }

		[JsonIgnore]
		public string strCommands { get; set; }
		[JsonProperty]
		[Ignore]
		public Commands Commands
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(strCommands))
				{
					return strCommands.Deserialize<Commands>();
				}
				return _commands;
			}
			set
			{
				strCommands = JsonConvert.SerializeObject(value);
				_commands = value;
			}
		}
		private Commands _commands;

		/// <summary>
		/// Files, likes and comments of the post, kept in their own tables and attached after a
		/// load.
		/// </summary>
		[Ignore]
		public List<PostFile> Files { get; set; } = new List<PostFile>();
		[Ignore]
		public List<PostLike> PostLikes { get; set; } = new List<PostLike>();
		[Ignore]
		public List<PostComment> PostComments { get; set; } = new List<PostComment>();
	}

	/// <summary>
	/// A set of yes/no permissions attached to a post through Post.Commands.
	/// </summary>
	public class Commands
	{
		public bool CanLike { get; set; }
		public bool CanComment { get; set; }
		public bool CanShare { get; set; }
		public bool CanDelete { get; set; }
		public bool CanHide { get; set; }
		public bool CanBeFlagged { get; set; }
	}

	/// <summary>
	/// Author profile. Fields ending in 1 hold the second-language text, and the Ignore-marked
	/// Locale properties are computed rather than stored.
	/// </summary>
	public class By
	{
		public string UserId { get; set; }
		public string FirstName { get; set; }
		public string FirstName1 { get; set; }
		[Ignore]
		public string LocaleFirstName
		{
			// Falls back to FirstName when FirstName1 is null or empty, so an empty FirstName1
			// still yields FirstName even in second-language mode.
			get
			{
				if (CalvaZo.Utility.IsSecondLanguage)
				{
					if (FirstName1 != null && FirstName1 != string.Empty)
						return FirstName1;
					else
						return FirstName;
				}
				return FirstName;
			}
		}
		public string LastName { get; set; }
		public string LastName1 { get; set; }
		[Ignore]
		public string LocaleLastName
		{
			get
			{
				if (CalvaZo.Utility.IsSecondLanguage)
				{
					if (LastName1 != null && LastName1 != string.Empty)
						return LastName1;
					else
						return LastName;
				}
				return LastName;
			}
		}

		public string Position { get; set; }
		public string Position1 { get; set; }
		[Ignore]
		public string LocalePosition
		{
			get
			{
				if (CalvaZo.Utility.IsSecondLanguage)
				{
					if (Position1 != null && Position1 != string.Empty)
						return Position1;
					else
						return Position;
				}
				return Position;
			}
		}
		public string Company { get; set; }
		public string Company1 { get; set; }
		[Ignore]
		public string LocaleCompany
		{
			get
			{
				if (CalvaZo.Utility.IsSecondLanguage)
				{
					if (Company1 != null && Company1 != string.Empty)
						return Company1;
					else
						return Company;
				}
				return Company;
			}
		}
		/// <summary>
		/// A private auto-property acts as the backing store, and the ImagePath setter rewrites it.
		/// </summary>
		string _ImagePath { get; set; }
		public string ImagePath
		{
			get
			{
				return _ImagePath;
			}
			// A value that does not contain the substring http gets the fixed image base address
			// put in front of it, so a.png becomes that base followed by a.png. A value that
			// contains http anywhere is kept as is, and null or empty values are stored unchanged.
			set
			{
				_ImagePath = value;

				if (!string.IsNullOrEmpty(_ImagePath))
				{
					if (!_ImagePath.Contains("http"))
					{
						_ImagePath = string.Format("{0}{1}", "http://api.events.example/images/", _ImagePath);
					}
				}
			}
		}
		public int FollowCount { get; set; }
		public int FollowingCount { get; set; }
		public bool IsFollowing { get; set; }
	}

	public class Video
	{
		public string VideoUrl { get; set; }
		public string VideoThumbnail { get; set; }

	}
	/// <summary>
	/// One comment together with its author and the time it was made.
	/// </summary>
	public class CommentModel
	{
		public string CommentId { get; set; }
		public By User { get; set; }
		public string Comment { get; set; }
		public DateTime CommentDate { get; set; }
	}

	/// <summary>
	/// Per-application configuration keyed by a string Id. The colours are held as strings, and the
	/// logo, page background, start background and splash image addresses are completed on set in
	/// the same way as By.ImagePath.
	/// </summary>
	public class ApplicationSettings
	{
		[PrimaryKey]
		public string Id { get; set; }
		public string ApplicationName { get; set; }
		public int CreateAccountTypeId { get; set; }
		public int MaxNumberOfEvents { get; set; }
		public bool RequireRegistration { get; set; }
		public bool EnableActivityFeed { get; set; }
		string _logoUrl;
		public string LogoUrl
		{
			get { return _logoUrl; }
			set
			{
				_logoUrl = value;
				if (!string.IsNullOrEmpty(_logoUrl))
				{
					if (!_logoUrl.Contains("http"))
					{
						_logoUrl = string.Format("{0}{1}", "http://api.events.example/images/", _logoUrl);
					}
				}
			}
		}
		public string TopNavBackgroundColor { get; set; }
		public string TopNavForegroundColor { get; set; }
		public string StatusBarBackgroundColor { get; set; }
		public string TabBarBackgroundColor { get; set; }
		public string TabBarForegroundColor { get; set; }
		string _pageBackgroundUrl;
		public string PageBackgroundUrl
		{
			get { return _pageBackgroundUrl; }
			set
			{
				_pageBackgroundUrl = value;
				if (!string.IsNullOrEmpty(_pageBackgroundUrl))
				{
					if (!_pageBackgroundUrl.Contains("http"))
					{
						_pageBackgroundUrl = string.Format("{0}{1}", "http://api.events.example/images/", _pageBackgroundUrl);
					}
				}
			}
		}
		public string PageIntroductionText { get; set; }
		string _startJoinBackgroundUrl;
		public string StartJoinBackgroundUrl
		{
			get { return _startJoinBackgroundUrl; }
			set
			{
				_startJoinBackgroundUrl = value;
				if (!string.IsNullOrEmpty(_startJoinBackgroundUrl))
				{
					if (!_startJoinBackgroundUrl.Contains("http"))
					{
						_startJoinBackgroundUrl = string.Format("{0}{1}", "http://api.events.example/images/", _startJoinBackgroundUrl);
					}
				}
			}
		}
		public string StartBackgroundColor { get; set; }
		public string StartForegroundColor { get; set; }
		public string LegalTermsUrl { get; set; }
		public string PrivacyPolicyUrl { get; set; }
		public string ProfileBackgroundColor { get; set; }
		public string ProfileForegroundColor { get; set; }
		public string EventBackgroundColor { get; set; }
		public string EventForegroundColor { get; set; }
		string _splashImageUrl;
		public string SplashImageUrl
		{
			get { return _splashImageUrl; }
			set
			{
				_splashImageUrl = value;
				if (!string.IsNullOrEmpty(_splashImageUrl))
				{
					if (!_splashImageUrl.Contains("http"))
					{
						_splashImageUrl = string.Format("{0}{1}", "http://api.events.example/images/", _splashImageUrl);
					}
				}
			}
		}
		public DateTime ExpiryDate { get; set; }
		public string FeatureImagePath { get; set; }
		public string BannerImagePath { get; set; }
		public int BannerType { get; set; }
	}

	/// <summary>
	/// Event record keyed by an integer Id. Name1 and WelcomeText1 are chosen over Name and
	/// WelcomeText the same way as in By, and LogoUrl and BannerUrl are completed to full addresses
	/// when set.
	/// </summary>
	public class Event
	{
		[PrimaryKey]
		public int Id { get; set; }
		public string Name { get; set; }
		public string Name1 { get; set; }
		[Ignore]
		public string LocaleName
		{
			get
			{
				if (CalvaZo.Utility.IsSecondLanguage)
				{
					if (Name1 != null && Name1 != string.Empty)
						return Name1;
					else
						return Name;
				}
				return Name;
			}
		}
		public string WelcomeText { get; set; }
		public string WelcomeText1 { get; set; }
		[Ignore]
		public string LocaleWelcomeText
		{
			get
			{
				if (CalvaZo.Utility.IsSecondLanguage)
				{
					if (WelcomeText1 != null && WelcomeText1 != string.Empty)
						return WelcomeText1;
					else
						return WelcomeText;
				}
				return WelcomeText;
			}
		}
		public string StreetAddress { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Country { get; set; }
		/// <summary>
		/// Latitude and Longitude are plain doubles that are stored as given, with no range check.
		/// </summary>
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public bool DisplayMapInClients { get; set; }
		string _logoUrl;
		public string LogoUrl
		{
			get { return _logoUrl; }
			set
			{
				_logoUrl = value;
				if (!string.IsNullOrEmpty(_logoUrl))
				{
					if (!_logoUrl.Contains("http"))
					{
						_logoUrl = string.Format("{0}{1}", "http://api.events.example/images/", _logoUrl);
					}
				}
			}
		}
		string _bannerUrl;
		public string BannerUrl
		{
			get { return _bannerUrl; }
			set
			{
				_bannerUrl = value;
				if (!string.IsNullOrEmpty(_bannerUrl))
				{
					if (!_bannerUrl.Contains("http"))
					{
						_bannerUrl = string.Format("{0}{1}", "http://api.events.example/images/", _bannerUrl);
					}
				}
			}
		}
		public string EventCode { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public string ApplicationID { get; set; }
		public bool EnableParticipant { get; set; }
		public bool CanCheckin { get; set; }
		public bool IsCheckedin { get; set; }
		public int Visibility { get; set; }
		public int BannerType { get; set; }

	}
}
