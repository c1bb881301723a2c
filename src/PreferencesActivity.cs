/*
 * Shows the preference screen, and on Back checks whether the stored login or password changed
 * while it was open. If either changed, it clears the authenticated flag and opens AuthActivity
 * instead of going back.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;

namespace BelvaNex
{
    [Activity(Label = "Параметры")]
    public class PreferencesActivity : PreferenceActivity
    {
        /// <summary>
        /// Snapshot of the stored credentials taken in OnCreate, compared with the values read
        /// again on Back.
        /// </summary>
        private string _authLogin = string.Empty;
        private string _authPassword = string.Empty;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            AddPreferencesFromResource(Resource.Layout.Preferences);

            var preferences = PreferenceManager.GetDefaultSharedPreferences(this);
            _authLogin = Helper.GetSharedPrefString("AuthLoginTextPref", preferences, "");
            _authPassword = Helper.GetSharedPrefString("AuthPasswordTextPref", preferences,"");
        }

        public override void OnBackPressed()
        {
            var preferences = PreferenceManager.GetDefaultSharedPreferences(this);
            // The Global credentials are refreshed from preferences on every Back, even when
            // nothing changed.
            Global.AuthLogin = Helper.GetSharedPrefString("AuthLoginTextPref", preferences,"");
            Global.AuthPassword = Helper.GetSharedPrefString("AuthPasswordTextPref", preferences,"");
            if (_authLogin != Global.AuthLogin || _authPassword != Global.AuthPassword)
            {
                Global.IsAuthenticated = false;
                var intent = new Intent(this, typeof(AuthActivity));
                // ClearTop closes any activities above an existing AuthActivity in the back stack.
                intent.SetFlags(ActivityFlags.ClearTop);

                StartActivity(intent);
            }
            else
            {
                base.OnBackPressed();
            }
        }

    }
}
