/*
 * Fetches galleries for one event feature from the mImageGallery service. It builds the query from
 * the current event id and the feature id, and passes the feature id as a key to the base
 * GetAsync.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CalvaZo
{
	public class ImageGalleryService : BaseService<ImageGallery>
	{
		public ImageGalleryService ()
		{
		}

		public override string ServiceName {
			get {
				return "mImageGallery";
			}
		}

		public async Task<JResponse> GetAsync (int eventFeatureId, bool isTimeBasedApi = false)
		{
			JResponse result = null;
			try {
				string query = string.Format ("?eventId={0}&eventFeatureId={1}", Utility.EventId, eventFeatureId);
				result = await GetAsync (query, true, eventFeatureId.ToString (), isTimeBasedApi);
			} catch (Exception ex) {
				Utility.ExceptionHandler ("ImageGalleryService", "GetAsync", ex);
			}
			return result;
		}
	}
}
