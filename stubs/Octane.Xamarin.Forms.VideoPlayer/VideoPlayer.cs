// Stand-in for Octane.Xamarin.Forms.VideoPlayer, which cannot be had here. The player fetches the
// media at Source over HTTP and takes its length from the MP4's movie header (mvhd: duration over
// timescale). While playing, CurrentTime advances once a second on the main loop, TimeElapsed is
// raised every TimeElapsedInterval seconds, and at the end the state becomes Completed. Like the
// real player it starts playing when it is given a Source (AutoPlay).
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Octane.Xamarin.Forms.VideoPlayer.Constants;
using Octane.Xamarin.Forms.VideoPlayer.Events;
using Xamarin.Forms;

namespace Octane.Xamarin.Forms.VideoPlayer.Constants
{
    public enum PlayerState { Idle, Prepared, Playing, Paused, Completed, Error }
}

namespace Octane.Xamarin.Forms.VideoPlayer.Events
{
    public class VideoPlayerEventArgs : EventArgs
    {
        public TimeSpan CurrentTime { get; set; }
    }

    public class VideoPlayerStateChangedEventArgs : EventArgs
    {
        public PlayerState CurrentState { get; set; }
    }
}

namespace Octane.Xamarin.Forms.VideoPlayer
{
    public class VideoPlayer : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(VideoPlayer), null,
            propertyChanged: (b, o, n) => { if (((VideoPlayer)b).AutoPlay) ((VideoPlayer)b).Play(); });
        public static readonly BindableProperty IsLoadingProperty = BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(VideoPlayer), false);

        Task<TimeSpan> length;
        int ticks;
        bool timerRunning;

        public string Source { get => (string)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public bool IsLoading { get => (bool)GetValue(IsLoadingProperty); private set => SetValue(IsLoadingProperty, value); }
        public bool AutoPlay { get; set; } = true;
        /// <summary>
        /// Volume and DisplayControls are only stored, and nothing here reads them, whereas the
        /// real player applies them to the audio level and to its on-screen playback controls.
        /// </summary>
        public int Volume { get; set; }
        public int TimeElapsedInterval { get; set; }
        public bool DisplayControls { get; set; }
        public TimeSpan CurrentTime { get; private set; }
        public PlayerState State { get; private set; } = PlayerState.Idle;

        public event EventHandler<VideoPlayerEventArgs> TimeElapsed;
        public event EventHandler<VideoPlayerStateChangedEventArgs> PlayerStateChanged;
        public event EventHandler<VideoPlayerEventArgs> Paused;

        public async void Play()
        {
            if (State == PlayerState.Playing || string.IsNullOrEmpty(Source)) return;
            if (length == null)
            {
                IsLoading = true;
                length = ReadLength(Source);
                await length;
                IsLoading = false;
            }
            if (State == PlayerState.Completed) CurrentTime = TimeSpan.Zero;
            SetState(PlayerState.Playing);
            if (timerRunning) return;
            timerRunning = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), Tick);
        }

        public void Pause()
        {
            if (State != PlayerState.Playing) return;
            SetState(PlayerState.Paused);
            Paused?.Invoke(this, new VideoPlayerEventArgs { CurrentTime = CurrentTime });
        }

        /// <summary>
        /// Seek only moves the CurrentTime counter that Tick advances, whereas the real player
        /// moves the native playback position.
        /// </summary>
        public void Seek(int seconds) => CurrentTime = TimeSpan.FromSeconds(seconds);

        bool Tick()
        {
            if (State != PlayerState.Playing) return timerRunning = false;
            CurrentTime += TimeSpan.FromSeconds(1);
            if (TimeElapsedInterval > 0 && ++ticks % TimeElapsedInterval == 0)
            {
                TimeElapsed?.Invoke(this, new VideoPlayerEventArgs { CurrentTime = CurrentTime });
            }
            if (CurrentTime < length.Result) return true;
            CurrentTime = length.Result;
            SetState(PlayerState.Completed);
            return timerRunning = false;
        }

        void SetState(PlayerState state)
        {
            State = state;
            PlayerStateChanged?.Invoke(this, new VideoPlayerStateChangedEventArgs { CurrentState = state });
        }

        static async Task<TimeSpan> ReadLength(string source)
        {
            using (var client = new HttpClient())
            {
                var data = await client.GetByteArrayAsync(source).ConfigureAwait(false);
                for (var i = 4; i + 4 <= data.Length; i++)
                {
                    if (data[i] != 'm' || data[i + 1] != 'v' || data[i + 2] != 'h' || data[i + 3] != 'd') continue;
                    var version = data[i + 4];
                    var at = i + 8 + (version == 1 ? 16 : 8);
                    var timescale = ReadUInt(data, at, 4);
                    var duration = ReadUInt(data, at + 4, version == 1 ? 8 : 4);
                    return TimeSpan.FromSeconds((double)duration / timescale);
                }
                throw new InvalidOperationException("no movie header in " + source);
            }
        }

        static ulong ReadUInt(byte[] data, int at, int size)
        {
            ulong value = 0;
            for (var i = 0; i < size; i++) value = (value << 8) | data[at + i];
            return value;
        }
    }
}
