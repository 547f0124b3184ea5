/*
 * Social media link row stored in SQLite by Id and tied to an event and a feature. It has a Type
 * number and Value text, and LocaleTitle chooses Title1 over Title when the second language is on
 * and Title1 is set.
 */
using System;
using SQLite;

namespace CalvaZo
{
	public class SocialMedia
	{
		public SocialMedia ()
		{
		}

		[PrimaryKey]
		public string Id { get; set; }

		public string Title { get; set; }

		public string Title1 {get;set;}

		[Ignore]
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

		public int Type { get; set; }

		public string Value { get; set; }       

		public int EventId { get; set; }

		public int EventFeatureId { get; set; }

		public DateTime CreatedDate { get; set; }

		public DateTime UpdatedDate { get; set; }

		public string DeletedDate { get; set; }

		public bool IsDeleted { get; set; }
	}
}
