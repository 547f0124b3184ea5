/*
 * Holds the views of one comment row: the constructor looks them up once from the inflated row,
 * then sets the name in the medium font and the comment and time in the light font. The whole
 * set-up sits in one try block, so a failed lookup leaves later properties null and is logged.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Text.Util;

using Android.Support.V7.Widget;

namespace CalvaZo.Android
{
	internal class CommentListHolder : RecyclerView.ViewHolder
	{
		public LinearLayout lytComment { get; set; }
		public ImageView userDp { get; set; }
		public TextView userNameTxt { get; set; }
		public TextView UserCommentTxt { get; set; }
		public TextView userCommentTimeTxt { get; set; }

		public CommentListHolder (View v, Activity activity) : base (v)
		{
			try {
				//dp image
				userDp = v.FindViewById<ImageView> (Resource.Id.commentUserDpImg);
				//user name
				userNameTxt = v.FindViewById<TextView> (Resource.Id.nameTxt);
				userNameTxt.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
				//comment ,time
				UserCommentTxt = v.FindViewById<TextView> (Resource.Id.commentTxt);
				UserCommentTxt.SetTypeface (FontFactory.GetGothamLight (activity),TypefaceStyle.Normal);
				UserCommentTxt.SetLinkTextColor (Utils.TopNavBackgroundColor);
				// Links in the comment text are detected for every kind Linkify supports and drawn
				// in the nav colour.
				Linkify.AddLinks (UserCommentTxt, MatchOptions.All);
				userCommentTimeTxt = v.FindViewById<TextView>(Resource.Id.commentTimeTxt);
				userCommentTimeTxt.SetTypeface (FontFactory.GetGothamLight (activity),TypefaceStyle.Normal);

				lytComment = v.FindViewById<LinearLayout> (Resource.Id.lytComment);

			} catch (Exception e) {
				Utility.ExceptionHandler (Class.Name, "Comments ListHolder", e);
			}
		}
	}
}
