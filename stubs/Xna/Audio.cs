// Stand-in for the XNA 3.1 framework's Microsoft.Xna.Framework.Audio: a sound device that plays nothing. The XACT
// engine and banks take their paths and open nothing; a cue's Play writes `play NAME` and its Stop writes
// `stop NAME` to standard output.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { Immediate }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile) { }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }
        public Cue GetCue(string name) { return new Cue(name); }
    }

    public class Cue
    {
        public string Name { get; private set; }
        internal Cue(string name) { Name = name; }
        public void Play() { Console.Out.WriteLine("play " + Name); }
        public void Stop(AudioStopOptions options) { Console.Out.WriteLine("stop " + Name); }
    }
}
