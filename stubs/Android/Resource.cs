// Stand-in for Android.Resource (Mono.Android): the platform's resource ids the app names.
namespace Android
{
    public sealed class Resource
    {
        public sealed class Layout
        {
            public const int SimpleListItemSingleChoice = 17367055;
        }
    }
}
