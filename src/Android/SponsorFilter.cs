using System;
using System.Linq;
using System.Collections.Generic;

using Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Company filter for the sponsors adapter, the same way SpeakerFilter works: the full list is
	/// kept in adapter._sponsorItems the first time filtering runs, and every later search matches
	/// against that snapshot, not the already-narrowed list.
	/// </summary>
	public class SponsorFilter : Filter
	{
		SponsorsListviewAdpater adapter;
		public List<SponsorHeaderItems> resultList;

		public SponsorFilter (SponsorsListviewAdpater adapter)
		{
			this.adapter = adapter;
		}

		protected override Filter.FilterResults PerformFiltering (Java.Lang.ICharSequence constraint)
		{
			Filter.FilterResults results = new Filter.FilterResults ();
			try {
				resultList = new List<SponsorHeaderItems> ();

				if (adapter._sponsorItems == null) {
					adapter._sponsorItems = adapter._HeaderItems;
				}

				// As in SpeakerFilter, a null constraint publishes an empty list.
				if (constraint == null) {
					return results;
				}

				if (adapter._sponsorItems != null && adapter._sponsorItems.Any ()) {
					resultList.AddRange (adapter._sponsorItems.Where (x => x.SponsorItem != null && x.SponsorItem.Company != null && x.SponsorItem.Company.ToLower ().Contains (constraint.ToString ().ToLower ())).ToList ());
				}

				results.Count = resultList.Count;
				constraint.Dispose ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (Class.Name, "PerformFiltering", ex);
			}
			return results;
		}

		/// <summary>
		/// Takes the matches from the resultList field; the rows keep their level header keys, so
		/// the sticky headers still group them.
		/// </summary>
		protected override void PublishResults (Java.Lang.ICharSequence constraint, Filter.FilterResults results)
		{
			try {
				adapter._HeaderItems = resultList;
				adapter.NotifyDataSetChanged ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (Class.Name, "PublishResults", ex);
			}
		}
	}
}
