// Stand-in for Android.Content.ContextWrapper (Mono.Android): the base of Application and Activity.
namespace Android.Content
{
    public class ContextWrapper : Context
    {
    }
}
