/*
 * Binds chat threads to list rows that show the other user's photo and name, the last message and
 * a date label, and opens the conversation when a row is tapped. GetView loads the photo from its
 * remote path when one is set and uses a placeholder otherwise, and writes the row position into
 * the row layout's Tag. The click handler reads that position back and starts
 * MessageDetailActivity with the thread id and the user serialised as JSON. The list is the one
 * MessageThreadActivity refills, so rows follow each NotifyDataSetChanged.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class MessageThreadsAdapter : BaseAdapter<ChatThread>
    {
        Activity _activity;
        private class MessageThreadHolder : Java.Lang.Object
        {
            public TextView txtUserTo { get; set; }
            public TextView txtlastMessageDate { get; set; }
            public TextView txtlastChatDetail { get; set; }
            public ImageView imgUserTo { get; set; }
            public LinearLayout lytMsgThread { get; set; }
        }

        List<ChatThread> _listChatThread;
        /// <summary>
        /// Overwritten on every GetView call, so it holds whichever thread was bound last. The
        /// click handler uses its own local instead.
        /// </summary>
        ChatThread objChatThread;
        /// <summary>
        /// Reused across calls and refilled from the display each time a row is inflated.
        /// </summary>
        DisplayMetrics metrics = new DisplayMetrics();
        public MessageThreadsAdapter(Activity activity, List<ChatThread> listChatThread)
        {
            _activity = activity;
            _listChatThread = listChatThread;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // This read is outside the try, so an out-of-range position reaches the caller instead
            // of being logged.
            objChatThread = _listChatThread[position];
            View view = convertView; // re-use an existing view, if one is available
            try
            {
                MessageThreadHolder holder = null;
                if (view != null)
                    holder = view.Tag as MessageThreadHolder;


                if (holder == null)
                {
                    // otherwise create a new one
                    holder = new MessageThreadHolder();
                    view = LayoutInflater.From(_activity).Inflate(Resource.Layout.single_row_msg_thread, null);
                    holder.imgUserTo = view.FindViewById<ImageView>(Resource.Id.imgUserTo);
                    holder.txtUserTo = view.FindViewById<TextView>(Resource.Id.txtUserTo);
                    holder.txtlastChatDetail = view.FindViewById<TextView>(Resource.Id.txtlastChatDetail);
                    holder.txtlastMessageDate = view.FindViewById<TextView>(Resource.Id.txtlastMessageDate);
                    holder.lytMsgThread = view.FindViewById<LinearLayout>(Resource.Id.lytMsgThread);
                    holder.txtUserTo.SetTypeface(FontFactory.GetGothamMedium(_activity), TypefaceStyle.Bold);
                    holder.txtlastChatDetail.SetTypeface(FontFactory.GetGothamLight(_activity), TypefaceStyle.Normal);
                    holder.txtlastMessageDate.SetTypeface(FontFactory.GetGothamLight(_activity), TypefaceStyle.Normal);
                    _activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
                    // Caps the name's width at the screen width minus 120 raw pixels; a screen
                    // 1080 pixels wide gives 960.
                    holder.txtUserTo.SetMaxWidth(metrics.WidthPixels - 120);
                }


                holder.txtlastChatDetail.Text = objChatThread.LastChatDetail.Message;

                if (objChatThread != null)
                {
                    if (!string.IsNullOrEmpty(objChatThread.UserTo.ImagePath))
                    {
                        Utils.SetRemoteImage(holder.imgUserTo, objChatThread.UserTo.ImagePath, true, true, ContextCompat.GetDrawable(_activity, Resource.Drawable.placeholder), Utils.ThumbnailSize.Medium, 0, 3, 0);
                    }
                    else
                    {
                        Utils.SetPlaceHolder(_activity, holder.imgUserTo);
                    }

                    // With no first name the text is not set, so the view keeps any text it
                    // already had.
                    if (!string.IsNullOrEmpty(objChatThread.UserTo.LocaleFirstName))
                    {
                        holder.txtUserTo.Text = string.Format("{0} {1}", objChatThread.UserTo.LocaleFirstName, objChatThread.UserTo.LocaleLastName);
                    }

                    // Picks the date label. A message dated today gets Utility's relative-time
                    // text, one from the previous calendar day gets the Yesterday string, and
                    // anything older gets a numeric date.
                    if (objChatThread.LastMessageDate.Date == DateTime.Now.Date)
                    {
                        holder.txtlastMessageDate.Text = Utility.GetRelativeTimeComment(objChatThread.LastMessageDate.ToLocalTime());
                    }
                    else if (objChatThread.LastMessageDate.Date.ToLocalTime() == DateTime.Now.AddDays(-1).Date)
                    {
                        holder.txtlastMessageDate.Text = _activity.Resources.GetString(Resource.String.Yesterday);
                    }
                    else
                    {
                        // In this custom format the slashes become the current culture's date
                        // separator, and the month comes first.
                        holder.txtlastMessageDate.Text = objChatThread.LastMessageDate.ToLocalTime().ToString("MM/dd/yyyy");
                    }
                }

                // The position and handler are set again on each bind. Removing the handler before
                // adding it stops a recycled row from stacking handlers that would start the
                // detail screen more than once per tap.
                holder.lytMsgThread.Tag = position;
                holder.lytMsgThread.Click -= lytMsgThread_Click;
                holder.lytMsgThread.Click += lytMsgThread_Click;
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(this.Class.Name, "GetView", e);
            }
            return view;
        }

        public override int Count
        {
            get { return _listChatThread.Count; }
        }

        public override ChatThread this[int index]
        {
            get { return _listChatThread == null ? null : _listChatThread[index]; }
        }

        void lytMsgThread_Click(object sender, EventArgs e)
        {
            try
            {
                LinearLayout lytMsgThread = (LinearLayout)sender;
                // Get row position
                int position = (int)lytMsgThread.Tag;

                // This local shadows the objChatThread field, so the thread opened is the tapped
                // row's, not the last one bound.
                ChatThread objChatThread = _listChatThread[position];

                Intent MessageDetailIntent = new Intent(_activity, typeof(MessageDetailActivity));
                // The thread id is taken from LastChatDetail, not from the thread object itself.
                MessageDetailIntent.PutExtra("MsgThreadId", objChatThread.LastChatDetail.ChatThreadId);
                // The user is passed as a JSON string, and the receiving activity must deserialise
                // it into a compatible type.
                MessageDetailIntent.PutExtra("User", JsonConvert.SerializeObject(objChatThread.UserTo));
                _activity.StartActivity(MessageDetailIntent);
                Utils.EnterAnim(_activity);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "lytMsgThread_Click", ex);
            }
        }
    }
}
