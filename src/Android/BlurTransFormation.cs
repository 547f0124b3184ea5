/*
 * Picasso transformation that blurs a loaded bitmap with RenderScript's intrinsic blur at the
 * radius given to the constructor. Transform copies the source and, on API 17 and later, blurs
 * into a second bitmap; on older devices it returns that copy unblurred. Any exception makes it
 * return the original source.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Renderscripts;
using Square.Picasso;
using Android.Util;

namespace CalvaZo.Android
{
    public class BlurTransFormation : Java.Lang.Object, ITransformation
    {
        Activity mContext;
        int mRadius;

        public BlurTransFormation(Activity context, int radius)
        {
            this.mContext = context;
            this.mRadius = radius;
        }

        public string Key()
        {
            // The key is the same for every instance, whatever its radius.
            return "blurred";
        }

        public Bitmap Transform(Bitmap source)
        {

            try {
                int width = source.Width;
                int height = source.Height;

                // Scaling to the same width and height gives a copy that serves as the blur input.
                Bitmap tmpBitmap = Bitmap.CreateScaledBitmap(source, width, height, false);

                Bitmap bitmap = Bitmap.CreateBitmap(tmpBitmap);

                // ScriptIntrinsicBlur is available only from API 17, so on API 16 and below the
                // bitmap stays an unblurred copy.
                if ((int)Build.VERSION.SdkInt > 16)
                {
                    RenderScript renderScript = RenderScript.Create(mContext);

                    ScriptIntrinsicBlur blurScript = ScriptIntrinsicBlur.Create(renderScript, Element.U8_4(renderScript));
                    Allocation inAlloc = Allocation.CreateFromBitmap(renderScript, tmpBitmap);
                    Allocation outAlloc = Allocation.CreateFromBitmap(renderScript, bitmap);

                    // ScriptIntrinsicBlur accepts radii above 0 and up to 25; any other value
                    // throws and ends in the catch, which returns the source unblurred.
                    blurScript.SetRadius(mRadius);
                    blurScript.SetInput(inAlloc);

                    blurScript.ForEach(outAlloc);

                    outAlloc.CopyTo(bitmap);
                }

                // Picasso expects the source to be recycled whenever a different bitmap is
                // returned. It is recycled only once the blur is done, so a failure above
                // still returns the source intact.
                if (source != bitmap)
                {
                    source.Recycle();
                }

                return bitmap;
            }
            catch (Exception ex) {
                Utility.ExceptionHandler(Class.Name, "Blur Image -> transformation", ex);
                // The source is returned without being recycled, so Picasso still holds a usable
                // bitmap.
                return source;
            }

            
        }
    }
}
