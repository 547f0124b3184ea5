/*
 * Lets the user crop an image whose file path arrives in the "Path" intent extra, and returns the
 * cropped file's path to the caller. OnCreate loads the image into the crop view with a square
 * viewport. OnResume and OnPause attach and detach the Done and Cancel handlers. Done writes the
 * crop to a timestamped file in an ImageFolder directory under the app cache, then sets Result.Ok
 * with the new path and finishes. Cancel, back or a cancelled activity result finish without
 * setting a result, so the caller receives Android's default cancelled result.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using ScissorsLibrary;
using Square.Picasso;
using Java.Text;
using Java.Util;
using Java.IO;

namespace CalvaZo.Android
{
    [Activity(Label = "CropImageClassActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class CropImageClassActivity : Activity
    {
        /// <summary>
        /// Crop widget from ScissorsLibrary. Its viewport ratio is set in OnCreate, and
        /// TxtDone_Click writes its crop output.
        /// </summary>
        global::ScissorsLibrary.CropView cropView;
        TextView txtCancel, txtDone;
        int _requestCode;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                RequestWindowFeature(WindowFeatures.NoTitle);

                SetContentView(Resource.Layout.CropImageView);
                cropView = FindViewById<global::ScissorsLibrary.CropView>(Resource.Id.cropView);
                txtCancel = FindViewById<TextView>(Resource.Id.txtCancel);
                txtDone = FindViewById<TextView>(Resource.Id.txtDone);
                // A height ratio of 1 makes the crop viewport square.
                cropView.Config.ViewportHeightRatio = 1;
                // Request code compared in OnActivityResult to recognise an image-pick result.
                _requestCode = 1;

                var imgPath = Intent.GetStringExtra("Path");
                if (!string.IsNullOrEmpty(imgPath))
                {
                    if (!imgPath.Contains("file://"))
                        imgPath = string.Format("{0}{1}", "file://", imgPath);
                    System.Console.Error.WriteLine(imgPath);
                    // Width 1600 with height 0 scales the image to 1600 pixels wide while Picasso
                    // keeps the aspect ratio for the zero dimension.
                    Picasso.With(this).Load(imgPath).Resize(1600, 0).Into(cropView);
                }

            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.SimpleName, "OnCreate", e);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            try
            {
                // Handlers are removed here and re-added in OnResume. Each resume therefore leaves
                // exactly one subscription per button, and taps do nothing while the activity is
                // paused.
                txtDone.Click -= TxtDone_Click;
                txtCancel.Click -= TxtCancel_Click;
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.Name, "OnPause", e);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            try
            {
                txtDone.Click += TxtDone_Click;
                txtCancel.Click += TxtCancel_Click;

            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.Name, "OnResume", e);
            }
        }

        void TxtCancel_Click(object sender, EventArgs e)
        {
            OnBackPressed();
        }

        void TxtDone_Click(object sender, EventArgs e)
        {
            try
            {

                // The cache folder is created if needed. Its path is then combined with a name
                // made of IMG_, the current time in yyyyMMdd_HHmmss form and a .png suffix.
                var croppedFile = CreateDirectory();
                var cropfolderPath = croppedFile.AbsolutePath;
                DateFormat df = new SimpleDateFormat("yyyyMMdd_HHmmss");
                var fileNameSuffix = "IMG_" + df.Format(new Date()) + ".png";
                cropfolderPath = System.IO.Path.Combine(cropfolderPath, fileNameSuffix);
                croppedFile = new Java.IO.File(cropfolderPath);

                // Quality 100 is the highest value the Bitmap compressor accepts.
                var cropRequest = cropView.ExtensionsMethod().crop()
                             .Quality(100)
                             .Format(Bitmap.CompressFormat.Jpeg);
                     
                
                   // The crop write runs as a task wrapped in an observable. Both subscription and
                   // observation use the application's synchronization context, so the callback
                   // that sets the result and finishes runs there.
                   Observable.FromAsync(() => cropRequest.into(croppedFile))
                    .SubscribeOn(Application.SynchronizationContext)
                    .ObserveOn(Application.SynchronizationContext)
                    .Subscribe(a =>
                    {
                        try
                        {
                            var intent = new Intent();
                            // The caller reads the cropped file's path from the same "Path" key
                            // that was used for the input.
                            intent.PutExtra("Path", croppedFile.Path);
                            SetResult(Result.Ok, intent);
                            Finish();

                        }
                        catch (Exception ex)
                        {
                            Utility.ExceptionHandler(base.Class.SimpleName, "txtDone_Click/Subscribe delegate", ex);
                        }


                    }, ex => Utility.ExceptionHandler(base.Class.SimpleName, "txtDone_Click/Subscribe error", ex));
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(base.Class.SimpleName, "txtDone_Click", ex);
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

                // Any cancelled result closes this screen as well.
                if (resultCode == Result.Canceled)
                {
                    OnBackPressed();
                    return;
                }

                if (requestCode == _requestCode && resultCode == Result.Ok)
                {
                    // data.Data is the picked image's URI, which is loaded directly into the crop
                    // view.
                    var imageUri = data.Data;
                    cropView.ExtensionsMethod().load(imageUri);
                }
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.SimpleName, "OnActivityResult", e);
            }
        }

        public override void OnBackPressed()
        {
            try
            {
                base.OnBackPressed();
                Finish();
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.SimpleName, "OnBackPressed", e);
            }
        }

        /// <summary>
        /// Returns the ImageFolder directory under the cache, creating it on first use. If creating
        /// it throws, the error is logged and a File for the same path is returned, so the caller
        /// always gets a non-null File.
        /// </summary>
        private Java.IO.File CreateDirectory()
        {
            try
            {
                Java.IO.File folder = new Java.IO.File(CacheDir, "ImageFolder");
                if (!folder.Exists())
                    folder.Mkdir();
                return folder;
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(base.Class.SimpleName, "CreateDirectory", e);
            }
            return new Java.IO.File(CacheDir, "ImageFolder");
        }
    }
}
