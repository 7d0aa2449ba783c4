/*
 * Wraps a MediaElement for a host that drives it by calls: SetUri loads a file and starts it, and
 * Play, Pause, Stop and the position calls act on that same element. Two events report back to the
 * host. When the media opens, its length in seconds goes out through MedioPlayingEvent, and when
 * it ends, MediaEndedEvent fires. The length is only known once the media has opened, so
 * GetMaxTime can return false before that.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WMPControlLibrary
{
    /// <summary>
    /// Plays one media file through a MediaElement; positions and lengths are in seconds.
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        public delegate void MedioPlayingHandler(double maxTime);
        public event MedioPlayingHandler MedioPlayingEvent;

        public delegate void MediaEndedHandler();
        public event MediaEndedHandler MediaEndedEvent;

        public UserControl1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the file and starts playing it.
        /// </summary>
        public void SetUri(string path)
        {
            mediaElement.Source = new Uri(path, UriKind.RelativeOrAbsolute);
            mediaElement.Play();
        }

        public void Play()
        {
            mediaElement.Play();
        }

        public void Pause()
        {
            mediaElement.Pause();
        }

        public void Stop()
        {
            mediaElement.Stop();
        }

        /// <summary>
        /// Returns false and leaves maxTime unchanged while the duration has no time span, as
        /// before the media has opened.
        /// </summary>
        public bool GetMaxTime(ref double maxTime)
        {
            if (!mediaElement.NaturalDuration.HasTimeSpan)
                return false;
            maxTime = mediaElement.NaturalDuration.TimeSpan.TotalSeconds;
            return true;
        }

        public double GetCurrentPosition()
        {
            return mediaElement.Position.TotalSeconds;
        }

        public void SetCurrentPosition(double position)
        {
            mediaElement.Position = TimeSpan.FromSeconds(position);
        }

        void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            double maxTime = 0;
            // If no length is known yet, subscribers get 0.
            GetMaxTime(ref maxTime);
            if (MedioPlayingEvent != null)
                MedioPlayingEvent(maxTime);
        }

        void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            if (MediaEndedEvent != null)
                MediaEndedEvent();
        }
    }
}
