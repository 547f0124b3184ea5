/*
 * Backs a picker and queue of local photos and videos held as CustomGallery items in data. AddAll
 * replaces the items and sets post mode, which styles rows as they are inflated. In post mode a
 * row shows a remove button on a full-width image; otherwise it shows a selection counter.
 * Selection order is kept apart from the items in _savedPositions, and toggleSelection limits it
 * to five photos in multiple-pick mode and one item otherwise. GetView numbers each selected row
 * by its place in that list. The file also defines the action strings, the CustomGallery item
 * model and the ViewHolder used by the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Graphics.Drawables;
using Android.Provider;
using Android.App;
using Android.Content;
using Square.Picasso;
using Java.IO;

namespace CalvaZo.Android
{
	public class WritePostGalleryAdapter : BaseAdapter<CustomGallery>
	{
		/// <summary>
		/// Reset at the start of every GetView call; it only ever refers to the row being bound.
		/// </summary>
		ViewHolder holder;
		/// <summary>
		/// Read only when a new row is inflated, so changing it later does not restyle rows that
		/// are recycled.
		/// </summary>
		bool IsPost = false;
		readonly Activity mContext;
		/// <summary>
		/// Row positions in the order they were selected; an entry's index plus one is the number
		/// shown on that row. RemoveAt and AddAll change data but leave this list as it is.
		/// </summary>
		private List<int> _savedPositions;
		readonly LayoutInflater inflater;
		public List<CustomGallery> data;
		private bool isActionMultiplePick;

		public int Selectedindex { get; set; }

		public WritePostGalleryAdapter (Activity c)
		{
			mContext = c;
			data = new List<CustomGallery> ();
			inflater = (LayoutInflater)c.GetSystemService (Context.LayoutInflaterService);
			_savedPositions = new List<int>();
		}

		public override int Count
		{
			get { return data.Count; }
		}

		/// <summary>
		/// Any index of zero or below returns the first item, and an empty list throws.
		/// </summary>
		public override CustomGallery this [int index] 
		{
			get 
			{
				if (index > 0)
				return data [index];
				return data[0];
			}
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public bool IsMultiplePick 
		{
			get{ return isActionMultiplePick; }
			set{ isActionMultiplePick = value; }
		}

		/// <summary>
		/// Sets the IsSelected flag on each item; this does not touch _savedPositions, so the
		/// numbered selection is unchanged.
		/// </summary>
		public void selectAll (bool selection)
		{
			try
			{
				for (int i = 0; i < data.Count; i++) {
					data [i].IsSelected = selection;
				}
				NotifyDataSetChanged ();
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "selectAll", ex);
			}
		}

		/// <summary>
		/// All returns true for an empty list, so this is true when there are no items.
		/// </summary>
		public bool AllSelected
		{
			get {
				return data.All (x => x.IsSelected);
			}
		}

		public bool AnySelected
		{
			get {
				return data.Any (x => x.IsSelected);
			}
		}

		/// <summary>
		/// Returns a snapshot copy, so later changes to data do not alter a list already handed
		/// out.
		/// </summary>
		public IEnumerable<CustomGallery> Selected
		{
			get {
				return data.Where (x => x.IsSelected).ToList ();
			}
		}

		/// <summary>
		/// The list is cleared before the new files are added, so this replaces the items rather
		/// than appending. NotifyDataSetChanged sits outside the try and runs even if adding fails.
		/// </summary>
		public void AddAll (IEnumerable<CustomGallery> files,bool post)
		{
			try
			{
				data.Clear ();
				data.AddRange (files);
				IsPost = post;
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "AddAll", ex);
			}
			NotifyDataSetChanged ();
		}

		/// <summary>
		/// Flips the IsSelected flag without calling NotifyDataSetChanged, so the list is not
		/// redrawn here.
		/// </summary>
		public void ChangeSelection (View v, int position)
		{
			try
			{
				data [position].IsSelected = !data [position].IsSelected;
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "ChangeSelection", ex);
			}
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			holder = null;
			try 
			{
					var item = data[position];
					if (convertView != null)
					{ 
						holder = (ViewHolder)convertView.Tag;
					}
						// A null convertView means a fresh row, which is inflated and given a new
						// holder; otherwise the holder comes from the recycled row's Tag.
						if( convertView == null)
						{
							convertView = inflater.Inflate(Resource.Layout.MultiImageQueueItem , null);
							holder = new ViewHolder();
							holder.ImgQueue = convertView.FindViewById<BorderedImageView>(Resource.Id.ImgQueue);
							holder.txtCount =  convertView.FindViewById<TextView> (Resource.Id.txtCount);
							holder.ImgRemoveImg = convertView.FindViewById<ImageView> (Resource.Id.ImgRemoveImg);
							holder.ImgVideoIcon = convertView.FindViewById<ImageView> (Resource.Id.IcVideoMark);

							holder.ImgRemoveImg.SetBackgroundColor (Utils.TopNavBackgroundColor);
							holder.txtCount.SetBackgroundColor (Utils.TopNavBackgroundColor);
							if(IsPost==true)
							{
							holder.ImgRemoveImg.Visibility = ViewStates.Visible;
							holder.txtCount.Visibility = ViewStates.Gone;	
							// In post mode the image is as tall as the screen is wide, so it is
							// 1080 pixels tall on a 1080-pixel-wide display. It is padded by 16dp
							// at the sides and 10dp at the top and bottom.
							holder.ImgQueue.LayoutParameters.Height = mContext.Resources.DisplayMetrics.WidthPixels;
							holder.ImgQueue.SetPadding (Utils.DpToPixels(16), Utils.DpToPixels(10) , Utils.DpToPixels(16),Utils.DpToPixels(10));
							}
							else
							{
							holder.txtCount.Visibility = ViewStates.Visible;
							holder.ImgRemoveImg.Visibility = ViewStates.Gone;	
							}
							convertView.Tag = holder;
						}
					// Each tappable view carries its row position, which RemoveImageFromSelection
					// reads from the remove button.
					holder.ImgQueue.Tag = position;

					holder.txtCount.Tag = position;

					holder.ImgRemoveImg.Tag = position;
					holder.ImgRemoveImg.Click -= RemoveImageFromSelection;
					holder.ImgRemoveImg.Click += RemoveImageFromSelection;

					try 
					{
					// Any media type other than Photos gets the video marker.
					if(item.mediaSelected == SelectedMedia.Photos)
					{
					holder.ImgVideoIcon.Visibility = ViewStates.Gone;	 
					}
					else
					{
					holder.ImgVideoIcon.Visibility = ViewStates.Visible;	
					}
						Picasso.With (mContext)
								.Load ("file://" + item.SdCardPath)
								.CenterCrop ()
								.Resize (100, 100)
								.Error (Resource.Drawable.imagedefault)
								.Placeholder (Resource.Drawable.imageloading)
								.Into (holder.ImgQueue);

					// With _savedPositions holding [7, 2], position 2 has index 1 and shows "2"; a
					// position not in the list hides the counter and clears the border selection.
					int index = _savedPositions.IndexOf (position); 
					if (index == -1)
					{
						holder.txtCount.Visibility = ViewStates.Gone;
						holder.ImgQueue.isSelected = false;
					}
					else
					{
						holder.txtCount.Visibility = ViewStates.Visible;
						holder.txtCount.Text = (index + 1).ToString ();
						holder.ImgQueue.isSelected = true;
					}
			  		}
			  		catch (System.Exception ex)
			  		{
							Utility.ExceptionHandler (this.Class.Name,"OnCreate", ex);
			  		}
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex);
			}
			return convertView;
		}

		/// <summary>
		/// Removes the item whose position was stored in the remove button's Tag, then redraws.
		/// </summary>
		void RemoveImageFromSelection (object sender, EventArgs e)
		{
			try
			{
				int position = (int)(sender as ImageView).Tag;
								System.Console.Error.WriteLine("index of img-->{0}", position);
								data.RemoveAt(position);
								NotifyDataSetChanged ();
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "RemoveImageFromSelection", ex);
			}
		}

		public void ClearCache ()
		{
		}

		/// <summary>
		/// Empties data only; _savedPositions is left as it is.
		/// </summary>
		public void Clear ()
		{
			try
			{
				data.Clear ();
				NotifyDataSetChanged ();
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		/// <summary>
		/// For a photo in multiple-pick mode, once five positions are saved a new tap only removes
		/// an already-saved position, and anything else shows a toast. For a video, or when not in
		/// multiple-pick mode, any existing selection blocks new ones in the same way. With nothing
		/// saved, the tapped position is added.
		/// </summary>
		public void toggleSelection(int position, MediaType type) {		
			try
			{
				if (type.mediaSelected != SelectedMedia.Videos && IsMultiplePick) 
				{
					if(_savedPositions.Count>4)
					{
						if (_savedPositions.IndexOf(position) > -1) 
						{
							_savedPositions.Remove(position);
							NotifyDataSetChanged ();
						}
						else
						{
							Utils.CustomToast (mContext,"You can only select maximum 5 images at a time.");
						}
					}
					else
					{
						selectView(position, _savedPositions.IndexOf(position) <=-1);
					}

				} 
				else if (_savedPositions.Count > 0)
				{ 	
					if (_savedPositions.IndexOf(position) > -1) 
					{
						_savedPositions.Remove(position);
						NotifyDataSetChanged ();
					}
					else
					{
						Utils.CustomToast (mContext,"You can only select maximum 1 at a time.");
					}		
				} else {
					selectView(position, _savedPositions.IndexOf(position)<=-1);
				}
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		/// <summary>
		/// True appends the position, so it gets the highest number; false removes it and later
		/// entries move up. For example, [4, 9, 1] becomes [4, 1], and row 1 then shows "2".
		/// </summary>
		public void selectView(int position, bool value){			
			try
			{
				if (value)
				{					
					_savedPositions.Add(position);
				}
				else
				{				
					_savedPositions.Remove(position);
				}
				NotifyDataSetChanged();
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		/// <summary>
		/// Counts the ordered selection, not items whose IsSelected flag is set.
		/// </summary>
		public int getSelectedCount() {
			return _savedPositions.Count;
		}	

		public void removeSelection() {		
			try
			{
				_savedPositions.Clear();
				NotifyDataSetChanged();	
			}
			catch (System.Exception ex) 
			{
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}
	}

	/// <summary>
	/// Intent action strings for single and multiple picking.
	/// </summary>
	public class ActionGallery 
	{
		public const string ACTION_MULTIPLE_PICK="welriria.ACTION_MULTIPLE_PICK";
		public const string ACTION_PICK="welriria.ACTION_PICK";
	}         

	/// <summary>
	/// One picker entry: its media kind, selection flag and file path on storage.
	/// </summary>
	public class CustomGallery 
	{
		public SelectedMedia mediaSelected {
			get;
			set;
		}

		public bool IsSelected { get; set; }

		public string SdCardPath { get; set; }

		public string videoSdCardPath { get; set; }
	}

	/// <summary>
	/// Derives from Java.Lang.Object so GetView can store it in a row's Tag.
	/// </summary>
	public class ViewHolder : Java.Lang.Object 
	{
		public ViewHolder () 
		{
		}

		public TextView txtCount {
			get;
			set;
		}

		public BorderedImageView ImgQueue {
			get;
			set;
		}

			public ImageView ImgRemoveImg {
				get;
				set;
			}

			public ImageView ImgVideoIcon {
				get;
				set;
			}

		public RelativeLayout rltBorderLayout {
			get;
			set;
		}
	}        
}
