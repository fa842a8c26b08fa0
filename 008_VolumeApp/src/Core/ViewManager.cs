/*
 * Shows the volume overlay and hides it again when its auto-hide timer ticks. The constructor
 * creates one MainView, adds it to the window, and connects one timer to the hardware volume keys,
 * to touches on the window and the view, and to slider sliding. An interaction stops the timer and
 * its end restarts it. A pan gesture detector lets the view be dragged. While the safe-volume
 * popup is shown, view touches and dragging are unhooked and the timer stays stopped.
 */
using Tizen;
using Tizen.Multimedia;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using VolumeApp.Common;
using VolumeApp.Views;

namespace VolumeApp.Core
{
    public class ViewManager : Disposable
    {
        MainView mainView = null;
        Timer volumeAppAutoHideTimer = null;
        Window window;
        PanGestureDetector panGestureDetector = null;
        public ViewManager()
        {
            window = Window.Instance;

            mainView = new MainView();
            window.Add(mainView);

            // The interval is in milliseconds, so a tick comes 4000 ms after the timer starts.
            volumeAppAutoHideTimer = new Timer(4000);
            volumeAppAutoHideTimer.Start();
            volumeAppAutoHideTimer.Tick += OnTimerTick;

            mainView.TouchEvent += OnMainViewTouched;

            mainView.SliderSlidingStarted += OnSliderSlidingStarted;
            mainView.SliderSlidingFinished += OnSliderSlidingFinished;

            mainView.SafeVolumeLevelPopupAdded += OnSafeLevelVolumePopupAdded;
            mainView.SafeVolumeLevelPopupRemoved += OnSafeLevelVolumePopupRemoved;

            // Volume keys arrive through the window's key event, so they work without the view
            // having focus.
            window.KeyEvent += OnKeyEvent;
            window.TouchEvent += OnTouched;

            InitPanGestureDetector();
        }
        private void InitPanGestureDetector()
        {
            // This guard means a repeated call never creates a second detector or adds a second
            // handler.
            if (panGestureDetector == null)
            {
                panGestureDetector = new PanGestureDetector();
                panGestureDetector.Attach(mainView);
                panGestureDetector.Detected += OnPanGestureDetected;
            }
        }

        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            PanGesture gesture = e.PanGesture;
            // ScreenDisplacement is the movement since the last detection. Adding it each time
            // keeps the view under the finger: a displacement of (5, -3) moves the view 5 right
            // and 3 up.
            mainView.Position += new Position(gesture.ScreenDisplacement.X, gesture.ScreenDisplacement.Y, 0.0f);
        }

        public void UpdateMainView()
        {
            mainView.UpdateMainView();
        }

        public void ResetPanGesture()
        {
            panGestureDetector.Detach(mainView);
            panGestureDetector.Attach(mainView);
        }
        public void StartTimer()
        {
            volumeAppAutoHideTimer?.Start();
        }

        public void StopTimer()
        {
            volumeAppAutoHideTimer?.Stop();
        }

        void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Only the two XF86 volume keys are handled; other keys are ignored.
            if (e.Key.KeyPressedName == "XF86AudioLowerVolume")
            {
                // On press, the slider moves and the window is raised and shown. The timer is
                // stopped so the overlay stays up while the key is held.
                if (e.Key.State == Key.StateType.Down)
                {
                    mainView.DecreaseSliderValue();
                    volumeAppAutoHideTimer.Stop();
                    Window.Instance.Raise();
                    Window.Instance.Show();
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    // On release, the timer resumes unless an alert popup is open. In that case
                    // the overlay stays up until the popup is removed.
                    if (!mainView.IsAlertPopupShown())
                    {
                        volumeAppAutoHideTimer.Start();
                    }
                }
            }
            else if (e.Key.KeyPressedName == "XF86AudioRaiseVolume")
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    mainView.IncreaseSliderValue();
                    volumeAppAutoHideTimer.Stop();
                    Window.Instance.Raise();
                    Window.Instance.Show();
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    if (!mainView.IsAlertPopupShown())
                    {
                        volumeAppAutoHideTimer.Start();
                    }
                }
            }
        }

        void OnTouched(object sender, Window.TouchEventArgs e)
        {
            // A touch-down reported by the window closes any safe-volume popup and lowers the
            // window at once, without waiting for the timer.
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                mainView.RemoveSafeVolumeLevelPopup();
                StopTimer();
                window.Lower();
            }
        }

        /// <summary>
        /// This handler and OnSafeLevelVolumePopupAdded undo each other. They must alternate so
        /// each handler is hooked exactly once.
        /// </summary>
        void OnSafeLevelVolumePopupRemoved()
        {
            StartTimer();
            mainView.TouchEvent += OnMainViewTouched;
            panGestureDetector.Detected += OnPanGestureDetected;
        }

        void OnSafeLevelVolumePopupAdded()
        {
            StopTimer();
            // The view cannot be touched or dragged while the popup is shown, and the timer stays
            // stopped until the popup is removed.
            mainView.TouchEvent -= OnMainViewTouched;
            panGestureDetector.Detected -= OnPanGestureDetected;
        }

        void OnSliderSlidingFinished()
        {
            Log.Debug(Resources.LogTag, "Sliding finished start timer.");
            StartTimer();
        }
        void OnSliderSlidingStarted()
        {
            Log.Debug(Resources.LogTag, "Sliding started stop timer.");
            StopTimer();
        }

        bool OnMainViewTouched(object source, View.TouchEventArgs e)
        {
            // Up or Interrupted means the touch ended, so the countdown restarts. Any other state,
            // such as Down, stops it. Returning true marks the touch as consumed.
            if (e.Touch.GetState(0) == PointStateType.Up || e.Touch.GetState(0) == PointStateType.Interrupted)
            {
                StartTimer();
            }
            else
            {
                StopTimer();
            }

            return true;
        }

        bool OnTimerTick(object source, Timer.TickEventArgs e)
        {
            Log.Debug(Resources.LogTag, "Auto Hide on tick elapsed.");
            // The timer is stopped here, so it runs again only after something calls StartTimer.
            StopTimer();
            mainView.RemoveSafeVolumeLevelPopup();
            Window.Instance.Lower();
            return true;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            // Handlers are removed and children disposed only on explicit disposal. The Disposed
            // check makes a second call do nothing.
            if (type == DisposeTypes.Explicit)
            {
                Window.Instance.KeyEvent -= OnKeyEvent;
                window.TouchEvent -= OnTouched;
                // The Tick handler is removed before the timer is disposed.
                volumeAppAutoHideTimer.Tick -= OnTimerTick;
                volumeAppAutoHideTimer?.Dispose();

                mainView.TouchEvent -= OnMainViewTouched;
                mainView.SliderSlidingStarted -= OnSliderSlidingStarted;
                mainView.SliderSlidingFinished -= OnSliderSlidingFinished;

                mainView.SafeVolumeLevelPopupAdded -= OnSafeLevelVolumePopupAdded;
                mainView.SafeVolumeLevelPopupRemoved -= OnSafeLevelVolumePopupRemoved;

                panGestureDetector.Detected -= OnPanGestureDetected;
                // The view is taken out of the window before it and the detector are disposed.
                window.Remove(mainView);

                panGestureDetector?.Dispose();
                mainView?.Dispose();
            }

            base.Dispose(type);
        }
    }
}
