/*
 * Launcher screen that records the app version, loads the saved login, password and authentication
 * flag from the default shared preferences into Global, and then starts AuthActivity when the flag
 * is false or MainActivity when it is true. A boolean "NotifyService" extra on the launching
 * intent is logged and passed on to whichever activity is started. Because of NoHistory, Back
 * never returns here.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Preferences;
using Android.Database;

namespace BelvaNex
{
    public enum EResult { ResultOk = 0, ResultError = -1 };


	/// <summary>
	/// Заставка и решение о следующей активности:
    /// <see cref="AuthActivity">аутентификация</see>
    /// или <see cref="MainActivity">главная активность</see>.
	/// </summary>
	[Activity (Theme = "@style/Theme.Splash", NoHistory = true, MainLauncher = true)]
    public class SplashActivity : Android.App.Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            App.Current.ZeroActivation();

            string appVersionName = Helper.GetApplicationVersionName(this);
            // A null version name is replaced with an empty string, so SetLocalVersion always gets
            // a non-null name.
            Global.SetLocalVersion(Helper.GetApplicationVersionCode(this), appVersionName ?? string.Empty);

            base.OnCreate(bundle);

            // A missing extra reads as false, as on an ordinary launch from the home screen.
            var notifyService = Intent.GetBooleanExtra("NotifyService", false);
            
            if (notifyService)
            {
                Global.Logger.LogMessage("Приложение запущено в следствии активации нотификационного интента (сгенерированного сервисом уведомления о новых доставках)");
            }

            var sharedPreferences = PreferenceManager.GetDefaultSharedPreferences(this);

            // The defaults apply when a key has never been saved. On a first run the flag reads
            // false, so control goes to AuthActivity.
            Global.AuthLogin = Helper.GetSharedPrefString(Global.AuthLoginPref, sharedPreferences, "");
            Global.AuthPassword = Helper.GetSharedPrefString(Global.AuthPasswordPref, sharedPreferences, "");
            Global.IsAuthenticated = Helper.GetSharedPrefBoolean(Global.AuthFlagPref, sharedPreferences, false);

            if (!Global.IsAuthenticated)
            {
                Global.Logger.LogMessage("Пользователь ещё не аутентифицирован");

                var intent = new Intent(this, typeof(AuthActivity));
                // The extra is added only when it was present and true, so the next screen gets
                // the same signal this one received.
                if (notifyService)
                {
                    intent.PutExtra("NotifyService", true);
                }
                StartActivity(intent);
            }
            else
            {
                Global.Logger.LogMessage(string.Format("Пользователь уже был аутентифицирован, Login: {0}", Global.AuthLogin));

                var intent = new Intent(this, typeof(MainActivity));

                if (notifyService)
                {
                    intent.PutExtra("NotifyService", true);
                }

                StartActivity(intent);
            }
        }

        public void Benchmark()
        {
        }
    }
}
