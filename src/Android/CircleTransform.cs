/*
 * Crops a bitmap to a centred square and paints it as an antialiased circle for Picasso,
 * optionally with a grey ring stroked just inside the edge. Transform builds the square crop, uses
 * it as a shader to fill a circle on a new bitmap of the same size, and then recycles the
 * intermediate bitmaps. On any exception it reports the error and returns the input unchanged.
 */
using System;
using Android.Graphics;
using Square.Picasso;
using Android.Runtime;

namespace CalvaZo.Android
{
	public class CircleTransform : Java.Lang.Object,ITransformation
	{
		/// <summary>
		/// Stroke width in pixels. The ring's radius is reduced by half of it so that the stroke
		/// stays inside the bitmap.
		/// </summary>
		int borderWidth = 3;
		bool border = false;
		Bitmap squaredBitmap;
		Canvas canvas;
		int radius;
		int mDiameter;

		public CircleTransform(bool border, int radius = 0)
		{
			this.border = border;
			this.radius = radius;
			this.mDiameter = this.radius * 2;
		}

		/// <summary>
		/// Picasso uses this string in its cache key. It is the same whether or not border is set.
		/// </summary>
		public string Key()
		{
			return "Rounded";
		}

		public Bitmap Transform(Bitmap source)
		{
			try
			{
				int size = Math.Min(source.Width, source.Height);
				// Example: a 200x100 source gives size 100, x 50 and y 0, which keeps the middle
				// 100x100 square.
				int x = (source.Width - size) / 2;
				int y = (source.Height - size) / 2;
				squaredBitmap = Bitmap.CreateBitmap(source, x, y, size, size);
				Bitmap bitmap = Bitmap.CreateBitmap(size, size, source.GetConfig());
				if (bitmap != null) { canvas = new Canvas(bitmap); }
				Paint paint = new Paint();
				// Clamp tiling is fine because the shader is exactly the size of the circle's
				// bounding square, so no pixels outside it are ever sampled.
				BitmapShader shader = new BitmapShader(squaredBitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp);
                paint.SetShader(shader);
				paint.AntiAlias = true;
				var r = size / 2f;
				if (canvas != null) { canvas.DrawCircle(r, r, r, paint); }
				if (border)
				{
					Paint borderPaint = new Paint();
                    borderPaint.Color = Color.ParseColor("#6B6B6B");
					borderPaint.SetStyle(Paint.Style.Stroke);
					borderPaint.StrokeWidth = borderWidth;
					borderPaint.AntiAlias = true;
					// Centre and radius come from the canvas width, which equals size. With the
					// default width of 3, the radius is size/2 - 1.5, so the stroke's outer edge
					// lands on the bitmap edge.
					if (canvas != null) { canvas.DrawCircle(canvas.Width / 2f, canvas.Width / 2f, (canvas.Width / 2f) - (borderWidth / 2f), borderPaint); }
				}
				if (squaredBitmap != source)
				{
					// Picasso expects the input recycled when a new bitmap is returned; only
					// once the circle is drawn, so a failure above still returns source intact.
					source.Recycle();
				}
				squaredBitmap.Recycle();
				return bitmap;
			}
			catch (Exception ex)
			{
                Utility.ExceptionHandler(this.Class.Name, "CicleTransformation", ex);
				return source;
			}

		}
	}
}
