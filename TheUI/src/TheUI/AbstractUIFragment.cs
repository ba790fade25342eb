/*
 * Declares an abstract Fragment base holding a public, parameterless UIUpdateHandler delegate
 * field, UpdateTimerValue.
 */
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Support.V4.App;

namespace TheUI {
    public abstract class AbstractUIFragment : Fragment {

        public delegate void UIUpdateHandler();

        public UIUpdateHandler UpdateTimerValue;
    }
}
