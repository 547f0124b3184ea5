/*
 * Holds the views of one post row in a RecyclerView list. The constructor looks each view up once
 * from the inflated row, applies the app's fonts, sets the row background and zero margins, and
 * hides the four post image slots, so binding code only has to fill and show these properties.
 * Every step sits in one try block: the first failed lookup or cast stops the rest, leaves later
 * properties null, and passes the error to Utility.ExceptionHandler.
 */
using System;
using System.Timers;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Android.Support.V4.Content;
using Android.Util;

using Android.Graphics.Drawables;
using Android.Support.V4.View;

using Android.Text;
using Android.Graphics;
using Android.Media;
using Android.Content.PM;

namespace CalvaZo.Android
{
	/// <summary>
	/// Row holder for a post item; the activity argument is used only to resolve colours and
	/// typefaces and is not kept.
	/// </summary>
	internal class ActivityListHolder : RecyclerView.ViewHolder
	{
		/// <summary>
		/// Plain field that this constructor does not set, so it reads 0 until something assigns
		/// it.
		/// </summary>
		public int itemPosition;
		public LinearLayout lytPost { get; set; }
		public LinearLayout lytSubParent { get; set; }
		public ImageView userDp { get; set; }

		public TextView NameTxt { get; set; }
		public TextView UserDesigTxt { get; set; }
		public TextView CommentTimeTxt { get; set; }
		public TextView CommentTxt { get; set; }
		public ImageView CommentImg { get; set; }

		public LinearLayout ImgViewPagerLayout { get; set; }
		public ViewPager viewPager { get; set; }
		public CirclePageIndicator circleIndicator { get; set; }

		public LinearLayout lytLikeCount { get; set; }
		public TextView txtViewLikeCount { get; set; }
		public ImageView imgViewLikeImg { get; set; }

		public LinearLayout lytCommentCount { get; set; }
		public TextView txtViewCommentCount { get; set; }

		public RelativeLayout lytMore { get; set; }
		public ImageView imgMoreImage { get; set; }

		public LinearLayout lytAudio { get; set; }
		public TextView txtPlayIcon { get; set; }
		public ProgressBar progressBar { get; set; }
		public TextView txtFileName { get; set; }
		public TextView txtStartTime { get; set; }
		public TextView txtStopTime { get; set; }

		public LinearLayout lytProfile { get; set; }
		public RelativeLayout lytVideo { get; set; }
		public ImageView videoThumbnail { get; set; }
		public RelativeLayout lytPlayVideo { get; set; }
		public LinearLayout lytComment { get; set; }
		public LinearLayout lytImage { get; set; }
		public ImageView imgPostTop { get; set; }
		public ImageView imgPostBottom { get; set; }
		public ImageView imgPostLeft { get; set; }
		public ImageView imgPostRight { get; set; }

		public ActivityListHolder (View v, Activity activity) : base (v)
		{
			try {
				//main layout
				lytPost = v.FindViewById<LinearLayout> (Resource.Id.lytPost);
				//parent layout
				lytSubParent = v.FindViewById<LinearLayout> (Resource.Id.lytSubParent);
				// The colour resource is resolved through ContextCompat against the activity, then
				// passed through Utils.GetColorFromHex before it is applied.
				lytSubParent.SetBackgroundColor (Utils.GetColorFromHex (ContextCompat.GetColor (activity,Resource.Color.presenter_post_view_background_color)));
				// The cast assumes the row's parent gives LinearLayout parameters; any other kind
				// throws here, and the catch skips every lookup that follows.
				LinearLayout.LayoutParams lytSubParentParam = (LinearLayout.LayoutParams)lytSubParent.LayoutParameters;
				lytSubParentParam.SetMargins (0,0,0,0);
				// Assigning the parameters back is what applies the zeroed margins, since changing
				// the object alone does not relayout the view.
				lytSubParent.LayoutParameters = lytSubParentParam;
				//userDp image
				userDp = v.FindViewById<ImageView> (Resource.Id.userDpImg);
				//NameTxt postuser
				NameTxt = v.FindViewById<TextView> (Resource.Id.nameTxt);
				// The name uses the medium weight; the designation, time and comment text below
				// use the light weight.
				NameTxt.SetTypeface (FontFactory.GetGothamMedium (activity),TypefaceStyle.Normal);
				//UserDesigTxt 
				UserDesigTxt = v.FindViewById<TextView> (Resource.Id.userDesigTxt);
				UserDesigTxt.SetTypeface (FontFactory.GetGothamLight (activity),TypefaceStyle.Normal);
				//CommentTimeTxt comment time
				CommentTimeTxt = v.FindViewById<TextView> (Resource.Id.commentTimeTxt);
				CommentTimeTxt.SetTypeface (FontFactory.GetGothamLight (activity),TypefaceStyle.Normal);
				lytProfile = v.FindViewById<LinearLayout> (Resource.Id.lytProfile);
				//CommentTxt
				CommentTxt = v.FindViewById<TextView> (Resource.Id.commentTxt);
				CommentTxt.SetTypeface (FontFactory.GetGothamLight (activity),TypefaceStyle.Normal);
				//CommentImg
				CommentImg = v.FindViewById<ImageView> (Resource.Id.userCommentImg);
				lytComment = v.FindViewById<LinearLayout> (Resource.Id.lytComment);

				// The image pager, its indicator and the like, comment and more controls are only
				// looked up here, with no further set-up.
				ImgViewPagerLayout = v.FindViewById<LinearLayout> (Resource.Id.imgViewPagerLayout);
				//viewPager
				viewPager = v.FindViewById<ViewPager> (Resource.Id.pager_introduction);
				//circleIndicator
				circleIndicator = v.FindViewById<CirclePageIndicator> (Resource.Id.indicator);
				//lytLikeCount
				lytLikeCount = v.FindViewById<LinearLayout> (Resource.Id.lytLikeCount);
				//imgViewLikeImg
				imgViewLikeImg = v.FindViewById<ImageView> (Resource.Id.imgViewLikeImg);
				//LikeCount
				txtViewLikeCount = v.FindViewById<TextView> (Resource.Id.txtViewLikeCount);
				//lytMore
				lytMore = v.FindViewById<RelativeLayout> (Resource.Id.lytMore);
				//imgMoreImage
				imgMoreImage = v.FindViewById<ImageView> (Resource.Id.imgMoreImage);
				//lytCommentCount
				lytCommentCount = v.FindViewById<LinearLayout> (Resource.Id.lytCommentCount);
				//CommentCount
				txtViewCommentCount = v.FindViewById<TextView> (Resource.Id.txtViewCommentCount);

				lytAudio = v.FindViewById<LinearLayout> (Resource.Id.lytAudio);
				txtStartTime = v.FindViewById<TextView> (Resource.Id.txtStartTime);
				// The audio start and stop times use the book weight.
				txtStartTime.SetTypeface (FontFactory.GetGothamBook (activity), TypefaceStyle.Normal);
				txtStopTime = v.FindViewById<TextView> (Resource.Id.txtStopTime);
				txtStopTime.SetTypeface (FontFactory.GetGothamBook (activity), TypefaceStyle.Normal);

				txtPlayIcon = v.FindViewById<TextView> (Resource.Id.txtPlayIcon);

				// The play control is a text view in the icon font, so its text is a glyph code
				// rather than a word.
				txtPlayIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);

				progressBar = v.FindViewById<ProgressBar> (Resource.Id.progressBar);

				// The video parts are only looked up; their visibility is left as the layout sets
				// it.
				lytVideo = v.FindViewById<RelativeLayout> (Resource.Id.lytVideo);
				videoThumbnail = v.FindViewById<ImageView> (Resource.Id.videoThumbnail);
				lytPlayVideo = v.FindViewById<RelativeLayout> (Resource.Id.lytPlayVideo);

				//Image Layout
				lytImage = v.FindViewById<LinearLayout> (Resource.Id.lytImage);

				imgPostTop = v.FindViewById<ImageView> (Resource.Id.imgPostTop);
				imgPostLeft = v.FindViewById<ImageView> (Resource.Id.imgPostleft);
				imgPostBottom = v.FindViewById<ImageView> (Resource.Id.imgPostBottom);
				imgPostRight = v.FindViewById<ImageView> (Resource.Id.imgPostRight);
				// Each new holder starts with no image background and all four image slots gone,
				// and they stay hidden until binding code makes them visible.
				lytImage.Background = null;
				imgPostTop.Visibility = ViewStates.Gone;
				imgPostBottom.Visibility = ViewStates.Gone;
				imgPostLeft.Visibility = ViewStates.Gone;
				imgPostRight.Visibility = ViewStates.Gone;

			} catch (System.Exception e) {
				// This is logged under the constructor's name; the holder is still created, so
				// callers may see null properties.
				Utility.ExceptionHandler (Class.Name, "ActivityListHolder", e);
			}
		}
	}
}
