/*
 * Fetches notifications for the current event and defines the stored Notification record. GetAsync
 * goes through the base service get call, with the event id as its key string.
 * GetNotificationByEventId calls the API client directly with a plain eventId query for any event
 * passed in.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SQLite;

namespace CalvaZo
{
	public class NotificationService:BaseService<Notification>
	{
		public NotificationService()
		{
		}
		public override string ServiceName
		{
			get
			{ 
				return "mNotification";
			}
		}
		public async Task<JResponse> GetAsync()
		{
			JResponse results=null;
			try
			{
				// Only the event scopes this request, and its id is passed again as the key string
				// for the base call.
				var parameter=string.Format("?eventId={0}",Utility.EventId);
				results=await GetAsync(parameter,true,Utility.EventId.ToString(),false);
			}
			catch (Exception ex) {
				Utility.ExceptionHandler("NotificationService", "GetAsync",ex);
			}
			return results;
		}

		/// <summary>
		/// All notifications of the event, without the sync marker, for a screen that replaces
		/// its stored list with them.
		/// </summary>
		public async Task<JResponse> GetNotificationByEventId(int eventId)
		{
			JResponse results = null;
			try
			{
				// Example: event 12 gives the relative URL "mNotification?eventId=12", requested
				// as JSON.
				results = await APIClient.Instance.ProcessGetRequestAsync<JResponse>(string.Format("{0}?eventId={1}", ServiceName, eventId), "application/json");
			}
			catch (Exception ex) {
				// Exceptions are logged and null is returned.
				Utility.ExceptionHandler("NotificationService", "GetNotificationByEventId", ex);
			}
			return results;
		}
	}

	public class Notification
	{
		public Notification ()
		{
		}
		/// <summary>
		/// Id is the integer SQLite key, and CustomId is a separate string field.
		/// </summary>
		[PrimaryKey]
		public int Id { get; set; }
		public string CustomId { get; set; }
		public int EventId { get; set; }
		public NotificationType NotificationType { get; set; }
		public string FromId { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public DateTime CreatedDate { get; set; }

	}
}
