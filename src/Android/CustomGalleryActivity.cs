/*
 * Lets the user pick photos or videos from the device media store in a grid and returns the choice
 * to the caller as the activity result. The intent action read in OnCreate decides single or
 * multiple pick, and init loads photos first through RetriveMedia. getGalleryPhotos and
 * GetGalleryVideos rebuild the shared galleryList from MediaStore cursors; for videos,
 * GetThumbnailPathForLocalFile and GetFileId look up a thumbnail path. Grid taps flow through
 * ActionBarSelected, which updates the adapter selection, the title and the menu items. The Done
 * action view calls OkHandle, which packs the selection into the result intent and finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Provider;
using Android.Runtime;
using Android.Widget;

using Android.Database;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Newtonsoft.Json;


using Android.Media;
using Android.Support.V7.App;
using Android.Support.V7.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Other components start this activity with one of the two pick actions below; any other
	/// action falls through init without a click listener.
	/// </summary>
	[Activity (Theme = "@style/AppTheme",ScreenOrientation= global::Android.Content.PM.ScreenOrientation.Portrait)]
	[IntentFilter(new[]{ "welriria.ACTION_MULTIPLE_PICK", "welriria.ACTION_PICK" }, Categories = new[]{ "android.intent.category.DEFAULT" })]
	public class CustomGalleryActivity : BaseActivity, AdapterView.IOnItemClickListener
	{
		// These views are looked up in OnCreate, and every later method assumes they are set.
		global::Android.Support.V7.Widget.Toolbar toolbar;
		GridView gridGallery;
		Handler handler;
		// Holds the grid items and the selection; OkHandle reads its Selected items when building
		// the result.
		WritePostGalleryAdapter adapter;

		ImageView imgNoMedia;


		// Reused by both media loaders; each load clears it and refills it, so it only ever holds
		// the most recent query.
		List<CustomGallery> galleryList;

		// Projection for the thumbnail table query in GetThumbnailPathForLocalFile.
		static public string[] thumbColumns = { MediaStore.Video.Thumbnails.Data };
		// Projection for GetFileId, which only needs the row id.
		static public string[] mediaColumns = { MediaStore.Video.Media.InterfaceConsts.Id };

		// Both menu items are null until OnCreateOptionsMenu runs; callers that touch them rely on
		// their own try blocks.
		private IMenuItem mMediaSwitcher;
		private IMenuItem mDone;

		private string action;
		// Holds the media type currently shown, and it is passed to the adapter on every toggle.
		MediaType mediaType = new MediaType ();
		protected override void OnCreate(Bundle bundle) {
			try{
			base.OnCreate (bundle);
			// The action must be read before init, since init branches on it to pick single or
			// multiple selection.
			action = Intent.Action;
			SetContentView (Resource.Layout.gallery);
			toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
			imgNoMedia = FindViewById<ImageView> (Resource.Id.imgNoMedia);
			gridGallery = FindViewById<GridView> (Resource.Id.gridGallery);
			SetUpActionBar ();
			// Finish only schedules the close; init still runs, and its exception is caught there.
			if (action == null) {
				Finish ();
			}
			init ();
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}

		}
		private void init() {
			try{
			handler = new Handler ();
			galleryList = new List<CustomGallery>(); 
			adapter = new WritePostGalleryAdapter (this);
			// -1 marks that no item is selected yet.
			adapter.Selectedindex = -1;
			if (string.Compare(action , "welriria.ACTION_MULTIPLE_PICK",StringComparison.InvariantCultureIgnoreCase )==0)
			{
				gridGallery.OnItemClickListener=this;
				adapter.IsMultiplePick = true;
			}
			else if (action.Equals("welriria.ACTION_PICK",StringComparison.Ordinal ))
			{
				gridGallery.OnItemClickListener=this;
				adapter.IsMultiplePick=false;
			}

			adapter.NotifyDataSetChanged ();
			mediaType.mediaSelected = SelectedMedia.Photos;
			// The media is loaded before the adapter is attached, but the load itself runs later
			// through the handler.
			RetriveMedia (mediaType.mediaSelected);
			gridGallery.Adapter = adapter;
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "init", ex);
			}
		}
		// Task.Run only posts to the handler, and that handler was made on the UI thread in init.
		// The cursor query and AddAll therefore run on the UI thread, which is what the adapter
		// and imgNoMedia need.
		public void RetriveMedia(SelectedMedia type){
			try{
			System.Threading.Tasks.Task.Run (() => {
				handler.Post (() => {
					if(type == SelectedMedia.Photos){
						adapter.AddAll (getGalleryPhotos (),false);
					}else{
						adapter.AddAll(GetGalleryVideos (),false);
					}
					checkImageStatus ();

				});

			});
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "RetriveMedia-->", ex);
			}
		}





		// Shows the empty-media image when the adapter has no items and hides it otherwise; it
		// runs after every load.
		private void checkImageStatus() {
			try{
			if (adapter.IsEmpty) {
				imgNoMedia.Visibility = ViewStates.Visible;
			} else {
				imgNoMedia.Visibility = ViewStates.Gone;
			}
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "checkImageStatus", ex);
			}
		}    
		// Photos
		private List<CustomGallery> getGalleryPhotos() {


			try{
			if (galleryList.Count > 0 && galleryList!=null) {
				galleryList.Clear ();
				galleryList = null;
				galleryList = new List<CustomGallery>();
			}
			string[] columns = { MediaStore.Images.Media.InterfaceConsts.Data ,MediaStore.Images.Media.InterfaceConsts.Id};

			// Rows come back in ascending id order and are reversed below, so ids 1, 2, 3 end up
			// as 3, 2, 1 and newer entries come first.
			string orderBy = MediaStore.Images.Media.InterfaceConsts.Id;
			var cursor = ContentResolver.Query (MediaStore.Images.Media.ExternalContentUri,columns , null,  null, orderBy);
				if (cursor != null&& cursor.Count>0)
				{
					while (cursor.MoveToNext())
					{
						CustomGallery item = new CustomGallery();
						int dataColumn = cursor.GetColumnIndex(MediaStore.Images.Media.InterfaceConsts.Data);
						item.SdCardPath = cursor.GetString(dataColumn);
						item.mediaSelected = SelectedMedia.Photos;
						galleryList.Add(item);
					}
				}
				if (cursor != null)
					cursor.Close ();

			}catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "getGalleryPhotos", ex);
			} 
			// This runs even after an exception, so the caller gets whatever rows were read before
			// the failure.
			galleryList.Reverse ();
			return galleryList;

		}


		private List<CustomGallery> GetGalleryVideos(){

			try{

			if (galleryList.Count > 0 && galleryList!=null) {
				galleryList.Clear ();
				galleryList = null;
				galleryList = new List<CustomGallery>();
			}

			ICursor cursor;
			// Only the data and id columns are read below; the other projected columns are not
			// used.
			string[] columns = { MediaStore.Video.Media.InterfaceConsts.Data,MediaStore.Video.Media.InterfaceConsts.Id,MediaStore.Video.Thumbnails.Data,MediaStore.Video.Media.InterfaceConsts.MiniThumbMagic };

			string orderBy = MediaStore.Images.Media.InterfaceConsts.Id;
			cursor = ContentResolver.Query (MediaStore.Video.Media.ExternalContentUri,columns , null,  null, orderBy);   


				if (cursor != null&& cursor.Count>0)
				{
					while (cursor.MoveToNext())
					{
						CustomGallery item = new CustomGallery();
						int dataColumn = cursor.GetColumnIndex(MediaStore.Video.Media.InterfaceConsts.Data);
						// For videos, videoSdCardPath holds the file path and SdCardPath holds the
						// thumbnail path, which is what the grid shows.
						item.videoSdCardPath= cursor.GetString(dataColumn);	

						var id = cursor.GetInt(cursor.GetColumnIndexOrThrow(MediaStore.Video.Media.InterfaceConsts.Id));
						// Builds the per-item content URI, such as ExternalContentUri/42 for id
						// 42, which GetThumbnailPathForLocalFile queries again.
						var uri = global::Android.Net.Uri.WithAppendedPath(global::Android.Provider.MediaStore.Video.Media.ExternalContentUri, id.ToString());
						Console.Error.WriteLine (uri.ToString ());
						// This can be null when no thumbnail row exists.
						string thumbnailPath = GetThumbnailPathForLocalFile(this, uri);
						item.SdCardPath = thumbnailPath;

						galleryList.Add(item);
						Console.Error.WriteLine("data-->{0}",item.videoSdCardPath + ", " + item.SdCardPath + ", " + item.mediaSelected);
					}
				}
				if (cursor != null)
					cursor.Close ();


			}catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "Get Gallery Videos", ex);
			} 
			galleryList.Reverse ();
			return galleryList;
		}
		// Resolves the video id from the URI, asks MediaStore for the micro thumbnail so a
		// thumbnail row exists, then reads that row's file path by video id. It returns null when
		// no row matches or the query fails.
		private string GetThumbnailPathForLocalFile(Activity context, global::Android.Net.Uri fileUri) {

			long fileId = GetFileId(context, fileUri);

			// The returned bitmap is discarded; the call is only there so the thumbnail gets
			// created and stored before the query below.
			MediaStore.Video.Thumbnails.GetThumbnail(context.ContentResolver, fileId, VideoThumbnailKind.MicroKind, null);

			ICursor thumbCursor = null;
			try {
				// The selection is built by concatenating the numeric id, for example "video_id =
				// 42".
				thumbCursor = context.ContentResolver.Query(MediaStore.Video.Thumbnails.ExternalContentUri,thumbColumns,MediaStore.Video.Thumbnails.InterfaceConsts.VideoId + " = "+ fileId,null, null);

				if (thumbCursor.MoveToFirst()) {

					return thumbCursor.GetString(thumbCursor.GetColumnIndex(MediaStore.Video.Thumbnails.InterfaceConsts.Data));
				}

			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "GetThumbnailPathForLocalFile", ex);
			} finally {
				if (thumbCursor != null)
					thumbCursor.Close ();
			}
			return null;
		}

		// Returns the _id of the first row behind the URI, or 0 when there is no row or the query
		// throws.
		private long GetFileId(Activity context, global::Android.Net.Uri fileUri) {
			try{
			ICursor cursor = context.ContentResolver.Query(fileUri, mediaColumns, null, null, null);

			if (cursor.MoveToFirst()) {
				int columnIndex = cursor.GetColumnIndexOrThrow(MediaStore.Video.Media.InterfaceConsts.Id);
				long id = cursor.GetInt(columnIndex);
				cursor.Close();
				return id;
			}
			cursor.Close();
			return 0;
			}catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "GetFileId", ex);
				return 0;
			}
		}



		// In single-pick mode it returns a one-element string array under "path", using the last
		// item in the selection. Otherwise all selected items go out as JSON under "media". With
		// an empty selection in single-pick mode the index is -1, the exception reaches the
		// handler, and no result is set.
		public void OkHandle(object sender,EventArgs e){
			try{
			if (action == "welriria.ACTION_PICK") {
				var data = adapter.Selected.ToList ();
				var item = data [data.Count - 1];
				string[] all_path = new string[]{ item.SdCardPath };
				Intent result = new Intent ().PutExtra ("path", all_path);
				SetResult (Result.Ok, result);
				Finish ();
			} else {
				var selected = adapter.Selected.ToList ();
				Console.Error.WriteLine (" selected.count-->{0}", selected.Count);
				Intent data = new Intent ();
				data.PutExtra ("media", JsonConvert.SerializeObject (selected));
				SetResult (Result.Ok, data);
				Finish ();
			}
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "OkHandle", ex);
			}
		}

		// The selection is toggled first, so the count checked here already includes this tap.
		void AdapterView.IOnItemClickListener.OnItemClick(AdapterView parent, View view, int position, long id) {

			try{
			ActionBarSelected (position);
			bool hasSelected = adapter.getSelectedCount ()>0 ;

			if (hasSelected) {
				adapter.ChangeSelection (view, position);
			} else {
				adapter.selectAll (false);
			}
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "OnItemClick", ex);
			}
		}

		// Toggles the item at position and updates the title and menu, for example 3 selected
		// items gives the title "3 Selected". When the count drops to zero the title is cleared,
		// Done is hidden and the photo/video switcher comes back.
		public void ActionBarSelected(int position) {

			try{

			adapter.toggleSelection (position,mediaType);
			bool hasSelected = adapter.getSelectedCount()>0;

			if (hasSelected) {
				onHasSelected ();
				SupportActionBar.Title =  adapter.getSelectedCount().ToString () + " Selected";
			} else if (!hasSelected) {
				onHasNoSelected ();
				SupportActionBar.Title = string.Empty;
			}

			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "ActionBarSelected", ex);
			}
		}

		void SetUpActionBar()
		{
			try{

			// The colours are applied before SetSupportActionBar so the bar takes them on from the
			// start.
			toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
			toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
			SetSupportActionBar (toolbar);

			
			SupportActionBar.SetHomeButtonEnabled(true);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.left_arrow);
			
			Utils.EditToolbar(toolbar,this);
			}catch(Exception ex){
				Console.Error.WriteLine ("exception --->"+ex);
			}


		}
	
		protected override void OnResume(){ base.OnResume (); }

		protected override void OnPause (){ base.OnPause (); }




		// The Done item uses a custom action view, so taps on it do not reach
		// OnOptionsItemSelected; the view's Click is wired straight to OkHandle instead.
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			try{
			MenuInflater.Inflate(Resource.Menu.menu_gallery, menu);
			LayoutInflater inflater = this.LayoutInflater;
			try{
				// The inner try lets a failure while building the Done view still leave
				// mMediaSwitcher assigned below.
				mDone = menu.FindItem(Resource.Id.gallery_menu_done);
				View view = inflater.Inflate(Resource.Layout.SelectDone, null, false);
			TextView tvDone = view.FindViewById<TextView>(Resource.Id.txtDone);
			tvDone.Text = Resources.GetString (Resource.String.action_done);
			tvDone.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
			tvDone.SetTextColor (Utils.TopNavBarForegroundColor);
			tvDone.Click+= OkHandle;

			mDone.SetActionView(view);
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "OnCreateOptionsMenu", ex);
			}
			mMediaSwitcher = menu.FindItem (Resource.Id.photo_video_switcher);
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "OnCreateOptionsMenu-->", ex);
			}
			return base.OnCreateOptionsMenu(menu);
		}



		public override bool OnOptionsItemSelected(IMenuItem item) {

			try{
			switch (item.ItemId) {
			case global::Android.Resource.Id.Home:
				OnBackPressed ();
				return true;
			case Resource.Id.photo_video_switcher:
				syncIconMenu (mediaType.mediaSelected);
				return true;
			// This case only consumes the event, since OkHandle handles Done through the action
			// view's click.
			case Resource.Id.gallery_menu_done:
				return true;
			default:
				return base.OnOptionsItemSelected(item);
			}
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "OnOptionsItemSelected-->", ex);
				return base.OnOptionsItemSelected(item);
			}
		}


		// Flips to the other media type and reloads the grid. The icon is set to the type being
		// left, so while videos show, the photos icon offers the way back.
		public void syncIconMenu(SelectedMedia type){
			try{
			switch (type) {
			case SelectedMedia.Photos:
				mMediaSwitcher.SetIcon (Resource.Drawable.photos);
				mediaType.mediaSelected = SelectedMedia.Videos;
				RetriveMedia (mediaType.mediaSelected);
				break;
			case SelectedMedia.Videos:
				mMediaSwitcher.SetIcon (Resource.Drawable.video);
				mediaType.mediaSelected = SelectedMedia.Photos;
				RetriveMedia (mediaType.mediaSelected);
				break;
			default:
				break;

			}
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "syncIconMenu-->", ex);
			}
		}

		// Called when the selection becomes empty: Done is hidden and the media switcher is shown
		// again.
		public void onHasNoSelected() {
			try{
			mDone.SetVisible (false);
			syncMediaOptions ();
			}catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "onHasNoSelected", ex);
			}

		}

		public void onHasSelected() {

			try{
			showDone ();
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "onHasSelected", ex);
			}
		}

		// While something is selected the switcher is hidden, so the user cannot change media type
		// in the middle of a selection.
		private void showDone() {

			try{
			mDone.SetVisible (true);
			mMediaSwitcher.SetVisible (false);
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "showDone", ex);
			}
		}

		private void syncMediaOptions(){
			try{
			mMediaSwitcher.SetVisible (true);
			}catch(Exception ex){
				Utility.ExceptionHandler (this.Class.Name, "syncMediaOptions", ex);
			}
		}
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			// The exit animation is run after Finish so it plays as this activity closes.
			Finish ();
			Utils.ExitAnim (this);
		}
	}
	/// <summary>
	/// Mutable holder for the shown media type, shared with the adapter through toggleSelection.
	/// </summary>
	public class MediaType{
		public SelectedMedia mediaSelected { get; set; }
	}
}
