using System.Threading;
using Android.Media;

namespace BelvaNex.Code
{
	/// <summary>
	/// Plays the ringtone chosen under a preference key through Helper.PlayPreferenceSound, and
	/// keeps the player so that opening the main screen can stop it.
	/// </summary>
	public static class NotificationAudioPlayer
	{
		static MediaPlayer _player;

		public static void Play(string prefName)
		{
			var player = Helper.PlayPreferenceSound(prefName);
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
