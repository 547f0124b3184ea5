/*
 * Shapes that Newtonsoft.Json fills from a feed response. FBResponse holds a list of FBData posts,
 * and each post names its author, recipients and likers as FBUser entries.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace CalvaZo
{
	public class FBUser
	{
		public FBUser () { }

		/// <summary>
		/// These lowercase property names serve as the JSON keys, since no attribute renames them.
		/// </summary>
		public string name { get; set; }
		public string id { get; set; }
		public string category { get; set;}
	}

	public class To
	{
		public To () { }

		public List<FBUser> data { get; set; }
	}

	public class Cursors
	{
		public Cursors () { }

		public string before { get; set; }
		/// <summary>
		/// Paging cursor tokens. No other type shown here holds a Cursors value.
		/// </summary>
		public string after { get; set; }
	}

	public class Likes
	{
		public Likes () { }
		public List<FBUser> data { get; set;}
	}

	public class FBData
	{
		public FBData () { }
		public string id { get; set; }
		public FBUser from { get; set; }
		public To to { get; set; }
		public string message { get; set; }
		public string picture { get; set; }
		public string link { get; set; }
		public string icon { get; set; }
		public Likes likes { get; set; }
		public DateTime created_time { get; set; }

	}

	public class FBResponse
	{
		public FBResponse () { }
		public List<FBData> data { get; set; }
	}
}
