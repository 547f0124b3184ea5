/*
 * Record for a testimonial under an event feature, holding the author's name, designation and
 * company. It is kept in SQLite keyed by its string Id, with dates stored as strings.
 */
using SQLite;

namespace CalvaZo
{
	public class Testimonial
	{
		public Testimonial()
		{
		}
		[PrimaryKey]
		public string Id { get; set; }

		public string Name { get; set; }

		public string Message { get; set; }

		public string Designation { get; set; }

		public string Company { get; set; }

		public int EventId { get; set; }

		public int EventFeatureId { get; set; }

		public string CreatedDate { get; set; }

		public string UpdatedDate { get; set; }

		public string DeletedDate { get; set; }

		public bool IsDeleted { get; set; }

	}
}
