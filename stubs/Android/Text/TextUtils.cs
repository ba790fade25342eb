// Stand-in for Android.Text.TextUtils (Mono.Android).
namespace Android.Text
{
    public static class TextUtils
    {
        public static bool IsEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }
}
