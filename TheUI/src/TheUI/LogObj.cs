/*
 * LogObj is a mutable record of four strings, title, unit, value and valUnit, that can be passed
 * where a Java.Lang.Object is needed.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace TheUI
{
    #region LogObj -- 定义表头基本实体  T
    public class LogObj : Java.Lang.Object
    {
        private string title;
        private string unit;
        private string value;
        private string valUnit;

        /// <summary>
        /// Leaves every field null until the properties are set.
        /// </summary>
        public LogObj()
        {
        }

        public LogObj(string title, string unit, string value, string valUnit)
        {
            this.title = title;
            this.unit = unit;
            this.value = value;
            this.valUnit = valUnit;
        }

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }

        public string Unit
        {
            get
            {
                return unit;
            }

            set
            {
                unit = value;
            }
        }

        public string Value
        {
            get
            {
                return value;
            }

            // Inside a setter, value names the incoming argument, so this.value is needed to reach
            // the field of the same name; the getter has no such argument and returns the field.
            set
            {
                this.value = value;
            }
        }

        public string ValUnit
        {
            get
            {
                return valUnit;
            }

            set
            {
                valUnit = value;
            }
        }
    }


    #endregion

}
