/*
 * Declares an internal LVDataIcon class that has no members.
 */
using Android.Graphics.Drawables;
using Android.Widget;

namespace TheUI.SRC.UI.utils
{
    class LVDataIcon
	{
		

	}
}
