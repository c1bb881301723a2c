/*
 * A dialog preference that edits a time of day with a 24-hour TimePicker and stores it as an
 * hour:minute string. OnSetInitialValue parses the stored or default string into the last hour and
 * minute fields. OnBindDialogView loads those values into the picker that OnCreateDialogView
 * created. OnDialogClosed reads the picked values back and persists them once the change listener
 * accepts them.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Preferences;

using Java.Lang;
using System;

namespace BelvaNex
{
    /// <summary>
    /// Registers the class under this Java name so preference XML can refer to it.
    /// </summary>
    [Register("android/preference/TimeDialogPreference")]
    public sealed class TimePreference : DialogPreference
    {
        private int _lastHour;
        private int _lastMinute;
        private TimePicker _picker;

        /// <summary>
        /// Parses the text before the first colon: "7:5" gives 7. A missing colon or non-numeric
        /// text throws.
        /// </summary>
        public static int GetHour(string time)
        {
            string[] pieces = time.Split(':');
            return int.Parse(pieces[0]);
        }

        /// <summary>
        /// Parses the text after the first colon: "7:5" and "07:05" both give 5.
        /// </summary>
        public static int GetMinute(string time)
        {
            string[] pieces = time.Split(':');
            return int.Parse(pieces[1]);
        }

        // Required by system
        public TimePreference(Context ctxt, IAttributeSet attrs) : base(ctxt, attrs)
        {
            SetPositiveButtonText(Resource.String.application_ok_button_caption);
            SetNegativeButtonText(Resource.String.application_cancel_button_caption);
        }

        protected override View OnCreateDialogView()
        {
            _picker = new TimePicker(Context);

            _picker.SetIs24HourView(Java.Lang.Boolean.True);

            return _picker;
        }

        protected override void OnBindDialogView(View view)
        {
            base.OnBindDialogView(view);

            _picker.CurrentHour = new Integer(_lastHour);
            _picker.CurrentMinute = new Integer(_lastMinute);
        }

        protected override void OnDialogClosed(bool positiveResult)
        {
            base.OnDialogClosed(positiveResult);

            // When the user selects "OK", persist the new value
            if (positiveResult)
            {
                _lastHour = _picker.CurrentHour.IntValue();
                _lastMinute = _picker.CurrentMinute.IntValue();

                // No zero padding is used: 7 hours 5 minutes is stored as "7:5", which GetHour and
                // GetMinute read back as 7 and 5.
                string time = string.Format("{0}:{1}", _lastHour, _lastMinute);

                // Persists only when the change listener accepts the new string; the fields above
                // are already updated either way.
                if (CallChangeListener(time))
                {
                    PersistString(time);
                }
            }
        }

        protected override Java.Lang.Object OnGetDefaultValue(Android.Content.Res.TypedArray a, int index)
        {
            return a.GetString(index);
        }

        protected override void OnSetInitialValue(bool restorePersistedValue, Java.Lang.Object defaultValue)
        {
            string time;

            // When restoring, the XML default, or "00:00" without one, is used only if nothing was
            // persisted. Otherwise the XML default is parsed directly and must be present.
            if (restorePersistedValue)
            {
                // Restore existing state
                time = GetPersistedString((defaultValue == null) ? "00:00" : defaultValue.ToString());
            }
            else
            {
                // Set default state from the XML attribute
                time = defaultValue.ToString();
            }

            _lastHour = GetHour(time);
            _lastMinute = GetMinute(time);
        }
    }
}
