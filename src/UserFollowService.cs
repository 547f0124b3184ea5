/*
 * Follows and unfollows users on the remote service and mirrors the result into cached Participant
 * rows. FollowUnFollow flips the local flag first, then starts Follow or UnFollow for each
 * matching participant. When the event has a subscriber, those methods copy the server's
 * IsFollowing onto every participant with the returned UserId and raise the static
 * OnFollowUnfollow event. Errors are reported to Utility.ExceptionHandler instead of thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalvaZo
{
    public class UserFollowService : BaseService<By>
    {
        /// <summary>
        /// The event is static, so one subscription hears results from every instance of the
        /// service.
        /// </summary>
        public static event Action<By> OnFollowUnfollow;

        public override string ServiceName => "mUser";

        public async Task FollowUnFollow(string userId)
        {
            try {
                var participants = SQLClient<Participant>.Instance.GetAll().Where (x => x.UserId == userId).ToList();
                // With no cached participant for userId, nothing is toggled and no request is
                // sent. Each matching row toggles its own flag, so two rows that were both
                // unfollowed become followed and send two follow requests.
                if(participants != null && participants.Count > 0) {
                    foreach (var item in participants)
                    {
                        bool isFollow = !item.IsFollowing;
                        item.IsFollowing = isFollow;
                        SQLClient<Participant>.Instance.InsertOrReplace(item);
                        if (isFollow)
                        {
                            // Follow and UnFollow are started without await, so this method
                            // returns before the server replies; failures are handled inside those
                            // methods.
                            Follow(item.UserId);
                        }
                        else
                        {
                            UnFollow(item.UserId);   
                        }    
                    }
                }
            } catch(Exception ex) {
                Utility.ExceptionHandler("SponsorsService", "FollowUnFollow", ex);
            }
        }
        public async Task<JResponse<By>> Follow(string followToUserId)
        {
            JResponse<By> response = null;
            try
            {
                response = await SaveAsyncDeserialized(null, $"/follow?followToUserId={followToUserId}");

                // Cached rows are updated only inside this check, so with no event subscriber the
                // server's IsFollowing is not written back.
                if (response != null && response.Result != null && OnFollowUnfollow != null)
                {
                    var participants = SQLClient<Participant>.Instance.GetAll().Where (x => x.UserId == response.Result.UserId).ToList ();
                    if (participants != null && participants.Count > 0) {
                        foreach (var item in participants)
                        {
                            // The server's IsFollowing replaces the flag that FollowUnFollow set
                            // before the request.
                            item.IsFollowing = response.Result.IsFollowing;
                            SQLClient<Participant>.Instance.InsertOrReplace (item);
                        }
                    }
                    OnFollowUnfollow.Invoke(response.Result);
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("UserFollowService", "Follow", ex);
            }
            return response;
        }

        /// <summary>
        /// Follows the same flow as Follow against the unfollow endpoint, including the cache
        /// update that depends on a subscriber.
        /// </summary>
        public async Task<JResponse<By>> UnFollow(string followToUserId)
        {
            JResponse<By> response = null;
            try
            {
                response = await SaveAsyncDeserialized(null, $"/unfollow?followToUserId={followToUserId}");

                if (response != null && response.Result != null && OnFollowUnfollow != null)
                {
                    var participants = SQLClient<Participant>.Instance.GetAll().Where (x => x.UserId == response.Result.UserId).ToList ();
                    if (participants != null && participants.Count > 0) {
                        foreach (var item in participants)
                        {
                            item.IsFollowing = response.Result.IsFollowing;
                            SQLClient<Participant>.Instance.InsertOrReplace (item);
                        }
                    }
                    OnFollowUnfollow.Invoke(response.Result);
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler("UserFollowService", "UnFollow", ex);
            }
            return response;
        }
    }
}
