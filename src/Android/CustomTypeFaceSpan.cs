/*
 * Draws and measures a span of text in a given Typeface while keeping the bold or italic look of
 * whatever face the paint held before. Both span callbacks run the same routine after the base
 * span has set the family, so measured width and drawn text agree.
 */
using System;
using Android.Graphics;
using Android.Text.Style;

namespace CalvaZo.Android
{
    public class CustomTypeFaceSpan: TypefaceSpan 
    {
        private Typeface typeface;
        public CustomTypeFaceSpan(String family, Typeface _typeface): base(family){
            typeface = _typeface;
        }

        public override void UpdateDrawState(global::Android.Text.TextPaint ds)
        {
            base.UpdateDrawState(ds);
            applyCustomTypeFace(ds, typeface);
        }

        public override void UpdateMeasureState(global::Android.Text.TextPaint paint) 
        {
            base.UpdateMeasureState(paint);
            applyCustomTypeFace(paint, typeface);
        }

        private void applyCustomTypeFace(Paint paint, Typeface tf) 
        {
            try
            {
                int oldStyle;
                Typeface old = paint.Typeface;
                if (old == null)
                {
                    oldStyle = 0;
                }
                else {
                    oldStyle = (int)old.Style;
                }

                // Keeps only the style bits the old face had and tf lacks; for a bold italic old
                // face and a plain bold tf, only the italic bit survives, so just the skew is
                // faked.
                int fakeStyle = oldStyle & ~(int)tf.Style;
                if ((fakeStyle & (int)TypefaceStyle.Bold) != 0)
                {
                    paint.FakeBoldText = true;
                }

                if ((fakeStyle & (int)TypefaceStyle.Italic) != 0)
                {
                    paint.TextSkewX = -0.25f;
                }

                paint.SetTypeface(tf);
            }
            catch(Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "applyCustomTypeFace Error-->", ex);
            }

        }
    }
}
