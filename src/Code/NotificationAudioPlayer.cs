using System;
using System.Threading;
using Android.App;
using Android.Media;
using Android.Preferences;

namespace BelvaNex.Code
{
	/// <summary>
	/// Plays the ringtone chosen under a preference key, as Helper.PlayPreferenceSound does, and
	/// keeps the player so that opening the main screen can stop it.
	/// </summary>
	public static class NotificationAudioPlayer
	{
		static MediaPlayer _player;

		public static void Play(string prefName)
		{
			var path = PreferenceManager.GetDefaultSharedPreferences(Application.Context).GetString(prefName, string.Empty);
			// An unset or malformed ringtone plays nothing, as in Helper.PlayPreferenceSound.
			if (!Uri.IsWellFormedUriString(path, UriKind.Absolute))
				return;
			var player = new MediaPlayer();
			player.SetDataSource(Application.Context, new Android.Net.Uri.Builder().Path(path).Build());
			player.Prepare();
			player.Start();
			Stop();
			_player = player;
		}

		public static void Stop()
		{
			var player = Interlocked.Exchange(ref _player, null);
			if (player != null)
			{
				player.Stop();
				player.Release();
			}
		}
	}
}
