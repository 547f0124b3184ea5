/*
 * Feeds a chat list view from a list of MessageDetail rows, each drawn either as a date header or
 * as a message bubble. GetItemViewType picks the row kind from the row's Type, and GetView uses
 * that to choose which layout to inflate or reuse and how to fill it. Inflated rows keep their
 * looked-up child views in a holder stored on the view's Tag, so recycled rows skip the lookups
 * and styling. UpdateItem swaps the whole backing list and tells the list view to redraw.
 */
namespace CalvaZo.Android
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	using global::Android.App;
	using global::Android.Content;
	using global::Android.OS;
	using global::Android.Runtime;
	using global::Android.Support.V4.App;
	using global::Android.Text;
	using global::Android.Text.Method;
	using global::Android.Views;
	using global::Android.Views.InputMethods;
	using global::Android.Widget;
	using global::Android.Graphics;
	using global::Android.Graphics.Drawables;

	public class MessageDetailAdapter : BaseAdapter<MessageDetail>
	{
		/// <summary>
		/// Backing rows; replaced wholesale by UpdateItem, never edited in place.
		/// </summary>
		List<MessageDetail> _lstMsgDetailItems;
		Activity _context;
		/// <summary>
		/// Holds only the message of the row currently being drawn by GetView; it is overwritten on
		/// each call.
		/// </summary>
		ChatMessage objChatMsg;
		int View_Date = 0;
		int View_Item = 1;		

		public override MessageDetail this[int index]
		{
			get
			{
				// A null list yields null instead of throwing, though an out-of-range index still
				// throws.
				return this._lstMsgDetailItems == null ? null : this._lstMsgDetailItems[index];
			}
		}

		/// <summary>
		/// Only rows typed Date get the header layout; every other type is drawn as a message.
		/// </summary>
		public override int GetItemViewType(int position)
		{
			if (_lstMsgDetailItems[position].Type == ChatDetailType.Date)
				return View_Date;
			else
				return View_Item;
		}

		public override long GetItemId(int position)
		{
			// The id is just the position, so ids shift whenever UpdateItem changes the list.
			return position;
		}

		public MessageDetailAdapter(List<MessageDetail> lstMsgDetailItems, Activity context) : base()
		{
			_lstMsgDetailItems = lstMsgDetailItems;
			_context = context;
		}

		public override View GetView(int position, View convertView, ViewGroup parent) 
		{
			View view = null;
			try
			{				
				if (GetItemViewType(position) == View_Item) 
				{
					view = convertView; // re-use an existing view, if one is available
					MessageDetailHolder holder = null;
					objChatMsg = _lstMsgDetailItems[position].MessageItem;

					// A row with no message is drawn from an empty ChatMessage so the property
					// reads below don't throw.
					if(objChatMsg == null)
					{
						objChatMsg = new ChatMessage();
					}
					// check if it can be reused, if not then inflate the layout			
					if (view != null)
						holder = view.Tag as MessageDetailHolder;

					// The `as` cast gives null when the recycled view came from the other row
					// kind, which forces a fresh inflate instead of reusing the wrong layout.
					if (holder == null) 
					{
						holder = new MessageDetailHolder(); 
						view = LayoutInflater.From (_context).Inflate(Android.Resource.Layout.ChatMsgLayout, null);
						holder.txtSentMsg = view.FindViewById<TextView>(Android.Resource.Id.TxtMessageSend);
						holder.txtSentMsgTime = view.FindViewById<TextView>(Android.Resource.Id.TxtTimeSend);
						holder.lytSentMsg = view.FindViewById<LinearLayout>(Android.Resource.Id.lytSend);
						holder.txtReceivedMsg = view.FindViewById<TextView>(Android.Resource.Id.TxtMessageReceive);
						holder.txtReceivedMsgTime = view.FindViewById<TextView>(Android.Resource.Id.TxtTimeReceive);
						holder.lytReceivedMsg = view.FindViewById<LinearLayout>(Android.Resource.Id.lytReceive);

						holder.txtSentMsg.SetTypeface(FontFactory.GetGothamLight(_context), TypefaceStyle.Normal);
						holder.txtSentMsgTime.SetTypeface(FontFactory.GetGothamBook(_context), TypefaceStyle.Normal);
						holder.txtReceivedMsg.SetTypeface(FontFactory.GetGothamLight(_context), TypefaceStyle.Normal);
						holder.txtReceivedMsgTime.SetTypeface(FontFactory.GetGothamBook(_context), TypefaceStyle.Normal);

						// set color for the message bubble
						holder.txtReceivedMsg.SetTextColor(Color.Black);
						var drawableReceive= holder.txtReceivedMsg.Background;
						// The filter recolours the bubble background to white while keeping its
						// shape.
						drawableReceive.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
						// set max width of message bubble to fit within the screen
						holder.txtReceivedMsg.Measure(0, 0);
						// The bubble is capped at half the width from Utils.getSystemWidth; for
						// example, 1080 gives 540.
						holder.txtReceivedMsg.SetMaxWidth(Utils.getSystemWidth(_context) / 2);

						holder.txtSentMsg.SetTextColor(Color.Black);
						var drawableSend = holder.txtSentMsg.Background;
						drawableSend.SetColorFilter(Color.White, PorterDuff.Mode.SrcAtop);
						holder.txtSentMsg.Measure(0, 0);
						holder.txtSentMsg.SetMaxWidth (Utils.getSystemWidth (_context) / 2);

						// Storing the holder lets later calls with this recycled view skip
						// inflation and the lookups above.
						view.Tag = holder;
					}

					// Both layouts are set every time because a recycled row may still show the
					// other side; the time uses the short pattern "t" after converting to local
					// time.
					if (objChatMsg.IsMy)
					{
						holder.lytReceivedMsg.Visibility = ViewStates.Gone;
						holder.lytSentMsg.Visibility = ViewStates.Visible;
						holder.txtSentMsg.Text = objChatMsg.Message;
						holder.txtSentMsgTime.Text = objChatMsg.CreatedDate.ToLocalTime().ToString("t");
					}
					else
					{
						holder.lytSentMsg.Visibility = ViewStates.Gone;
						holder.lytReceivedMsg.Visibility = ViewStates.Visible;
						holder.txtReceivedMsg.Text = objChatMsg.Message;
						holder.txtReceivedMsgTime.Text = objChatMsg.CreatedDate.ToLocalTime().ToString("t");
					}
				}
				else
				{				
					DateTime dt = _lstMsgDetailItems[position].Date;					
					view = convertView; // re-use an existing view, if one is available
					DateHeaderHolder holder = null;

					// check if it can be reused, if not then inflate the layout
					if (view != null)
						holder = view.Tag as DateHeaderHolder;

					if (holder == null) 
					{
						holder = new DateHeaderHolder ();

						view = LayoutInflater.From (_context).Inflate (Android.Resource.Layout.ChatMsgHeader, null);
						holder.txtDateHeader = view.FindViewById<TextView>(Android.Resource.Id.txtDateVerifyHeader);
						holder.txtDateHeader.SetTypeface(FontFactory.GetGothamBook(_context), TypefaceStyle.Normal);
						holder.lytDateSection =  view.FindViewById<LinearLayout>(Android.Resource.Id.lytDateSection);
						holder.txtDateHeader.SetTextColor(Utils.TopNavBarForegroundColor);

						// tint the date section background image
						holder.txtDateHeader.Background = _context.Resources.GetDrawable(Android.Resource.Drawable.ic_chat_date_section);
						var drawable = holder.txtDateHeader.Background;
						drawable.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);						

						view.Tag = holder;
					}

					// Today and Yesterday are judged against the device's local date; older days
					// show as a two-digit day, the full month name and the year.
					if (dt.Date == DateTime.Now.Date)		
						holder.txtDateHeader.Text = _context.Resources.GetString(Android.Resource.String.Today);
					else if (dt.Date == DateTime.Now.AddDays(-1).Date)
						holder.txtDateHeader.Text = _context.Resources.GetString(Android.Resource.String.Yesterday);
					else
						holder.txtDateHeader.Text = dt.ToString("dd MMMMM yyyy");						
				}
			}
			catch (Exception ex) 
			{
				// On any failure the exception is handed off and whatever view was set so far,
				// possibly null or the unfilled convertView, is returned.
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex); 
			}
			return view;
		}

		public override int Count 
		{
			get { return _lstMsgDetailItems.Count; }
		}

		public void UpdateItem(List<MessageDetail> Items)
		{
			// The new list is used as-is, with no copy; the notify call makes the list view query
			// Count and GetView again.
			this._lstMsgDetailItems = Items;
			NotifyDataSetChanged();
		}

		/// <summary>
		/// Cached child views of one message row; both the sent and the received layouts live in
		/// the same inflated view.
		/// </summary>
		class MessageDetailHolder : Java.Lang.Object 
		{
			public TextView txtSentMsg { get; set;}
			public TextView txtSentMsgTime { get; set;}
			public LinearLayout lytSentMsg { get; set;}
			public TextView txtReceivedMsg { get; set;}
			public TextView txtReceivedMsgTime { get; set;}
			public LinearLayout lytReceivedMsg { get; set;}
		}
	}

	/// <summary>
	/// Cached child views of one date header row, kept on the row's Tag.
	/// </summary>
	public class DateHeaderHolder : Java.Lang.Object 
	{
		public TextView txtDateHeader { get; set;}
		public LinearLayout lytDateSection { get; set;}
	}
}
