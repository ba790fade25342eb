// Stand-in for Android.Widget.CompoundButton, ToggleButton, CheckBox, RadioButton, Switch and RadioGroup
// (Mono.Android): checked state with CheckedChange; a click toggles before the click handlers run; a RadioGroup keeps
// one of its RadioButtons checked.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public abstract class CompoundButton : Button
    {
        private bool isChecked;
        private bool broadcasting;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; private set; }
        }

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        // The owning RadioGroup's listener, told after the app's.
        internal Action<CompoundButton, bool> WidgetCheckedChange { get; set; }

        public virtual bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                if (broadcasting)
                {
                    return;
                }
                broadcasting = true;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(isChecked));
                WidgetCheckedChange?.Invoke(this, isChecked);
                broadcasting = false;
            }
        }

        internal virtual void Toggle()
        {
            Checked = !Checked;
        }

        // performClick(): toggle first, then the click handlers.
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            isChecked = attrs.Attr("checked") == "true";
        }

        internal override string DescribeState()
        {
            return (Checked ? "checked " : "unchecked ") + base.DescribeState();
        }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context)
        {
            SyncTextState();
        }

        public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SyncTextState();
        }

        internal string TextOn { get; set; } = "ON";

        internal string TextOff { get; set; } = "OFF";

        public override bool Checked
        {
            get { return base.Checked; }
            set
            {
                base.Checked = value;
                SyncTextState();
            }
        }

        private void SyncTextState()
        {
            string label = Checked ? TextOn : TextOff;
            if (label != null)
            {
                Text = label;
            }
        }

        internal override void ApplyAttributes(XmlAttributeSet attrs)
        {
            base.ApplyAttributes(attrs);
            if (attrs.Attr("textOn") != null)
            {
                TextOn = LayoutInflater.Text(Context, attrs.Attr("textOn"));
            }
            if (attrs.Attr("textOff") != null)
            {
                TextOff = LayoutInflater.Text(Context, attrs.Attr("textOff"));
            }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        // A checked radio button stays checked when clicked.
        internal override void Toggle()
        {
            if (!Checked)
            {
                base.Toggle();
            }
        }
    }

    public class RadioGroup : LinearLayout
    {
        private int checkedId = -1;
        private bool protectFromCheckedChange;

        public RadioGroup(Context context) : base(context)
        {
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int CheckedRadioButtonId
        {
            get { return checkedId; }
        }

        /// <summary>
        /// Android's RadioGroup gives an added RadioButton that has no id a generated one; this
        /// stub keeps whatever Id the button already has.
        /// </summary>
        internal override void OnChildAdded(View child)
        {
            RadioButton button = child as RadioButton;
            if (button == null)
            {
                return;
            }
            if (button.Checked)
            {
                protectFromCheckedChange = true;
                if (checkedId != -1)
                {
                    SetCheckedStateForView(checkedId, false);
                }
                protectFromCheckedChange = false;
                checkedId = button.Id;
            }
            button.WidgetCheckedChange = OnButtonCheckedChange;
        }

        private void OnButtonCheckedChange(CompoundButton button, bool isChecked)
        {
            if (protectFromCheckedChange)
            {
                return;
            }
            protectFromCheckedChange = true;
            if (checkedId != -1)
            {
                SetCheckedStateForView(checkedId, false);
            }
            protectFromCheckedChange = false;
            // The new checked id is stored without telling anyone, whereas Android's RadioGroup
            // reports it to its checked-change listener.
            checkedId = button.Id;
        }

        /// <summary>
        /// Only direct children are searched and every match is set, whereas Android uses
        /// findViewById, which also searches deeper and stops at the first match.
        /// </summary>
        private void SetCheckedStateForView(int viewId, bool isChecked)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is RadioButton r && r.Id == viewId)
                {
                    r.Checked = isChecked;
                }
            }
        }
    }
}
