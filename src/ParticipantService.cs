/*
 * Pages participants of the current event from the server into the local SQLite table and keeps a
 * sync marker for them. GetAsync picks the query from the load mode. A first load sends no bound.
 * Load-more adds an earlierThan bound taken from the oldest stored row. Pull-to-refresh adds a
 * since bound from this service's ApiModifiedDate row. It then writes the returned rows, moves the
 * marker to the newest UpdatedDate and deletes the ids the server reports as removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin;

namespace CalvaZo
{
	public class ParticipantService : BaseService<Participant>
	{
		public ParticipantService()
		{
		}
		public override string ServiceName
		{
			get
			{ 
				return "mParticipant";
			}
		}
		public async Task<JResponse> GetAsync(APIGetType getType)
		{
			JResponse response = null;
			List<ApiModifiedDate> modifiedDate=null;
			try
			{
				 // The stored marker is read before the request, because both the refresh bound
				 // and the later insert-or-update choice depend on it.
				 modifiedDate=DataBase.Instance.Conn.Query<ApiModifiedDate>("SELECT ModifiedSince FROM ApiModifiedDate WHERE APIName=?", this.ServiceName);
				var parameter=string.Format("?eventId={0}",Utility.EventId);
				var url=string.Format("{0}{1}",ServiceName,parameter);
				switch (getType)
				{
				case APIGetType.FirstTime:
					break;
				case APIGetType.LoadMore:
					// On an empty table Min throws, which lands in the catch and yields the failed
					// response.
					url=$"{url}&earlierThan={SQLClient<Participant>.Instance.GetAll().ToList().Min(x => x.UpdatedDate).ToString("yyyy-MM-ddTHH:mm:ssZ")}";
					break;
				case APIGetType.PullToRefresh:
					if(modifiedDate!=null && modifiedDate.Count>0 && !string.IsNullOrEmpty(modifiedDate.FirstOrDefault().ModifiedSince))
						url=string.Format("{0}&since={1}",url,modifiedDate.FirstOrDefault().ModifiedSince);
					break;
				default:
					break;
				}
				response=await APIClient.Instance.ProcessGetRequestAsync<JResponse>(url, "application/json");
				if (response != null && response.Result!=null)
				{
					var list= response.Result.ToString().Deserialize<List<Participant>>();
					// A first load that returns rows replaces the whole table, while an empty
					// reply keeps the cached rows.
					if(getType==APIGetType.FirstTime && SQLClient<Participant>.Instance.GetAll().Any() && list.Count>0)
						SQLClient<Participant>.Instance.DeleteAll();
					// A refresh that returns Limit or more rows also clears the table before
					// writing.
					if(getType==APIGetType.PullToRefresh && list.Count>=Utility.Limit)
						SQLClient<Participant>.Instance.DeleteAll();
					foreach (var participant in list)
					{
						SQLClient<Participant>.Instance.InsertOrReplace(participant);
					}
					// Load-more pages are bounded by earlierThan, so they never move the marker.
					if(getType != APIGetType.LoadMore && list.Count > 0)
					{
						var maxModifyDate=list.Max(x=>x.UpdatedDate);

						// With no marker row yet, one is inserted; otherwise the existing row is
						// updated in place.
						if(modifiedDate.Count==0)
						{
							var dateInsert=new ApiModifiedDate{ APIName=this.ServiceName,ModifiedSince =maxModifyDate.ToString("yyyy-MM-ddTHH:mm:ssZ")};
							SQLClient<ApiModifiedDate>.Instance.Insert(dateInsert);
						}
						else
						{
							DataBase.Instance.Conn.Query<ApiModifiedDate>("Update ApiModifiedDate SET ModifiedSince=? WHERE APIName=?", maxModifyDate.ToString("yyyy-MM-ddTHH:mm:ssZ"), this.ServiceName);
						}
					}
					if(response.DeletedIds!=null)
					{
						foreach (var id in response.DeletedIds)
						{
							SQLClient<Participant>.Instance.DeleteById(id);
						}
					}
					return response;
				}
			}
			catch (Exception ex) {
				Utility.ExceptionHandler("PostService", "GetAsync",ex);
			}
			// This is reached on an exception or on a null reply or Result, so callers always get
			// a non-null response marked as failed.
			response = new JResponse();
			response.Status = "Failed";
			response.ErrorMessage = "Server is not working!!";
			return response;
		}
	}
}
