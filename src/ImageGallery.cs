/*
 * Gallery record keyed by Id in SQLite and filled from JSON. Bare cover-photo names get the image
 * base address, and photos are kept as JSON text in strPhotos so the table can hold them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace CalvaZo
{

	public class ImageGallery
	{
		[PrimaryKey]
		public string Id { get; set; }

		public string Name { get; set; }

		public string Name1 {get;set;}

		[Ignore]
        public string LocaleName 
		{
			get
			{
				// In the second language, an empty Name1 falls back to Name.
				if (Utility.IsSecondLanguage)
				{
					if(!string.IsNullOrEmpty(Name1))
						return Name1;
					else
						return Name;
				}
				else
					return Name;

			}
		}

		// Cover Photo
		private string _coverPhoto;
		public string CoverPhoto {
			get { 
				return _coverPhoto;
			}
			set {
				_coverPhoto = value;

				// A value already containing "http" is kept as it is, and null or empty stays
				// unchanged.
				if (!string.IsNullOrEmpty (_coverPhoto) && !_coverPhoto.Contains ("http"))
					_coverPhoto = string.Format ("{0}{1}", "http://api.invites.example/images/", _coverPhoto);
			}
		}

		// Photos
		private List<Photos> _photos;

		[JsonIgnore]
		public string strPhotos { get; set; }

		[JsonProperty]
		[Ignore]
		public List<Photos> Photos {
			get 
			{
				// When strPhotos has text it takes priority over _photos, so the stored column
				// drives the list after loading from the database.
				if(!string.IsNullOrWhiteSpace(strPhotos))
					return strPhotos.Deserialize<List<Photos>>();
				else
					return _photos;
			}
			set 
			{
				strPhotos = JsonConvert.SerializeObject(value);
				_photos = value;
			} 
		}

		public int EventId { get; set; }

		public int EventFeatureId { get; set; }
	}
}
