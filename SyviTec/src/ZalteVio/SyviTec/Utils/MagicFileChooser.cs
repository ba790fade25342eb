/*
 * Lets the user pick a file through the system chooser. ShowFileChooser starts an ACTION_GET_CONTENT
 * intent of the given MIME type, under the given chooser title, for a result. The activity hands the
 * result to OnActivityResult, which keeps the chosen file and returns true when the result answers
 * this chooser's request. GetChosenFiles returns the files kept by the last answer.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Java.IO;

namespace ZalteVio.SyviTec.Utils
{
    public class MagicFileChooser
    {
        public const int FILE_CHOOSER_REQUEST_ID = 0x4D46;

        private Activity mActivity;

        private List<File> chosenFiles = new List<File>();

        public MagicFileChooser(Activity activity)
        {
            mActivity = activity;
        }

        public void ShowFileChooser(string mimeType, string title)
        {
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.SetType(mimeType);
            intent.AddCategory(Intent.CategoryOpenable);

            mActivity.StartActivityForResult(Intent.CreateChooser(intent, title), FILE_CHOOSER_REQUEST_ID);
        }

        public bool OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != FILE_CHOOSER_REQUEST_ID)
            {
                return false;
            }

            chosenFiles.Clear();
            if (resultCode == Result.Ok && data != null && data.Data != null)
            {
                chosenFiles.Add(new File(data.Data.Path));
            }

            return true;
        }

        public File[] GetChosenFiles()
        {
            return chosenFiles.ToArray();
        }
    }
}
