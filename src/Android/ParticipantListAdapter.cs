/*
 * Supplies participant rows to the fragment's ListView, plus one loading-footer row after the last
 * participant while the fragment's LoadComplete is false. GetView inflates a row once and caches
 * its child views in a holder kept on the row's Tag. It then fills in the name, picture or initial
 * placeholder, position, company and follow icon. A row click opens the user's profile, and a
 * follow-icon click toggles following through UserFollowService; both find their participant by
 * the position stored in the clicked view's Tag. After a follow toggle the fragment rebinds from
 * the local store. Also holds a URL span that draws links without an underline.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Text;
using Android.Text.Style;
using Android.Support.V4.Content;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class ParticipantListAdapter : BaseAdapter<Participant>
    {
        /// <summary>
        /// Replaced by reference in UpdateListItems with the list the fragment has just read.
        /// </summary>
        List<Participant> _listParticipant;
        Activity context;
        /// <summary>
        /// View_Item is left at 0 and View_Footer is 1. In Count, View_Footer also serves as the
        /// number of footer rows added.
        /// </summary>
        int View_Item, View_Footer = 1;
        By objParticipant;
        View view;
        ParticipantFragment frag;
        public ParticipantListAdapter(List<Participant> listParticipant, Activity _context, ParticipantFragment _frag)
        {
            _listParticipant = listParticipant;
            context = _context;
            frag = _frag;
        }
        /// <summary>
        /// The position equal to the participant count is the footer. With 20 participants and a
        /// footer, positions 0 to 19 are items and position 20 is View_Footer.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (isfooter(position))
            {
                return View_Footer;
            }
            else
            {
                return View_Item;
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// Item rows reuse convertView when it carries a ParticipantListHolder; otherwise a fresh
        /// row is inflated. Footer rows show the loader layout.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (GetItemViewType(position) == View_Item)
            {
                objParticipant = _listParticipant[position];
                view = convertView;
                ParticipantListHolder holder = null;
                try
                {
                    // A recycled view keeps its holder in Tag. A view without one is inflated
                    // afresh and gets its fonts and tints set once.
                    if (view != null)
                        holder = view.Tag as ParticipantListHolder;

                    if (holder == null)
                    {
                        holder = new ParticipantListHolder();
                        var inflater = LayoutInflater.From(context);
                        view = inflater.Inflate(Resource.Layout.layout_participant_list_item, null);
                        holder.likerDp = view.FindViewById<ImageView>(Resource.Id.likerProfilePic);
                        holder.lytLiker = view.FindViewById<LinearLayout>(Resource.Id.lytLiker);
                        holder.likerName = view.FindViewById<TextView>(Resource.Id.likerName);
                        holder.likerName.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);
                        holder.likerPosition = view.FindViewById<TextView>(Resource.Id.likerPosition);
                        holder.likerPosition.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);
                        holder.likerLocation = view.FindViewById<TextView>(Resource.Id.likerLocation);
                        holder.likerLocation.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);
                        holder.imgViewAddLiker = view.FindViewById<ImageView>(Resource.Id.imgViewAdd);
                        holder.imgViewAddLiker.SetColorFilter(Utils.TopNavBackgroundColor, global::Android.Graphics.PorterDuff.Mode.SrcAtop);
                        holder.rltEmptyImage = view.FindViewById<RelativeLayout>(Resource.Id.participantEmptyImage);
                        global::Android.Graphics.Drawables.Drawable rltDrawable = holder.rltEmptyImage.Background;
                        rltDrawable.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                        holder.txtEmptyImage = view.FindViewById<TextView>(Resource.Id.txtEmptyImage);
                        holder.txtEmptyImage.SetTypeface(FontFactory.GetGothamLight(context), TypefaceStyle.Normal);
                        holder.txtEmptyImage.SetTextColor(Utils.TopNavBackgroundColor);

                        // Storing the holder on the view lets later calls skip FindViewById when
                        // this view is recycled.
                        view.Tag = holder;
                    }
                    holder.likerName.Text = string.Format("{0} {1}", objParticipant.LocaleFirstName, objParticipant.LocaleLastName);
                    // With an image path, the remote picture is shown with a default profile
                    // drawable. Without one, a tinted circle shows the first letter of the first
                    // name.
                    if (!string.IsNullOrEmpty(objParticipant.ImagePath))
                    {
                        holder.rltEmptyImage.Visibility = ViewStates.Gone;
                        holder.likerDp.Visibility = ViewStates.Visible;
                        Utils.SetRemoteImage(holder.likerDp, objParticipant.ImagePath, true, true, ContextCompat.GetDrawable(context, Resource.Drawable.defaultProfileImage));
                    }else
                    {
                        holder.likerDp.Visibility = ViewStates.Gone;
                        holder.rltEmptyImage.Visibility = ViewStates.Visible;
                        global::Android.Graphics.Drawables.Drawable rltDrawable = holder.rltEmptyImage.Background;
                        rltDrawable.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcIn);
                        // An empty or missing first name leaves the placeholder without a letter.
                        holder.txtEmptyImage.Text = string.IsNullOrEmpty(objParticipant.FirstName) ? string.Empty : objParticipant.FirstName.Substring(0,1);
                    }
                    System.Console.Error.WriteLine("user id -->{0}", objParticipant.UserId);
                    System.Console.Error.WriteLine("current id-->{0}", Utility.CurrentUser.Id);

                    // The current user's own row has no follow icon. Other rows show a tick when
                    // already followed and a plus otherwise.
                    if (objParticipant.UserId == Utility.CurrentUser.Id)
                    {
                        holder.imgViewAddLiker.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        holder.imgViewAddLiker.Visibility = ViewStates.Visible;
                        if (objParticipant.IsFollowing)
                            Utils.SetLocalImage(context, Resource.Drawable.chatTickIcon, holder.imgViewAddLiker);
                        else
                            Utils.SetLocalImage(context, Resource.Drawable.plus, holder.imgViewAddLiker);
                    }

                    if (!string.IsNullOrEmpty(objParticipant.LocalePosition))
                    {
                        holder.likerPosition.Text = objParticipant.LocalePosition;
                        holder.likerPosition.Visibility = ViewStates.Visible;
                    }
                    else
                        holder.likerPosition.Visibility = ViewStates.Gone;

                                        if (!string.IsNullOrEmpty(objParticipant.Company))
                    {
                        holder.likerLocation.Text = objParticipant.Company;
                        holder.likerLocation.Visibility = ViewStates.Visible;
                    }
                    else
                        holder.likerLocation.Visibility = ViewStates.Gone;

                    // The position is stored on the views so the click handlers know which row was
                    // tapped. Each handler is removed before it is added, so a recycled view holds
                    // one subscription and fires once per tap.
                    holder.imgViewAddLiker.Tag = position;
                    holder.imgViewAddLiker.Click -= imgViewAddLiker_Click;
                    holder.imgViewAddLiker.Click += imgViewAddLiker_Click;

                    holder.lytLiker.Tag = position;
                    holder.lytLiker.Click -= lytLiker_Click;
                    holder.lytLiker.Click += lytLiker_Click;
                }
                catch (Exception exc)
                {
                    Utility.ExceptionHandler(this.Class.Name, "GetView", exc);
                }
                return view;
            }
            else
            {
                FooterHolder holder = null;
                try
                {
                    if (view != null)
                        holder = view.Tag as FooterHolder;

                    if (holder == null)
                    {
                        holder = new FooterHolder();
                        var inflater = LayoutInflater.From(context);
                        view = inflater.Inflate(Resource.Layout.layout_loader, null);
                        holder.lyt_Loader = view.FindViewById<LinearLayout>(Resource.Id.lytLoader);
                        view.Tag = holder;
                    }
                    // The footer loader is made visible each time the footer row is drawn.
                    holder.lyt_Loader.Visibility = ViewStates.Visible;

                }
                catch (Exception exc)
                {
                    Utility.ExceptionHandler(this.Class.Name, "GetView->LoaderHolder", exc);
                }
                return view;
            }
        }



        #region Holder 
        /// <summary>
        /// Extends Java.Lang.Object so an instance can be stored in a view's Tag.
        /// </summary>
        private class ParticipantListHolder : Java.Lang.Object
        {
            public ImageView likerDp { get; set; }
            public TextView likerName { get; set; }
            public TextView likerPosition { get; set; }
            public TextView likerLocation { get; set; }
            public ImageView imgViewAddLiker { get; set; }
            public LinearLayout lytLiker { get; set; }
            public RelativeLayout rltEmptyImage { get; set; }
            public TextView txtEmptyImage { get; set; }
        }
        private class FooterHolder : Java.Lang.Object
        {
            public LinearLayout lyt_Loader { get; set; }
        }
        #endregion

        #region SET/GET
        /// <summary>
        /// While LoadComplete is false, one extra row is counted for the footer: 20 participants
        /// give 21 rows, and GetView draws position 20 as the loader. A missing fragment counts as
        /// not complete.
        /// </summary>
        public override int Count
        {
            get
            {
                if (frag != null && frag.LoadComplete == true)
                {
                    return _listParticipant.Count;
                }
                else
                    return _listParticipant.Count + View_Footer;
            }
        }

        public override Participant this[int index]
        {
            // A null list yields null instead of an indexed item.
            get { return _listParticipant == null ? null : _listParticipant[index]; }
        }

        /// <summary>
        /// True only for the row just past the last participant, which is where the footer sits.
        /// </summary>
        public bool isfooter(int position)
        {
            return position == _listParticipant.Count;
        }
        #endregion

        #region Events
        /// <summary>
        /// Unregistered users are sent to sign-up. Otherwise the tapped participant is serialized
        /// into the User extra of a UserProfileActivity intent, and the entry animation plays after
        /// the activity starts.
        /// </summary>
        private void lytLiker_Click(object sender, EventArgs e)
        {
            try
            {
                if (!SharedPreferences.Instance.IsRegisteredUser)
                {
                    Utils.NavigateToSignUp(context);
                    return;
                }
                else
                {
                    LinearLayout lyt_Liker = (LinearLayout)sender;
                    int position = (int)lyt_Liker.Tag;
                    Intent intentUserProfile = new Intent(context, typeof(UserProfileActivity));
                    intentUserProfile.PutExtra("User", JsonConvert.SerializeObject(_listParticipant[position]));
                    context.StartActivity(intentUserProfile);
                    Utils.EnterAnim(context);
                }
            }
            catch (Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "lytLiker_Click", exc);
            }
        }
        #endregion

        /// <summary>
        /// Swaps in the fragment's freshly read list and notifies the ListView, which then asks for
        /// Count and GetView again.
        /// </summary>
        public void UpdateListItems(List<Participant> listParticipant)
        {
            _listParticipant = listParticipant;
            NotifyDataSetChanged();
        }

        #region Follow


        /// <summary>
        /// Sends unregistered users to sign-up, and does nothing offline or when the participant's
        /// Id is empty. The toggle itself is sent with the participant's UserId, not its Id.
        /// </summary>
        private async void imgViewAddLiker_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!SharedPreferences.Instance.IsRegisteredUser)
                {
                    Utils.NavigateToSignUp(context);
                    return;
                }
                else
                {
                    if (!Utils.IsNetworkAvailable)
                        return;
                    ImageView img_Follow = (ImageView)sender;
                    int position = (int)img_Follow.Tag;
                    Participant objParticipant = _listParticipant[position];
                    if (!String.IsNullOrEmpty(objParticipant.Id))
                    {
                        using (UserFollowService objUserFollow = new UserFollowService())
                        {
                            // Awaited, so the BindData below reads the flag the call stored.
                            await objUserFollow.FollowUnFollow(objParticipant.UserId);
                            if (frag != null && frag!=null)
                            {
                                frag.BindData();
                            }
                        }
                    }
                }
            }
            catch (System.Exception exc)
            {
                Utility.ExceptionHandler(this.Class.Name, "imgViewAddLiker_Click", exc);
            }
        }
        #endregion
    }

    #region Html

    /// <summary>
    /// A URL link span drawn without the underline that the base span adds.
    /// </summary>
    public class URLNoSpanUnderLine : URLSpan
    {
        public URLNoSpanUnderLine(string url) : base(url) { }

        public override void UpdateDrawState(TextPaint ds)
        {
            base.UpdateDrawState(ds);
            // Must follow the base call, which sets link drawing including the underline, so
            // clearing it afterward is what removes it.
            ds.UnderlineText = false;
        }

    }



    #endregion
}
