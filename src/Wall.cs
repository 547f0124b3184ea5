/*
 * JSON-shaped classes for media attached to a wall post. A Medium item carries its URLs, indices
 * and source ids, plus a Sizes set of four variants. Each variant holds a width, a height and a
 * resize mode.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalvaZo
{
	public class Small
	{
		public Small()
		{
		}
		/// <summary>
		/// The lowercase property names match the JSON keys directly, so no attributes are needed.
		/// </summary>
		public long w { get; set; }
		public long h { get; set; }
		public string resize { get; set; }
	}

	public class Large
	{
		public Large()
		{
		}
		public long w { get; set; }
		public long h { get; set; }
		public string resize { get; set; }
	}

	public class Thumb
	{
		public Thumb()
		{
		}
		public long w { get; set; }
		public long h { get; set; }
		public string resize { get; set; }
	}

	public class Medium2
	{
		public Medium2()
		{
		}
		public long w { get; set; }
		public long h { get; set; }
		public string resize { get; set; }
	}

	public class Sizes
	{
		public Sizes()
		{
		}
		public Small small { get; set; }
		public Large large { get; set; }
		public Thumb thumb { get; set; }
		/// <summary>
		/// The medium size is typed Medium2, because Medium is the media item class below.
		/// </summary>
		public Medium2 medium { get; set; }
	}

	public class Medium
	{
		public Medium()
		{
		}
		/// <summary>
		/// id is typed object, so the JSON value deserializes whatever its type.
		/// </summary>
		public object id { get; set; }
		public string id_str { get; set; }
		/// <summary>
		/// Indices hold the numeric positions given in the JSON as a list of longs.
		/// </summary>
		public List<long> indices { get; set; }
		public string media_url { get; set; }
		public string media_url_https { get; set; }
		public string url { get; set; }
		public string display_url { get; set; }
		public string expanded_url { get; set; }
		public string type { get; set; }
		public Sizes sizes { get; set; }
		/// <summary>
		/// The source ids are nullable, so they stay null when the keys are absent or null in the
		/// JSON.
		/// </summary>
		public long? source_status_id { get; set; }
		public string source_status_id_str { get; set; }
		public long? source_user_id { get; set; }
		public string source_user_id_str { get; set; }
	}
}
