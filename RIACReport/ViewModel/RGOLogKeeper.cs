/*
 * Collects a text log for report generation. Each Add appends an entry, with exception entries
 * prefixed by the UTC time, and entries are separated by CRLF with nothing before the first. Every
 * change, including Reset to empty, raises OnLog with the whole log text and then PropertyChanged
 * for Log.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common;
using Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Interface;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel
{
    public class RGOLogKeeper : ILogKeeper, INotifyPropertyChanged
    {
        public RGOLogKeeper()
        {
        }

        public string Log
        {
            get => mLog;
            // The private setter is the only path that raises both events, so Add and Reset assign
            // through it and never touch mLog directly.
            private set
            {
                mLog = value;
                OnLog?.Invoke(mLog);
                OnPropertyChanged();
            }
        }

        private string mLog = "";

        #region Event OnLog

        public event Action<string> OnLog;

        #endregion

        #region Event implementation INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        #endregion

        public void Add(Exception ex)
        {
            var exStr = $"{DateTime.UtcNow}:\r\n{ex}";
            Log += string.IsNullOrEmpty(mLog) ? exStr : "\r\n" + exStr;
        }

        public void Add(string message)
        {
            Log += string.IsNullOrEmpty(mLog) ? message : "\r\n" + message;
        }

        /// <summary>
        /// Очистить лог.
        /// </summary>
        public void Reset()
        {
            Log = "";
        }

    }
}
