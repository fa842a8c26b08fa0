/*
 * Runs the countdown shown before a workout. Construction starts a 1.5-second NUI timer that steps
 * Text through the messages array and switches PixelSize among three sizes. Dispose releases the
 * timer, while the finalizer only marks the object disposed.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.Components;

namespace Fitness.ViewModels
{
    public class LoadingViewModel : BaseViewModel, IDisposable
    {
        private const int TickIntervalInMilliseconds = 1500;
        private const int CountingPixelSizeSmall = 120;
        private const int CountingPixelSizeMedium = 280;
        private const int CountingPixelSizeLarge = 400;
        private readonly string[] messages = new string[] { "get ready", "3", "2", "1", "GO!", string.Empty };
        private string text;
        private int pixelSize;
        private Timer timer;
        private bool disposed;

        public LoadingViewModel()
        {
            StartCounting();
        }

        ~LoadingViewModel()
        {
            Dispose(false);
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                if(text != value)
                {
                    text = value;
                    RaisePropertyChanged(nameof(Text));
                }
            }
        }

        public int PixelSize
        {
            get
            {
                return pixelSize;
            }
            set
            {
                if(pixelSize != value)
                {
                    pixelSize = value;
                    RaisePropertyChanged(nameof(PixelSize));
                }
            }
        }

        /// <summary>
        /// "get ready" shows at once in the small size. Ticks then show 3, 2 and 1 large, and "GO!"
        /// medium once count reaches 5. The last entry, an empty string, clears the text, and
        /// returning false stops the timer after five ticks, about 7.5 s.
        /// </summary>
        public void StartCounting()
        {
            int count = 0;
            timer = new Timer(TickIntervalInMilliseconds);
            Text = messages[count++];
            PixelSize = CountingPixelSizeSmall;

            timer.Tick += (object sender, Timer.TickEventArgs args) =>
            {
                Text = messages[count++];
                PixelSize = CountingPixelSizeLarge;

                if(count == messages.Length-1)
                {
                    PixelSize = CountingPixelSizeMedium;
                }

                if(count == messages.Length)
                {
                    return false;
                }

                return true;
            };

            timer.Start();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The timer is disposed only on an explicit Dispose call, and the flag makes repeated
        /// calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!disposed)
            {
                if(disposing)
                {
                    timer?.Dispose();
                }

                disposed = true;
            }
        }
    }
}
