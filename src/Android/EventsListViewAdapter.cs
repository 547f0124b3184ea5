/*
 * Binds a list of HeaderItems, each a header key plus an event, to a sticky-header list. GetView
 * fills a reusable row holder with the logo or initial, visibility glyph, check-in mark, date
 * range and address, and GetHeaderView and GetHeaderId supply the section headers keyed by
 * Headerkey. A row tap goes through ListItemClick, which reads the position stored in the row
 * layout's Tag and records the tapped event in _currentEvent. It then either starts an activity
 * and finishes this one, or shows a code dialog whose OK handler, OkClicked, checks the typed code
 * against that same _currentEvent.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Content;
using System.Collections.Generic;
using Android.App;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Newtonsoft.Json;
using Android.Graphics;

namespace CalvaZo.Android
{
	public class EventsListViewAdapter: BaseAdapter<HeaderItems>, com.refractored.components.stickylistheaders.IStickyListHeadersAdapter
	{

		/// <summary>
		/// Scratch field overwritten by every GetView and GetHeaderView call before use, so it
		/// carries nothing between calls.
		/// </summary>
		View view;
		Activity activity;
		/// <summary>
		/// Replaced by the constructor with the caller's list, so the adapter shows and reads that
		/// same list instance.
		/// </summary>
		List<HeaderItems> _HeaderItems = new List<HeaderItems>();
		/// <summary>
		/// Written by ListItemClick and read later by OkClicked, so the dialog's code check relies
		/// on it still holding the event whose row opened the dialog.
		/// </summary>
		Event _currentEvent = new Event();

		public EventsListViewAdapter (Activity _activity, List<HeaderItems> _items)
		{
			this.activity = _activity;
			this._HeaderItems = _items;
		}


		/// <summary>
		/// The id is just the position, so an item's id changes whenever items are inserted or
		/// removed before it.
		/// </summary>
		public override long GetItemId (int position)
		{
			return position;
		}

		/// <summary>
		/// Returns null only when the list itself is null; an out-of-range index throws from List.
		/// </summary>
		public override HeaderItems this [int index] {  
			get { return _HeaderItems == null ? null : _HeaderItems[index]; }
		}

		public override int Count {
			get { return _HeaderItems.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// Read outside the try block, so a bad position throws to the caller instead of being
			// logged.
			Event _event = _HeaderItems [position].EventItem;
			view = convertView;
			try {
				//# Holder to hold item for re-usability
				EventListHolder holder = null;
				if (view != null) {
					holder = view.Tag as EventListHolder;
				}

				// A fresh row is inflated when there is no convertView or its Tag is not an
				// EventListHolder; otherwise every lookup and font setup below is skipped.
				if (holder == null) {
					holder = new EventListHolder ();
					view = LayoutInflater.From (activity).Inflate (Resource.Layout.EventListRow, null);
					holder.NameTxt = view.FindViewById<TextView> (Resource.Id.EventRowName);
					holder.NameTxt.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);

					holder.LogoImgView = view.FindViewById<ImageView> (Resource.Id.EventRowImg);

					//# For Event visiblity type (Public, Key or Lock)

					holder.EventVisiblityTypeTxt = view.FindViewById<TextView> (Resource.Id.EventRowVisibility);
					holder.EventVisiblityTypeTxt.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					holder.EventVisiblityTypeTxt.SetTextColor (Utils.TopNavBackgroundColor);
					  
					//# For Event Date
				
					holder.LytEventDate = view.FindViewById<LinearLayout> (Resource.Id.EventRowDateRow);
					holder.DateIcon = view.FindViewById<TextView> (Resource.Id.EventRowDateTitle);
					holder.DateIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					holder.DateIcon.Text = Strings.GetString ("Clock");
					holder.DateIcon.SetTextColor (Utils.TopNavBackgroundColor);

					holder.DateTxt = view.FindViewById<TextView> (Resource.Id.EventRowDate);
					holder.DateTxt.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);

					//# For Evnet Address
				
					holder.LytEventLocation = view.FindViewById<LinearLayout> (Resource.Id.EventRowAddressRow);
					holder.AddressIcon = view.FindViewById<TextView> (Resource.Id.EventRowAddressTitle);
					holder.AddressIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					holder.AddressIcon.Text = Strings.GetString ("Location");
					holder.AddressIcon.SetTextColor (Utils.TopNavBackgroundColor);
				
					holder.AddressTxt = view.FindViewById<TextView> (Resource.Id.EventRowAddress);
					holder.AddressTxt.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);

					//# For Event CheckIn Flag
					holder.EventCheckedTxt = view.FindViewById<TextView> (Resource.Id.EventRowCheckedValue);
					holder.EventCheckedTxt.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);

					//# Blank view if Event doesn't have image, this will display first letter of that Event Name.
					holder.txtEmpty = view.FindViewById<TextView> (Resource.Id.EventRowEmptyText);
					holder.txtEmpty.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
					holder.txtEmpty.SetTextColor (Utils.TopNavBackgroundColor);
					holder.rlt_Empty = view.FindViewById<RelativeLayout> (Resource.Id.EventRowEmpty);

					//# End Blank view code

					holder.EventCheckedTxt.SetTextColor (Utils.TopNavBackgroundColor);

					// Storing the holder on the row is what lets the reuse check above find it on
					// later calls.
					view.Tag = holder;

					holder.lyt_EventListRow = view.FindViewById<LinearLayout> (Resource.Id.EventRowlayout);
					// The handler is attached only when a row is first inflated, so recycled rows
					// never stack handlers; it finds its item through the position written to this
					// layout's Tag on each bind.
					holder.lyt_EventListRow.Click += ListItemClick;
				}

				// Exactly one of the logo image and the initial placeholder is made visible, so a
				// recycled row never shows both.
				if (!string.IsNullOrEmpty (_event.LogoUrl)) {
					holder.LogoImgView.Visibility = ViewStates.Visible;
					holder.rlt_Empty.Visibility = ViewStates.Gone;
					Utils.SetRemoteImage (holder.LogoImgView, _event.LogoUrl, true, false, ContextCompat.GetDrawable (activity, Resource.Drawable.RoundPlaceHolder), Utils.ThumbnailSize.Small, 0, 3, 0);
				} else {
					holder.rlt_Empty.Visibility = ViewStates.Visible;
					holder.LogoImgView.Visibility = ViewStates.Gone;
					Drawable back = holder.rlt_Empty.Background;
					// Alpha 100 of 255 makes the tinted placeholder background partly transparent;
					// the old filter is cleared before the nav colour is applied.
					back.Alpha = 100;
					back.ClearColorFilter ();
					back.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
					// Shows only the first character of the name, for example "Concert" gives "C";
					// a null or empty name leaves the placeholder blank.
					holder.txtEmpty.Text = string.IsNullOrEmpty (_event.LocaleName) ? string.Empty : _event.LocaleName.Substring (0, 1);
				}

				// Values other than the three known visibilities fall back to the same glyph as
				// Public.
				switch (_event.Visibility) {
				case (int)eEventVisibility.Public:
					holder.EventVisiblityTypeTxt.Text = Strings.GetString ("Public");
					break;
				case (int)eEventVisibility.PasswordProtected:
					holder.EventVisiblityTypeTxt.Text = Strings.GetString ("Key");
					break;
				case (int)eEventVisibility.Hidden:
					holder.EventVisiblityTypeTxt.Text = Strings.GetString ("Lock");
					break;
				default:
					holder.EventVisiblityTypeTxt.Text = Strings.GetString ("Public");
					break;
				}

				if (_event.IsCheckedin) {
					holder.EventCheckedTxt.Text = Strings.GetString ("CheckedSquare");
				} else {
					// Cleared explicitly because a recycled row could otherwise keep the previous
					// event's check mark.
					holder.EventCheckedTxt.Text = string.Empty;
				}

				holder.NameTxt.Text = _event.LocaleName;
				// Comparing day-level strings treats start and end on the same calendar day as one
				// date whatever their times, shown as "Mar 05, yyyy".
				if (_event.StartDate.ToString ("yyyy MMMMM dd") == _event.EndDate.ToString ("yyyy MMMMM dd")) {
					holder.DateTxt.Text = string.Format ("{0:MMM dd, yyyy}", _event.StartDate);
				} else {
					//# Start date Logic
					var yearString = string.Empty;
					if (_event.StartDate.Year != _event.EndDate.Year) {
						// yearString is a plain string, so the yyyy in the format below does not
						// apply to it and it is inserted as is, adding ", <start year>" to the
						// start part only when the years differ.
						yearString = ", " + _event.StartDate.ToString ("yyyy");
					}

					var monthString = string.Empty;
					if (_event.StartDate.Month != _event.EndDate.Month) {
						// The end month is repeated only when it differs: March 5 to 7 gives "Mar
						// 05 - 07, yyyy", while March 30 to April 2 gives "Mar 30 - Apr 02, yyyy".
						monthString = _event.EndDate.ToString ("MMM") + " ";
					}

					var start = string.Format ("{0:MMM dd}{1:yyyy}", _event.StartDate, yearString);

					//# End date Logic
					var end = string.Format ("{0}{1:dd, yyyy}", monthString, _event.EndDate);

					holder.DateTxt.Text = string.Format ("{0} - {1}", start, end);
				}

				//# For Event Address
				var strAddress = string.Empty;

				if (!string.IsNullOrEmpty (_event.City)) {
					strAddress = string.Format ("{0}", _event.City);
				}

				// State and Country are appended only after something already exists, so "City,
				// State, Country" needs a city; with no city the address stays empty and its row
				// is hidden.
				if (!string.IsNullOrEmpty (_event.State) && !string.IsNullOrEmpty (strAddress)) {
					strAddress = string.Format ("{0}, {1}", strAddress, _event.State);
				}

				if (!string.IsNullOrEmpty (_event.Country) && !string.IsNullOrEmpty (strAddress)) {
					strAddress = string.Format ("{0}, {1}", strAddress, _event.Country);
				}

				holder.AddressTxt.Text = strAddress;

				//# Event address layout visibility check
				if (!string.IsNullOrEmpty (strAddress)) {
					holder.LytEventLocation.Visibility = ViewStates.Visible;
				} else {
					holder.LytEventLocation.Visibility = ViewStates.Gone;
				}

				// Rewritten on every bind so a recycled row's click handler resolves the item now
				// shown, not the one it was created for.
				holder.lyt_EventListRow.Tag = position;
			} catch (Exception ex) {
				// On failure the error is logged and whatever view was reached is returned,
				// possibly partly bound.
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex);
			}

			return view;
		}

		void ListItemClick (object sender, EventArgs e)
		{
			try {
				bool IsValid;
				// Unboxes the position written into the row layout's Tag by GetView.
				var pos = (int)(sender as LinearLayout).Tag;
				_currentEvent = _HeaderItems [pos].EventItem;
				Intent intent = null;
				// Checked-in events skip the detail screen: the event id is stored in both Utility
				// and SharedPreferences, and MainActivity opens with "open" set to 1 when the
				// activity feed is enabled, otherwise 0.
				if (_currentEvent.IsCheckedin) {
					IsValid = true;

					Utility.EventId = _currentEvent.Id;
					SharedPreferences.Instance.EventId = _currentEvent.Id;

					intent = new Intent (activity, typeof(MainActivity));
					intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.NewTask);
					if (Utility.App.EnableActivityFeed) {
						intent.PutExtra ("open", 1);
					} else {
						intent.PutExtra ("open", 0);
					}
				} else {
					switch (_currentEvent.Visibility) {
					case (int)eEventVisibility.Public:
						IsValid = true;
						intent = new Intent (activity, typeof(EventDetailActivity));
						break;
					case (int)eEventVisibility.PasswordProtected:
						// This branch runs only for events not checked in, so the dialog path
						// below is always the one taken.
						if (_currentEvent.IsCheckedin) {
							IsValid = true;
							intent = new Intent (activity, typeof(EventDetailActivity));
						} else {
							IsValid = false;
							View dialogview = activity.LayoutInflater.Inflate (Resource.Layout.DialogLayout, null);
							AlertDialog.Builder builder = new AlertDialog.Builder (activity);
							View dialogHeader = dialogview.FindViewById (Resource.Id.dialog_header_view);
							TextView txt_CheckMessage = dialogview.FindViewById (Resource.Id.txt_CheckMessage) as TextView;
							txt_CheckMessage.Text = activity.Resources.GetString (Resource.String.dialog_message);
							EditText edt_EventCode = dialogview.FindViewById (Resource.Id.edt_EventCode) as EditText;
							edt_EventCode.Hint = activity.Resources.GetString (Resource.String.edt_hint);

							dialogHeader.SetBackgroundColor (Utils.TopNavBackgroundColor);
							builder.SetView (dialogview);
							// OkClicked receives the AlertDialog as its sender and looks up the
							// code field through it.
							builder.SetPositiveButton (Resource.String.ok_title, OkClicked);
							builder.SetNegativeButton (Resource.String.cancel_title, CancelClicked);
							AlertDialog dialog = builder.Create ();
							dialog.Show ();
						}
						break;
					case (int)eEventVisibility.Hidden:
						IsValid = true;
						intent = new Intent (activity, typeof(EventDetailActivity));
						break;
					default:
						IsValid = true;
						intent = new Intent (activity, typeof(EventDetailActivity));
						break;
					}
					// Only the detail-screen intents get these extras; the event travels as JSON
					// of _currentEvent.
					if (IsValid) {
						intent.PutExtra ("IsFromMenu", (int)EventDetailsScreenOpenFrom.EventActivity);
						intent.PutExtra ("EventData", Newtonsoft.Json.JsonConvert.SerializeObject (this._currentEvent));
					}
				}

				// IsValid is false only when the code dialog was shown, in which case no activity
				// starts until OkClicked succeeds.
				if (IsValid) {
					activity.StartActivity (intent);

					Utils.EnterAnim (activity);
					activity.Finish ();
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "ListItemClick", ex);
			}
		}

		public void OkClicked (object sender, EventArgs e)
		{
			try {
				AlertDialog dialog = (AlertDialog)sender;
				EditText edt_EventCode = (EditText)dialog.FindViewById (Resource.Id.edt_EventCode);
				// Empty input and a wrong code each show a different toast; the match is an exact,
				// case-sensitive string comparison, and the standard positive button closes the
				// dialog in every case.
				if (string.IsNullOrEmpty (edt_EventCode.Text)) {
					Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.dialog_message));
				} else if (edt_EventCode.Text == _currentEvent.EventCode) {
					var intent = new Intent (activity, typeof(EventDetailActivity));
					intent.PutExtra ("IsFromMenu", (int)EventDetailsScreenOpenFrom.EventActivity);
					intent.PutExtra ("EventData", Newtonsoft.Json.JsonConvert.SerializeObject (this._currentEvent));
					activity.StartActivity (intent);

					Utils.EnterAnim (activity);
					// Finishing after starting the detail screen removes this list from the back
					// stack, the same as the direct path in ListItemClick.
					activity.Finish ();
				} else {
					Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.dialog_code_check));
				} 
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OkClicked", ex);
			}
		}

		/// <summary>
		/// The standard negative button already closes the dialog, so no further work is done here.
		/// </summary>
		public void CancelClicked (object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Only signals a data change, so the list redraws from the list held in _HeaderItems.
		/// </summary>
		public void updateItem (List<Event> _items)
		{
			NotifyDataSetChanged ();
		}

		/// <summary>
		/// Extends Java.Lang.Object because View.Tag stores a Java object, which is how the holder
		/// rides along with its row.
		/// </summary>
		class EventListHolder: Java.Lang.Object
		{
			public EventListHolder ()
			{
			}

			public LinearLayout LytEventDate { get; set; }

			public LinearLayout LytEventLocation { get; set; }

			public ImageView LogoImgView { get; set; }

			public TextView EventVisiblityTypeTxt { get; set; }

			public TextView NameTxt { get; set; }

			public TextView DateIcon { get; set; }

			public TextView DateTxt { get; set; }

			public TextView AddressIcon { get; set; }

			public TextView AddressTxt { get; set; }

			public TextView EventCheckedTxt { get; set; }

			public LinearLayout lyt_EventListRow { get; set; }

			public TextView txtEmpty { get; set; }

			public RelativeLayout rlt_Empty { get; set; }
		}

		class EventListSectionHolder: Java.Lang.Object
		{
			public EventListSectionHolder ()
			{
			}

			public TextView EventSectionHeaderTxt { get; set; }
		}

		#region com.refractored.components.stickylistheaders.IStickyListHeadersAdapter implementation

		public View GetHeaderView (int position, View convertView, ViewGroup parent)
		{
			HeaderItems headerItem = this._HeaderItems [position];
			view = convertView;
			try {
				//# Holder to hold header item for re-usability
				EventListSectionHolder holder = null;
				if (view != null) {
					holder = view.Tag as EventListSectionHolder;
				}

				// Same reuse pattern as GetView, with EventListSectionHolder as the Tag type that
				// marks a header view.
				if (holder == null) {
					holder = new EventListSectionHolder ();
					view = LayoutInflater.From (activity).Inflate (Resource.Layout.EventSelectHeader, null);
					holder.EventSectionHeaderTxt = view.FindViewById<TextView> (Resource.Id.EventSelectHeaderTitle);
					holder.EventSectionHeaderTxt.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
					holder.EventSectionHeaderTxt.SetTextColor (activity.Resources.GetColor (Resource.Color.lightblack_text));
					holder.EventSectionHeaderTxt.SetBackgroundColor (activity.Resources.GetColor (Resource.Color.main_background));
					view.Tag = holder;
				}
				// ToUpper uses the current culture, so the header text can differ between device
				// locales.
				holder.EventSectionHeaderTxt.Text = headerItem.Headerkey.ToUpper ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "HeaderViewHolder", ex);
			}

			return view;
		}

		/// <summary>
		/// The sticky list uses this key to decide section boundaries, so items sharing a Headerkey
		/// form one header section.
		/// </summary>
		public string GetHeaderId (int position)
		{
			return this._HeaderItems [position].Headerkey;
		}

		#endregion
	}

	/// <summary>
	/// Header item holds the header key and the event object
	/// </summary>
	public class HeaderItems : Java.Lang.Object, ICloneable
	{
		#region ICloneable implementation

		public HeaderItems ()
		{
		}

		/// <summary>
		/// MemberwiseClone is shallow, so a clone shares the same Event object in EventItem.
		/// </summary>
		Object ICloneable.Clone ()
		{
			return this.MemberwiseClone ();
		}

		#endregion

		public string Headerkey{ get; set; }

		public Event EventItem { get; set; }
	}
}
