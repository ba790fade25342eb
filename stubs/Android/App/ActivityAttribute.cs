// Stand-in for Android.App.ActivityAttribute (Mono.Android): the manifest entry of an activity class.
using System;
using Android.Content.PM;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }
        public string Label { get; set; }
        // The launcher entry: the host starts this activity first.
        public bool MainLauncher { get; set; }
        // Finished as soon as another activity covers it.
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
    }
}
