/*
 * Represents one gallery photo. Bare file names assigned to Photo get the image base address
 * prepended, and LocaleTitle picks Title1 in the second language when it is set.
 */
using System;

namespace CalvaZo
{
	public class Photos
	{
		public string Id { get; set; }

		// Photo Url
		private string _photo;

		public string Photo {
			get {
				return _photo;
			}
			set {
				_photo = value;

				if (!string.IsNullOrEmpty (_photo) && !_photo.Contains ("http"))
					_photo = string.Format ("{0}{1}", "http://api.invites.example/images/", _photo);
			}
		}

		// Title/Label of the photo
		public string Title { get; set; }

		public string Title1 {get;set;}

		/// <summary>
		/// This value is computed, so SQLite skips it.
		/// </summary>
		[SQLite.Ignore]
		public string LocaleTitle
		{
			get
			{
				if (Utility.IsSecondLanguage)
				{
					if(!string.IsNullOrEmpty(Title1))
						return Title1;
					else
						return Title;
				}
				else
					return Title;
			}
		}
	}
}
