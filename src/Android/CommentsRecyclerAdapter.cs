/*
 * Shows a list of comments in a RecyclerView, with an optional load-more row in front of them.
 * When the list holds more than Utility.Limit comments, position 0 becomes a header row and every
 * comment shifts down by one. GetItemViewType, ItemCount, OnBindViewHolder and the row Tag all
 * apply that same offset of View_Header. Tapping a comment opens the commenter's profile with the
 * user serialized to JSON. Tapping the header asks the hosting CommentActivity to load more and
 * records the count seen then, which later decides whether the header stays visible. UpdateItem
 * swaps in a new list and rebinds everything.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Text.Util;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace CalvaZo.Android
{
    public class CommentsRecyclerAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type codes; View_Header's value 1 is also the shift applied to positions when the
        /// header row is present, and the single row ItemCount reports for an empty list.
        /// </summary>
        public int View_Item = 0;
        public int View_Header = 1;
        public Activity activity;
        /// <summary>
        /// Comment count recorded after the last load-more tap; -1 means no tap yet, so it can
        /// never match a real count.
        /// </summary>
        private int previousCount = -1;
        public List<CommentModel> _listComment;
        /// <summary>
        /// When set, OnBindViewHolder hides the load-more row whatever the counts are.
        /// </summary>
        public bool hideLoader;
       
        public CommentsRecyclerAdapter(Activity context, List<CommentModel> listComment)
        {
            activity = context;
            _listComment = listComment;
        }


        /// <summary>
        /// Header only at position 0 and only when the count exceeds Utility.Limit; with exactly
        /// Limit comments every position is a comment row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (position == 0 && _listComment.Count > Utility.Limit)
            {
                return View_Header;
            }
            else
            {
                return View_Item;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is HeaderListHolder)
            {
                try
                {
                    HeaderListHolder header = (HeaderListHolder)holder;   
                    // The spinner itself always stays hidden; only the message and its container
                    // are toggled, and the container is also the tap target.
                    header.progressBar.Visibility = ViewStates.Gone;
                    header.txt_LoadingMsg.Visibility=ViewStates.Visible;
                    header.lyt_ProgressBar.Visibility = ViewStates.Visible;
                    // Hidden when the count is unchanged since the last load-more tap, when
                    // hideLoader is set, or when fewer than Limit comments are loaded.
                    if (previousCount == _listComment.Count|| hideLoader || _listComment.Count<Utility.Limit) {
                        header.lyt_ProgressBar.Visibility=ViewStates.Gone;  
                    }
                    else{
                        header.lyt_ProgressBar.Visibility=ViewStates.Visible;
                    }  
                    // Removing before adding keeps a recycled holder from gathering a second
                    // handler each time it is rebound.
                    header.lyt_ProgressBar.Click-=txt_LoadimgMsg_Click;
                    header.lyt_ProgressBar.Click+=txt_LoadimgMsg_Click;  
                }
                catch (Exception exception)
                {
                    Utility.ExceptionHandler(this.Class.Name, "HeaderListHolder", exception);

                }
            }
            else
            {
                try
                {
                    CommentListHolder commentListHolder = (CommentListHolder)holder;

                    CommentModel comment;
                    // Same test as GetItemViewType: with a header at position 0, adapter position
                    // p maps to comment p - 1. For example, with 12 comments above the limit,
                    // ItemCount is 13 and position 5 shows _listComment[4].
                    if (_listComment.Count > Utility.Limit)
                    {
                        comment = _listComment[position - View_Header];
                    }
                    else
                    {
                        comment = _listComment[position];

                    }


                    commentListHolder.userNameTxt.Text = comment.User.LocaleFirstName + " " + comment.User.LocaleLastName;

                    commentListHolder.UserCommentTxt.Text = comment.Comment;
                    // CommentDate is converted to local time before the relative label is
                    // computed.
                    commentListHolder.txtCommentTime.Text = Utility.GetRelativeTimeComment(comment.CommentDate.ToLocalTime());

                    // Without an image path the view gets the shared placeholder instead of a
                    // remote load.
                    if (!string.IsNullOrEmpty(comment.User.ImagePath))
                    {
                        commentListHolder.userDp.Visibility = ViewStates.Visible;
                        Utils.SetRemoteImage(commentListHolder.userDp, comment.User.ImagePath, true, false, ContextCompat.GetDrawable(activity, Resource.Drawable.profile_placeholder), Utils.ThumbnailSize.None, 0, 3, 0, null);
                    }
                    else
                    {
                        Utils.SetPlaceHolder(activity, commentListHolder.userDp);
                    }

                    // The Tag holds the list index, not the adapter position, so lytComment_Click
                    // can index _listComment directly.
                    commentListHolder.lytComment.Tag = _listComment.Count > Utility.Limit ? position - View_Header : position;
                    commentListHolder.lytComment.Click -= lytComment_Click;
                    commentListHolder.lytComment.Click += lytComment_Click;
                }
                catch (Exception exception)
                {
                    Utility.ExceptionHandler(this.Class.Name, "CommentListHolder", exception);

                }
            }
        }



        /// <summary>
        /// viewType comes from GetItemViewType; anything other than View_Header gets a comment row.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;
            if (viewType == View_Header)
            {
                itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_load_more, parent, false);
                return new HeaderListHolder(itemView, this);
            }
            else
            {
                itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_comment_list, parent, false);
                return new CommentListHolder(itemView, this);
            }
        }

        /// <summary>
        /// Adds one row for the header when the count exceeds Utility.Limit; an empty list still
        /// reports one row.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (_listComment.Count > 0)
                {
                    if (_listComment.Count > Utility.Limit)
                    {
                        return _listComment.Count + View_Header;
                    }

                    return _listComment.Count;
                }

                else
                {
                    return View_Header;
                }

            }
        }

        /// <summary>
        /// Reads the list index that OnBindViewHolder stored in the row's Tag. It passes the
        /// matching user to UserProfileActivity as JSON under the key "User".
        /// </summary>
        private void lytComment_Click(object sender, EventArgs e)
        {
            try
            {
                LinearLayout lyt_comment = (LinearLayout)sender;
                int pos = (int)lyt_comment.Tag;
                var intent = new Intent(activity, typeof(UserProfileActivity));
                intent.PutExtra("User", JsonConvert.SerializeObject(_listComment[pos].User));
                activity.StartActivity(intent);
                Utils.EnterAnim(activity);
            }
            catch (Exception exception)
            {
                Utility.ExceptionHandler(this.Class.Name, "lytComment_Click", exception);

            }

        }

        /// <summary>
        /// Requires the adapter's activity to be a CommentActivity. previousCount is taken right
        /// after LoadAPI returns, and whenever a later bind sees that same count, the load-more row
        /// is hidden.
        /// </summary>
        private void txt_LoadimgMsg_Click(object sender, EventArgs e)
        {
            try
            {
                (activity as CommentActivity).LoadAPI(APIGetType.LoadMore);
                previousCount = _listComment.Count;
            }
            catch (Exception exception)
            {
                Utility.ExceptionHandler(this.Class.Name, "txt_LoadimgMsg_Click", exception);

            }
        }

        /// <summary>
        /// Holder for the load-more row inflated from view_load_more.
        /// </summary>
        private class HeaderListHolder : RecyclerView.ViewHolder
        {
            public ProgressBar progressBar { get; set; }
            public TextView txt_LoadingMsg { get; set; }
            public LinearLayout lyt_ProgressBar { get; set; }
            public HeaderListHolder(View v, CommentsRecyclerAdapter adapter) : base(v)
            {
                try
                {
                    progressBar = v.FindViewById<ProgressBar>(Resource.Id.loader);
                    lyt_ProgressBar = v.FindViewById<LinearLayout>(Resource.Id.lyt_progressBar);
                    txt_LoadingMsg = v.FindViewById<TextView>(Resource.Id.loadData);
                    txt_LoadingMsg.SetTypeface(FontFactory.GetGothamLight(adapter.activity), TypefaceStyle.Normal);
                }
                catch (Exception exception)
                {
                    Utility.ExceptionHandler(this.Class.Name, "HeaderListHolder", exception);

                }
            }

        }

        /// <summary>
        /// Holder for one comment row; fonts, links and link color are set once at construction,
        /// not on each bind.
        /// </summary>
        private class CommentListHolder : RecyclerView.ViewHolder
        {

            public ImageView userDp { get; set; }
            public TextView userNameTxt { get; set; }
            public TextView UserCommentTxt { get; set; }
            public TextView userCommentTimeTxt { get; set; }
            public LinearLayout lytComment { get; set; }
            public TextView txtCommentTime { get; set; }

            public CommentListHolder(View v, CommentsRecyclerAdapter adapter) : base(v)
            {
                try
                {
                    userDp = v.FindViewById<ImageView>(Resource.Id.userDp);
                    userNameTxt = v.FindViewById<TextView>(Resource.Id.commentAddedUserName);
                    UserCommentTxt = v.FindViewById<TextView>(Resource.Id.userComment);
                    // userCommentTimeTxt and txtCommentTime both look up commentTimeTxt, so they
                    // refer to the same TextView.
                    userCommentTimeTxt = v.FindViewById<TextView>(Resource.Id.commentTimeTxt);
                    lytComment = v.FindViewById<LinearLayout>(Resource.Id.lytUserComment);
                    txtCommentTime = v.FindViewById<TextView>(Resource.Id.commentTimeTxt);
                    userNameTxt.SetTypeface(FontFactory.GetGothamLight(adapter.activity), TypefaceStyle.Bold);
                    UserCommentTxt.SetTypeface(FontFactory.GetGothamLight(adapter.activity), TypefaceStyle.Normal);
                    userCommentTimeTxt.SetTypeface(FontFactory.GetGothamLight(adapter.activity), TypefaceStyle.Normal);
                    txtCommentTime.SetTypeface(FontFactory.GetGothamLight(adapter.activity), TypefaceStyle.Normal);
                    Linkify.AddLinks(UserCommentTxt, MatchOptions.All);
                    UserCommentTxt.SetLinkTextColor(Utils.TopNavBackgroundColor);
                }
                catch (Exception exception)
                {
                    Utility.ExceptionHandler(this.Class.Name, "CommentListHolder", exception);

                }
            }
        }

        /// <summary>
        /// Replaces the list reference rather than copying into it, then rebinds every row; the
        /// header test and position offsets follow the new count.
        /// </summary>
        public void UpdateItem(List<CommentModel> commentList)
        {
            _listComment = commentList;
            NotifyDataSetChanged();

        }
    }
}
