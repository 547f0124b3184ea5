/*
 * Binds notes to list rows that show the session title and the note text. A tap opens
 * AddNotesActivity for the note's session, and a long press offers to delete the note. Each
 * inflated row keeps a NotesListHolder in its Tag, so lookups and typeface setup happen only when
 * a row is created. The row layout's Tag carries the position that both handlers read back. A
 * confirmed delete removes the note from the database by id and from the list shared with the
 * caller, then calls Init on the hosting NotesActivity.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;

using Newtonsoft.Json;

namespace CalvaZo.Android
{
    public class NotesListAdapter : BaseAdapter<Note>
    {
        Activity _context;
        /// <summary>
        /// Set on each GetView call to the note being bound. The handlers index the list by the row
        /// Tag instead.
        /// </summary>
        Note objNote;
        /// <summary>
        /// This is the caller's list itself, so deletions here shrink it and change Count.
        /// </summary>
        List<Note> _lstNote;
        #region constructor

        public NotesListAdapter(Activity context, List<Note> lstNotes)
        {
            _context = context;
            _lstNote = lstNotes;
        }
        #endregion
        // Declaring the display field variables
        private class NotesListHolder : Java.Lang.Object
        {
            public TextView txtNoteTitle { get; set; }
            public TextView txtNoteDescription { get; set; }
            public LinearLayout lytNotesRow { get; set; }
        }

        #region implemented abstract members of BaseAdapter
        public override long GetItemId(int position)
        {
            return position;
        }

        // Print data on Each Item
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // This read is outside the try, so an out-of-range position reaches the caller instead
            // of being logged.
            objNote = _lstNote[position];
            NotesListHolder holder = null;
            View view = convertView; // re-use an existing view, if one is available
            try
            {
                if (view != null)
                    holder = view.Tag as NotesListHolder;

                if (holder == null)
                {
                    // otherwise create a new one
                    holder = new NotesListHolder();
                    view = LayoutInflater.From(_context).Inflate(Resource.Layout.notes_row, null);
                    holder.txtNoteTitle = view.FindViewById<TextView>(Resource.Id.txtNoteTitle);
                    holder.txtNoteDescription = view.FindViewById<TextView>(Resource.Id.txtNoteDescription);
                    holder.lytNotesRow = view.FindViewById<LinearLayout>(Resource.Id.lytNotesRow);

                    holder.txtNoteDescription.SetTypeface(FontFactory.GetGothamLight(_context), TypefaceStyle.Normal);
                    holder.txtNoteTitle.SetTypeface(FontFactory.GetGothamLight(_context), TypefaceStyle.Bold);

                    view.Tag = holder;
                }

                holder.txtNoteTitle.Text = objNote.SessionTitle;
                holder.txtNoteDescription.Text = objNote.Description;

                // Written on every bind, since a recycled layout may now stand for another note;
                // both handlers read it back.
                holder.lytNotesRow.Tag = position;
                // Each removal before an add leaves one subscription per event, so a rebound row
                // gives one edit screen per tap and one dialog per long press.
                holder.lytNotesRow.Click -= lytNotesRow_Click;
                holder.lytNotesRow.Click += lytNotesRow_Click;
                holder.lytNotesRow.LongClick -= lytNotesRow_LongClick;
                holder.lytNotesRow.LongClick += lytNotesRow_LongClick;
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(this.Class.Name, "GetView", e);
            }
            return view;
        }

        void lytNotesRow_Click(object sender, EventArgs e)
        {
            try
            {
                LinearLayout lytNotesRow = (LinearLayout)sender;
                // Get row position
                int position = (int)lytNotesRow.Tag;

                Intent addNotesIntent = new Intent(_context, typeof(AddNotesActivity));
                // Passes the note's SessionId, not its Id.
                addNotesIntent.PutExtra("SessionId", _lstNote[position].SessionId);
                _context.StartActivity(addNotesIntent);
                Utils.EnterAnim(_context);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "lytNotesRow_Click", ex);
            }
        }

        void lytNotesRow_LongClick(object sender, EventArgs e)
        {
            try
            {
                LinearLayout lytNotesRow = (LinearLayout)sender;

                // Get row position
                int position = (int)lytNotesRow.Tag;

                // The Yes handler uses the position read when the row was long-pressed.
                var dialogBuilder = new AlertDialog.Builder(_context);
                dialogBuilder.SetMessage("Are you sure want to Delete Note?")
                    .SetCancelable(true)
                    .SetPositiveButton("Yes", (s, ev) =>
                    {
                        // The delete uses the entry's Id before RemoveAt, because afterwards that
                        // index points at the next note or past the end.
                        SQLClient<Note>.Instance.DeleteById(_lstNote[position].Id.ToString());
                        _lstNote.RemoveAt(position);
                        (_context as NotesActivity).Init();
                    });
                // Choosing No only dismisses the dialog.
                dialogBuilder.SetNegativeButton("No", (s, ev) => { }
                );

                var dialog = dialogBuilder.Create();
                dialog.Show();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "lytNotesRow_Click", ex);
            }
        }
        #endregion

        #region implemented abstract members of BaseAdapter
        public override int Count
        {
            // Reads the list directly, so the count drops as soon as a confirmed delete runs
            // RemoveAt.
            get { return _lstNote.Count; }
        }
        #endregion

        public override Note this[int index]
        {
            get { return _lstNote == null ? null : _lstNote[index]; }
        }
    }
}
