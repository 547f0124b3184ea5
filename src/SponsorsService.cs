using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaZo
{
	/// <summary>
	/// The sponsors of an event feature, kept in the Sponsor table, and following them.
	/// </summary>
	public class SponsorsService : BaseService<Sponsor>
	{
		public SponsorsService() : base()
		{
		}

		public override string ServiceName
		{
			get {
				return "mSponsor";
			}
		}

		/// <summary>
		/// Syncs the feature's sponsors into the Sponsor table, the feature id keeping its own
		/// sync time. Never returns null.
		/// </summary>
		public async Task<JResponse> GetSponsors(int eventFeatureId, bool isTimeBasedApi = false)
		{
			JResponse response = null;
			try {
				string query = string.Format("?eventId={0}&eventFeatureId={1}", Utility.EventId, eventFeatureId);
				response = await GetAsync(query, true, eventFeatureId.ToString(), isTimeBasedApi);
			} catch (Exception ex) {
				Utility.ExceptionHandler("SponsorsService", "GetSponsors", ex);
			}
			if (response == null) {
				response = new JResponse();
				response.Status = "Failed";
				response.ErrorMessage = "Server Failed";
			}
			return response;
		}

		/// <summary>
		/// Flips the follow state of the sponsor in the local table at once, then follows or
		/// unfollows the sponsor's user on the server, whose answer is then stored.
		/// </summary>
		public async Task FollowUnFollow(string aspNetUserId)
		{
			try {
				var sponsors = SQLClient<Sponsor>.Instance.GetAll().Where(x => x.AspNetUserId == aspNetUserId).ToList();
				if (sponsors.Count == 0)
					return;
				bool isFollow = !sponsors[0].IsFollowing;
				foreach (var sponsor in sponsors) {
					sponsor.IsFollowing = isFollow;
					SQLClient<Sponsor>.Instance.InsertOrReplace(sponsor);
				}
				using (var userFollowService = new UserFollowService()) {
					var response = isFollow ? await userFollowService.Follow(aspNetUserId) : await userFollowService.UnFollow(aspNetUserId);
					// The server's answer settles the flag flipped above.
					if (response != null && response.Result != null) {
						foreach (var sponsor in sponsors) {
							sponsor.IsFollowing = response.Result.IsFollowing;
							SQLClient<Sponsor>.Instance.InsertOrReplace(sponsor);
						}
					}
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler("SponsorsService", "FollowUnFollow", ex);
			}
		}
	}
}
