/*
 * Defines the data models that move between the server, the local SQLite store and the UI. SQLite
 * attributes choose the key and the columns that are not stored, and Newtonsoft attributes map the
 * JSON names. Each Locale property returns the second-language value when Utility.IsSecondLanguage
 * is set and that value is non-empty, and otherwise falls back to the primary value. Several URL
 * setters add an images base address to relative paths. Information keeps its featured images as a
 * JSON string column, because SQLite skips the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace CalvaZo
{
	public class Users
	{
		public Users ()
		{

		}

		/// <summary>
		/// Id is the SQLite primary key, so saving a second user with the same Id clashes with the
		/// first.
		/// </summary>
		[SQLite.PrimaryKey]
		public string Id { get; set; }
		public string FirstName { get; set; }

		public string FirstName1 { get; set; }

		[SQLite.Ignore]
		public string LocaleFirstName {
			get{ 
				// For example, if IsSecondLanguage is true but FirstName1 is "", this returns
				// FirstName; the value is computed on each read and never stored.
				if (Utility.IsSecondLanguage) {
					if (!string.IsNullOrEmpty(FirstName1))
						return FirstName1;
					else
						return FirstName;
				} else
					return FirstName;
			}
		}

		public string LastName { get; set; }

		public string LastName1 { get; set; }

		[SQLite.Ignore]
		public string LocaleLastName {
			get{ 
				if (Utility.IsSecondLanguage) {
					if (!string.IsNullOrEmpty(LastName1))
						return LastName1;
					else
						return LastName;
				} else
					return LastName;
			}
		}

		public string Phone { get; set; }

		public string Email { get; set; }

		private string _imagePath;

		public string ImagePath {
			get {
				return _imagePath;
			}
			set {
				_imagePath = value;
				// For example, "a.png" is stored as the base address followed by "a.png". A value
				// that contains "http" anywhere, or a null or empty value, is stored as given.
				// Setting an already prefixed value again does not prefix it twice.
				if (!string.IsNullOrEmpty (_imagePath) && !_imagePath.Contains ("http")) {
					_imagePath = string.Format ("{0}{1}", "http://api.host.example/images/", _imagePath);
				}
			}
		}

		public string TwitterUsername { get; set; }
		public string InstagramUrl { get; set; }
		public string LinkedUrl { get; set; }
		public string FacebookUrl { get; set; }
		public string WebsiteUrl { get; set; }

		/// <summary>
		/// These two JSON names match the fields of the token response, so the token body can
		/// deserialize straight into this class.
		/// </summary>
		[JsonProperty ("access_token")]
		public string AccessToken { get; set; }

		[JsonProperty (".expires")]
		public DateTime ExpiresDate { get; set; }

	}

	/// <summary>
	/// Generic reply envelope: Result is an untyped object, so callers must convert it to the type
	/// they expect.
	/// </summary>
	public class JResponse
	{
		public JResponse ()
		{
		}

		public string Status { get; set; }
		public string ErrorMessage { get; set; }

		public object Result { get; set; }

		public List<string> DeletedIds { get; set; }

		public int Total { get; set; }

		public bool IsRefreshed;

		/// <summary>
		/// The server reports a success as Status "Success".
		/// </summary>
		[JsonIgnore]
		public bool IsSuccess {
			// String equality here is ordinal and case-sensitive, so a Status that differs from
			// SUCCESS_CODE only by case counts as a failure.
			get { return Status == Constants.SUCCESS_CODE; }
		}
	}

	/// <summary>
	/// Typed variant of the envelope: Result is deserialized as T, and BatchSize takes the place of
	/// DeletedIds and Total.
	/// </summary>
	public class JResponse<T>
	{
		public JResponse ()
		{
		}

		public string Status { get; set; }
		public string ErrorMessage { get; set; }

		public T Result { get; set; }

		public int BatchSize { get; set; }
	}

	public class Information
	{
		public Information ()
		{
		}

		[SQLite.PrimaryKey]
		public string Id { get; set; }

		public string Title { get; set; }

		public string Title1 { get; set; }

		[SQLite.Ignore]
		public string LocaleTitle {
			get{ 
				if (Utility.IsSecondLanguage) {
					if (!string.IsNullOrEmpty (Title1))
						return Title1;
					else
						return Title;
				} else
					return Title;
			}
		}

		public string Description { get; set; }

		public string Description1 { get; set; }

		[SQLite.Ignore]
		public string LocaleDescription {
			get {
				if (Utility.IsSecondLanguage) {
					if (!string.IsNullOrEmpty (Description1))
						return Description1;
					else
						return Description;
				} else
					return Description;
			}
		}

		public int Icon { get; set; }

		private string _iconUrl;

		public string IconUrl {
			get {
				return _iconUrl;
			}
			set {
				_iconUrl = value;
				// Uses the same prefixing rule as Users.ImagePath: relative paths get the images
				// base address, and values that contain "http" are kept as given.
				if (!string.IsNullOrEmpty (_iconUrl) && !_iconUrl.Contains ("http")) {
					_iconUrl = string.Format ("{0}{1}", "http://api.host.example/images/", _iconUrl);
				}
			}
		}

		/// <summary>
		/// This string is the column SQLite stores for the featured images, and JsonIgnore keeps it
		/// out of the JSON.
		/// </summary>
		[JsonIgnore]
		public string strFeaturedImages { get; set; }

		private List<Image> _featuredImages;

		/// <summary>
		/// The getter prefers the string: when strFeaturedImages has content, the list is rebuilt
		/// from it on every read, and only otherwise is the cached field returned. The setter
		/// writes both the string and the field so they stay in step. Setting null stores the text
		/// "null".
		/// </summary>
		[JsonProperty]
		[SQLite.Ignore]	
		public List<Image> FeaturedImages {
			get {
				if (!string.IsNullOrWhiteSpace(strFeaturedImages)) {

					return Extensions.Deserialize <List<Image>> (strFeaturedImages);
				} else {
					return _featuredImages;
				}
			} 
			set { 
				strFeaturedImages = JsonConvert.SerializeObject (value);
				_featuredImages = value; 
			} 
		}

		public string Type { get; set; }

		public bool IsPDFPath { get; set; }
		public string AttachPDFPath { get; set; }

		public int EventId {
			get;
			set;
		}

		public int EventFeatureId {
			get;
			set;
		}

		public DateTime CreatedDate { get; set; }

		public DateTime UpdatedDate { get; set; }

		public string DeletedDate { get; set; }

		public bool IsDeleted { get; set; }

	}

	public class Image
	{
		public Image () { }

		public string Id { get; set; }

		private string _url;

		public string Url {
			get {
				return _url;
			}
			set {
				_url = value;

				// Image URLs follow the same rule, so a relative server path becomes an absolute
				// address as soon as it is assigned.
				if (!string.IsNullOrEmpty (_url) && !_url.Contains ("http")) {
					_url = string.Format ("{0}{1}", "http://api.host.example/images/", _url);
				}
			}
		}

		public bool IsDeleted { get; set; }
	}

	public class Programs
	{
		public Programs ()
		{
		}

		[SQLite.PrimaryKey]
		public string Id { get; set; }

		public string Title { get; set; }

		/// <summary>
		/// Unlike Information.IconUrl, this value is stored exactly as assigned, with no
		/// base-address prefix.
		/// </summary>
		public string IconUrl { get; set; }

		public DateTime StartDate { get; set; }

		public int DurationHour { get; set; }

		public int DurationMin { get; set; }

		public string StreetAddress { get; set; }

		public string City { get; set; }

		public string Description { get; set; }

		public string EventId { get; set; }


		public DateTime CreatedDate { get; set; }

		public DateTime UpdatedDate { get; set; }

		public DateTime DeletedDate { get; set; }

		public bool IsDeleted { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }

		public bool DisplayMapInClients { get; set; }
	}
}
