// Stand-in for the device: video playback in a view (the player is not run; the view keeps its state).
using System.Text;

namespace Tizen.NUI.BaseComponents
{
    public class VideoView : View
    {
        public string ResourceUrl { get; set; }
        public bool Looping { get; set; }
        internal bool Playing { get; private set; }

        public void Play() => Playing = true;
        public void Stop() => Playing = false;

        internal override void DumpExtra(StringBuilder line)
        {
            line.Append(" url=").Append(ResourceUrl).Append(" playing=").Append(Playing);
        }
    }
}
