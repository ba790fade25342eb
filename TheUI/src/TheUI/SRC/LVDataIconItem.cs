/*
 * Holds the data for one live-data icon: the LocalValue ID it stands for, its image, dialog text,
 * value range, scaling rate, chart label and short name. Nothing here checks that MinValue stays
 * below MaxValue, so whoever fills the item must keep that order.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Dialog = Android.App.Dialog;
using SyviTec.Utils.AndroidOS;
using TheUI.SRC;

namespace TheUI.SRC
{
    public class LVDataIconItem
    {
        public int LVDataID;        // LocalValue enum ID
        public int ImageId;         // 画像のID
        public string info;         // ダイアログ欄に表示する情報
        public float MaxValue;
        public float MinValue;
        public float MultipleRate;      // レートから数値を
        public string ChartDisplayText;     // チャートに表示する文字
        public string ShortName;        // 短い表示名
    }
}
