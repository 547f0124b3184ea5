/*
 * Lets the first grid position take two spans and every other position one, so a leading header
 * row covers two columns.
 */
using Android.Support.V7.Widget;

namespace CalvaZo.Android
{
    public class HeaderSpanLookUp : GridLayoutManager.SpanSizeLookup
    {
        private GridLayoutManager manager;

        public HeaderSpanLookUp(GridLayoutManager manager)
        {
            this.manager = manager;
        }

        public override int GetSpanSize(int position)
        {
            return position == 0 ? 2 : 1;
        }
    }
}
