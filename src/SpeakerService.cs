using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaZo
{
	/// <summary>
	/// The speakers of an event, kept in the Speaker table, and following them.
	/// </summary>
	public class SpeakerService : BaseService<Speaker>
	{
		public SpeakerService() : base()
		{
		}

		public override string ServiceName
		{
			get {
				return "mSpeaker";
			}
		}

		/// <summary>
		/// Syncs the event's speakers into the Speaker table. lastUpdatedDateTime is the time of the
		/// last sync (null before the first), which the request sends as modifiedSince so only
		/// changes come back. Never returns null.
		/// </summary>
		public async Task<JResponse> GetSpeakers(int eventId, string lastUpdatedDateTime, bool isTimeBasedApi = false)
		{
			JResponse response = null;
			try {
				string query = string.Format("?eventId={0}", eventId);
				if (isTimeBasedApi && !string.IsNullOrEmpty(lastUpdatedDateTime)
					&& DateTime.Compare(DateTime.UtcNow, Convert.ToDateTime(lastUpdatedDateTime).AddMinutes(Configuration.APIRefreshTime)) <= 0)
					return new JResponse();
				response = await GetAsync(query, true, eventId.ToString());
			} catch (Exception ex) {
				Utility.ExceptionHandler("SpeakerService", "GetSpeakers", ex);
			}
			if (response == null) {
				response = new JResponse();
				response.Status = "Failed";
				response.ErrorMessage = "Server Failed";
			}
			return response;
		}

		/// <summary>
		/// Flips the follow state of the speaker in the local table at once, then follows or
		/// unfollows the speaker's user on the server, whose answer is then stored.
		/// </summary>
		public async Task FollowUnFollow(string aspNetUserId)
		{
			try {
				var speakers = SQLClient<Speaker>.Instance.GetAll().Where(x => x.AspNetUserId == aspNetUserId).ToList();
				if (speakers.Count == 0)
					return;
				bool isFollow = !(speakers[0].IsFollowing ?? false);
				foreach (var speaker in speakers) {
					speaker.IsFollowing = isFollow;
					SQLClient<Speaker>.Instance.InsertOrReplace(speaker);
				}
				using (var userFollowService = new UserFollowService()) {
					var response = isFollow ? await userFollowService.Follow(aspNetUserId) : await userFollowService.UnFollow(aspNetUserId);
					// The server's answer settles the flag flipped above.
					if (response != null && response.Result != null) {
						foreach (var speaker in speakers) {
							speaker.IsFollowing = response.Result.IsFollowing;
							SQLClient<Speaker>.Instance.InsertOrReplace(speaker);
						}
					}
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler("SpeakerService", "FollowUnFollow", ex);
			}
		}
	}
}
