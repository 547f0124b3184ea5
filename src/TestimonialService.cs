/*
 * Fetches testimonials for one event feature of the current event through the shared base service
 * get call, passing the feature id as its key string.
 */
using System;
using System.Threading.Tasks;

namespace CalvaZo
{
	public class TestimonialService : BaseService<Testimonial>
	{
		public TestimonialService()
		{
		}
		public override string ServiceName
		{
			get
			{ 
				return "mTestimonial";
			}
		}
		public async Task<JResponse> GetAsync(int eventFeatureId,bool isTimeBasedApi=false)
		{
			JResponse results=null;
			try
			{
				// Example: event 4 and feature 9 give the query string
				// "?eventId=4&eventFeatureId=9".
				var parameter=string.Format("?eventId={0}&eventFeatureId={1}",Utility.EventId,eventFeatureId);
				results=await GetAsync(parameter,true,eventFeatureId.ToString(),isTimeBasedApi);
			}
			catch (Exception ex) {
				// Exceptions are logged under this service's name, and the method returns null.
				Utility.ExceptionHandler("TestimonialService", "GetAsync",ex);
			}
			return results;
		}
	}
}
