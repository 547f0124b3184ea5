/*
 * Fetches exhibitors for an event feature from the mExhibitor service and handles following.
 * FollowUnFollow flips the cached IsFollowing flag of the exhibitor whose AspNetUserId matches,
 * saves that change, then calls Follow or UnFollow. Follow and UnFollow post through SaveAsync and
 * write the exhibitor the server returns back into the cache. The local flag changes before any
 * server reply, so the cache shows the new state at once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaZo
{    
    public class ExhibitorService : BaseService<Exhibitor>
    {

        public ExhibitorService()
        {
        }

        public override string ServiceName
        {
            get
            {
                return "mExhibitor";
            }
        }

        #region Public Methods
        public async Task<JResponse> GetAsync(int eventFeatureId, bool isTimeBasedApi)
        {
            JResponse res = null;
            try
            {
                // Both the shared Utility.EventId and the feature id go into the query; for
                // example, event 5 and feature 9 give ?eventId=5&eventFeatureId=9. The feature id
                // is also passed as a string to the base GetAsync.
                string pars = string.Format("?eventId={0}&eventFeatureId={1}",
                    Utility.EventId, eventFeatureId);
                res = await GetAsync(pars, true, eventFeatureId.ToString(), isTimeBasedApi);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("ExhibitorService", "GetAsync", ex);
            }
            return res;
        }

        public async Task FollowUnFollow(string exhibitorId)
        {
            try
            {
                // Matches on AspNetUserId rather than Id, the same value that the follow and
                // unfollow queries send as exhibitorAspnetId.
                var item = SQLClient<Exhibitor>.Instance.GetAll().FirstOrDefault(x => x.AspNetUserId == exhibitorId);
                // A null IsFollowing means never followed, so the tap follows. An exhibitor not in
                // the cache throws here and ends in the catch, so nothing is sent to the server.
                bool isFollow = !(item.IsFollowing ?? false);
                item.IsFollowing = isFollow;
                SQLClient<Exhibitor>.Instance.InsertOrReplace(item);

                // The flipped flag picks the call, so a flag that was false or null follows and
                // one that was true unfollows.
                if (isFollow)
                {
                    Follow(exhibitorId);
                }
                else
                {
                    UnFollow(exhibitorId);
                }
            }
            catch (Exception ex)
            {  
                Utility.ExceptionHandler("ExhibitorService", "FollowUnFollow", ex);
            }
        }

        public async Task<JResponse> Follow(string exhibitorId)
        {
            // The Server Failed response is returned only when SaveAsync throws. Any reply from
            // SaveAsync replaces it and is returned, even a null one or one without a Result.
            var result = new JResponse();
            result.ErrorMessage = "Server Failed";
            string uri = string.Format("/follow?exhibitorAspnetId={0}", exhibitorId);


            try
            {
                result = await SaveAsync(uri);
                if (result != null && result.Result != null)
                {
                    // The returned exhibitor replaces the cached row, so from then on its
                    // IsFollowing and FollowCount hold the server's values.
                    var exhibitor = result.Result.ToString().Deserialize<Exhibitor>();
                    SQLClient<Exhibitor>.Instance.InsertOrReplace(exhibitor);
                    return result;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("ExhibitorService", "Follow", ex);
            }  
            return result;
        }

        public async Task<JResponse> UnFollow(string exhibitorId)
        {
            var result = new JResponse();
            result.ErrorMessage = "Server Failed";
            // Follows the same flow as Follow, using the unfollow action, and has the same return
            // rules.
            string uri = string.Format("/unfollow?exhibitorAspnetId={0}", exhibitorId);
            try
            {
                result = await SaveAsync(uri);
                if (result != null && result.Result != null)
                {
                    var exhibitor = result.Result.ToString().Deserialize<Exhibitor>();
                    SQLClient<Exhibitor>.Instance.InsertOrReplace(exhibitor);
                    return result;
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("ExhibitorService", "UnFollow", ex);
            }
            return result;
        }


        #endregion
    }
}
