// Stand-in for Android.App.Result (Mono.Android): the result code an activity returns.
namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }
}
