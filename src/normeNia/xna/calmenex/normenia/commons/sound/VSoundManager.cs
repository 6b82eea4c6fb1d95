/*
 * Wraps an XACT audio engine, wave bank and sound bank, and plays one cue at a time, with a flag
 * that mutes playback. initialize must run before play, which fetches a fresh cue on every call.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace normeNia.xna.calmenex.normenia.commons.sound
{
    public class VSoundManager
    {
        private AudioEngine _audioEngine;
        private WaveBank _waveBank;
        private SoundBank _soundBank;
        private Cue _engineSound;
        bool on = true;
        bool sounding = false;
        

        public void initialize(string soundRoot, string soundFile, string waveBank, string soundBank)
        {
			// Paths are joined with a backslash and a fixed extension, so root "audio" with file
			// "game" loads audio\game.xgs.
			_audioEngine = new AudioEngine(soundRoot+"\\"+soundFile+".xgs");
            _waveBank = new WaveBank(_audioEngine,soundRoot+"\\"+waveBank+".xwb");
            _soundBank = new SoundBank(_audioEngine, soundRoot + "\\" + soundBank + ".xsb");           
        }

        public void setActive(bool state)
        {
            this.on = state;
            // Switching off also stops a cue that is still marked as sounding.
            if(!state)
                if (sounding)
                   this.stop(); 
        }

        public void play(string cue)
        {
            if(on)
            {
                sounding = true;
                // The previous cue reference is replaced without being stopped, so stop() can halt
                // only the latest cue.
                _engineSound = _soundBank.GetCue(cue);
                _engineSound.Play();               
            }
         
        }
        public void stop()
        {
            if (sounding)
            {
                sounding = false;
                _engineSound.Stop(AudioStopOptions.Immediate);
            }
        }
        public void dispose()
        { 
        
        }

       
     
    }
}
