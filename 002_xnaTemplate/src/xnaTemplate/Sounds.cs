/*
 * Plays sound effects and background songs, controlled by Globals.g_config.SoundEnabled and
 * MusicEnabled. Effects are looked up by key in FenroNia.Resources.Sounds, and the pitched variant
 * keeps its instance in _effect. Songs go through the static MediaPlayer only while
 * Globals.HandleMusic is set: PlaySong stops any current song first, currentSong remembers the
 * requested song even when music is disabled, and NowPlaying records only songs actually started.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;



namespace xnaTemplate
{
    public class Sounds
	{
		public SoundEffectInstance _effect;

        public int CurSongPlayCount = 0;
        public bool GamePlayPlaying = false;
        public List<Song> lstSongs = new List<Song>();
        public Song NowPlaying = null;
        public Song currentSong = null;

        public void PlaySound(string resource)
        {
            SoundEffect sfxResource = FenroNia.Resources.Sounds[resource];
            if (sfxResource != null && Globals.g_config.SoundEnabled)
            {
                sfxResource.Play();
            }
        }

        /// <summary>
        /// The pitch value goes straight to SoundEffectInstance.Pitch, which XNA accepts from -1
        /// (one octave down) to 1 (one octave up). Each call replaces the _effect reference.
        /// </summary>
        public void PlaySound(string resource, float pitch)
        {			
            SoundEffect sfxResource = FenroNia.Resources.Sounds[resource];
			
			_effect = sfxResource.CreateInstance ();
			
            if (_effect != null && Globals.g_config.SoundEnabled)
            {
				_effect.Volume = 1.0f;
				_effect.Pitch = pitch;
                _effect.Play();
            }
        }

        public void PlaySong(Song song)
        {
            try
            {
                if (Globals.HandleMusic == true)
                {
					StopSong ();
					
                    if (Globals.g_config.MusicEnabled == true)
                    {
                        MediaPlayer.IsRepeating = false;
                        MediaPlayer.Play(song);
						NowPlaying = song;
                        MediaPlayer.IsRepeating = false;
                    }

                    this.currentSong = song;
                }
            }
            catch 
            {
				
            }
        }

		public void StopSong ()
		{
			try {
				
				this.currentSong = null;
				
				if (Globals.HandleMusic && MediaPlayer.State != MediaState.Stopped)
				{
					
					MediaPlayer.Stop();
				}
			
			} catch {
				
			}
		}
		
        /// <summary>
        /// Paused counts as not playing, so only the Playing state gives true, and any MediaPlayer
        /// exception gives false.
        /// </summary>
        public bool IsSongPlaying()
        {
            bool isPlaying = false;
            try
            {
                if (MediaPlayer.State != MediaState.Stopped &&
                    MediaPlayer.State != MediaState.Paused)
                {
                    isPlaying = true;
                }
            }
            catch { }
            return isPlaying;
        }
    }
}
