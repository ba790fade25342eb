// Stand-in for the Android Support Library v4 (Xamarin.Android.Support.v4): the support Fragment and ContextCompat.
using Android.Content;
using Android.Content.Res;

namespace Android.Support.V4.App
{
    // The support library's fragment; here the platform fragment serves.
    public class Fragment : Android.App.Fragment
    {
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static ColorStateList GetColorStateList(Context context, int id)
        {
            return context.Resources.GetColorStateList(id);
        }
    }
}
