// Stand-in for the device: the sound system's volume levels, changed by programs or by the host.
using System;
using System.Collections.Generic;

namespace Tizen.Multimedia
{
    public enum AudioVolumeType { Media }

    public class VolumeChangedEventArgs : EventArgs
    {
        internal VolumeChangedEventArgs(AudioVolumeType type, int level) { Type = type; Level = level; }
        public AudioVolumeType Type { get; }
        public int Level { get; }
    }

    public static class AudioManager
    {
        public static AudioVolume VolumeController { get; } = new AudioVolume();

        static AudioManager()
        {
            Tizen.NUI.Host.Resetting += VolumeController.Reset;
        }
    }

    public class AudioVolume
    {
        private readonly Dictionary<AudioVolumeType, int> levels = new Dictionary<AudioVolumeType, int>();

        internal AudioVolume()
        {
            Level = new VolumeLevel(this);
            MaxLevel = new MaxVolumeLevel();
            Reset();
        }

        public VolumeLevel Level { get; }
        public MaxVolumeLevel MaxLevel { get; }

        public event EventHandler<VolumeChangedEventArgs> Changed;

        internal void Reset()
        {
            foreach (AudioVolumeType type in Enum.GetValues(typeof(AudioVolumeType)))
            {
                // Every host reset puts each level back to a fixed 7 and drops all Changed
                // handlers.
                levels[type] = 7;
            }
            Changed = null;
        }

        internal int Get(AudioVolumeType type) => levels[type];

        internal void Set(AudioVolumeType type, int level)
        {
            if (level < 0 || level > MaxLevel[type])
            {
                throw new ArgumentOutOfRangeException(nameof(level), level, "level out of range");
            }
            levels[type] = level;
            Changed?.Invoke(this, new VolumeChangedEventArgs(type, level));
        }
    }

    public class VolumeLevel
    {
        private readonly AudioVolume volume;

        internal VolumeLevel(AudioVolume volume) { this.volume = volume; }

        public int this[AudioVolumeType type]
        {
            get => volume.Get(type);
            set
            {
                // Unlike the platform, each set first prints a host line, so a level that is then
                // rejected is printed too.
                Console.WriteLine($"host: volume {type.ToString().ToLowerInvariant()} {value}");
                volume.Set(type, value);
            }
        }
    }

    public class MaxVolumeLevel
    {
        /// <summary>
        /// Each type's maximum is a fixed 15 here, where the platform reports it from the device.
        /// </summary>
        public int this[AudioVolumeType type] => 15;
    }
}
