/*
 * Record for an about entry of an event feature, kept in a local SQLite table with dates stored as
 * strings.
 */
using SQLite;

namespace CalvaZo
{
	public class About
	{
		public About()
		{
		}
		/// <summary>
		/// SQLite uses Id as the table key, so no two stored rows can share an Id.
		/// </summary>
		[PrimaryKey]
		public string Id { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public int EventId { get; set; }

		public int EventFeatureId { get; set; }

		public string CreatedDate { get; set; }

		public string UpdatedDate { get; set; }

		public string DeletedDate { get; set; }

		public bool IsDeleted { get; set; }

	}
}
