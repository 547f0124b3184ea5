/*
 * Fetches about entries for one event feature through the shared base service get call, scoping
 * the request to the current event and that feature.
 */
using System;
using System.Threading.Tasks;

namespace CalvaZo
{
	public class AboutService :BaseService<About>
	{
		public AboutService()
		{
		}
		public override string ServiceName
		{
			get
			{ 
				return "mAbout";
			}
		}
		public async Task<JResponse> GetAsync(int eventFeatureId,bool isTimeBasedApi=false)
		{
			JResponse results=null;
			try
			{
				// Example: event 7 and feature 3 give the query string
				// "?eventId=7&eventFeatureId=3".
				var parameter=string.Format("?eventId={0}&eventFeatureId={1}",Utility.EventId,eventFeatureId);
				results=await GetAsync(parameter,true,eventFeatureId.ToString(),isTimeBasedApi);
			}
			catch (Exception ex) {
				// Exceptions are logged and swallowed, so callers get null on failure.
				Utility.ExceptionHandler("AboutUsService", "GetAsync",ex);
			}
			return results;
		}
	}
}
