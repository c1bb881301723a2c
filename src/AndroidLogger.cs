using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;

namespace BelvaNex
{
    /// <summary>
    /// Appends timestamped lines to CELog.txt in the app's own data folder; each write is flushed so
    /// entries survive a crash.
    /// </summary>
    public class AndroidLogger : IDisposable
    {
        StreamWriter _writer;

        public AndroidLogger()
        {
            string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "CELog.txt");
            // Appends when the file exists, otherwise creates it.
            _writer = new StreamWriter(path, File.Exists(path));
        }

        public void Debug(string tag, string text)
        {
            DateTime now = DateTime.Now;
            // Only time of day is written, without date or zero padding, e.g. "[9:5:3] |App|
            // text".
            _writer.WriteLine("[{0}:{1}:{2}] |{4}| {3}", now.Hour, now.Minute, now.Second, text, tag);
            _writer.Flush();
        }


        #region IDisposable Members

        /// <summary>
        /// Safe to call more than once; later Debug calls after disposal throw on the null writer.
        /// </summary>
        public void Dispose()
        {
            if (this._writer == null)
                return;

            this._writer.Flush();
            this._writer.Dispose();
            this._writer = null;
        }

        #endregion
    }
}
