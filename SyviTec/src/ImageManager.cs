/*
 * Loads bitmaps from drawable resources, found by ID or by file-style name, or from the app's
 * assets, and shows them in ImageViews on the UI thread. The bitmap most recently shown by a Set
 * method is kept in image and exposed through Image. Each Set call disposes the previous bitmap
 * on the UI thread, after any update still pending for it, and decodes the next one. The Get
 * methods return newly decoded bitmaps that belong to the caller and leave image alone.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;
using System;
using System.IO;

public class ImageManager
{
    private Bitmap image;
    private Activity mActivity;
    private Context mContext; 
    
    public ImageManager(Activity activity)
    {
        if(activity == null)
        {
            throw new System.Exception("Null Activity In ImageManager Constructor.");
        }
        mActivity = activity;
        mContext = mActivity.ApplicationContext;
    }

    
    /// <summary>
    /// Drops everything from the first dot onward and lowercases the rest, so "Logo.png" looks up
    /// the drawable "logo". GetIdentifier returns 0 when no drawable has that name.
    /// </summary>
    private int GetResIdByDrawableName(string resName)
    {
        if (resName.Contains("."))
        {
            int getIndex = resName.IndexOf(".");
            try
            {
                resName = resName.Substring(0, getIndex);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        resName = resName.ToLower();
        return mContext.Resources.GetIdentifier(resName, "drawable", mActivity.PackageName);
    }

    public void SetBitmapByDrawableID(ImageView imgView, int resId)
    {
        if (image != null)
        {
            // The earlier bitmap is released on the UI thread, after a pending update that shows it.
            mActivity.RunOnUiThread(image.Dispose);
        }
        image = BitmapFactory.DecodeResource(mContext.Resources, resId);
        SetBitmap(imgView, image);
    }

    public void SetBitmapByDrawableID(ImageView imgView, string resIdName)
    {
        int resId = GetResIdByDrawableName(resIdName);
        SetBitmapByDrawableID(imgView, resId);
    }

    public Bitmap GetBitmapByDrawableID(int resId)
    {
        return  BitmapFactory.DecodeResource(mContext.Resources, resId);            
    }

    public Bitmap GetBitmapByDrawableID(string resIdName)
    {
        int resId = GetResIdByDrawableName(resIdName);
        return GetBitmapByDrawableID(resId);
    }
            
    public void SetBitmapFromAsset(ImageView imgView, string assetsFilePath)
    {
        if (image != null)
        {
            mActivity.RunOnUiThread(image.Dispose);
        }
        image = GetBitmapFromAsset(assetsFilePath);
        SetBitmap(imgView, image);
    }

    /// <summary>
    /// helper
    /// </summary>
    private void SetBitmap(ImageView imgView, Bitmap logoImage)
    {
        // A failed decode, which gives null, or a null view leaves the view unchanged.
        if(logoImage != null && imgView != null)
        {
            // Posting to the UI thread allows these methods to be called from background threads.
            mActivity.RunOnUiThread(() =>
            {
                imgView.SetImageBitmap(logoImage);
            });
        }            
    }

    private Bitmap GetBitmapFromAsset(string assetsFilePath)
    {
        AssetManager assetManager = this.mContext.Assets;
        Bitmap bitmap = null; 
        try
        {                
            // A missing or unreadable asset gives null instead of throwing.
            using (Stream stream = assetManager.Open(assetsFilePath))
                bitmap = BitmapFactory.DecodeStream(stream);
        }
        catch (Java.IO.IOException ex)
        {
            // do nothing
        }

        return bitmap;

    }

    /// <summary>
    /// Gets the image.
    /// </summary>
    /// <value>The image.</value>
    public Bitmap Image
    {
        get { return image; }
    }
}
