/*
 * Wraps MediaPlayer for a single looping music track and caches sound effects loaded through a
 * shared ContentManager. Init must run first, because it stores the ContentManager that
 * LoadMusicTrack and PrepareSound use and preloads three effects. PlaySound plays only names that
 * were prepared and silently ignores any others; names are full asset paths such as
 * "Content\\Audio\\move".
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace Colotristar
{
    class SoundManager
    {
        public static SoundManager Instance = new SoundManager();
        private static ContentManager contentManager;

        private Song currentSong;

        private Dictionary<string, SoundEffect> dictionary = new Dictionary<string,SoundEffect>();

        public static void Init(ContentManager contentManager)
        {
            SoundManager.contentManager = contentManager;

            Instance.PrepareSound("Content\\Audio\\fall");
            Instance.PrepareSound("Content\\Audio\\move");
            Instance.PrepareSound("Content\\Audio\\swap");
        }


        public void PlayMusic()
        {
            MediaPlayer.Play(currentSong);
            // Setting IsRepeating makes the track loop once it ends.
            MediaPlayer.IsRepeating = true;
        }

        public void LoadMusicTrack(string name)
        {
            currentSong = contentManager.Load<Song>(name);
        }

        public void SetMusicVolume(float volume)
        {
            MediaPlayer.Volume = volume;
        }

        /// <summary>
        /// Resumes when paused, pauses when playing, and when stopped starts the loaded track again
        /// if there is one.
        /// </summary>
        public void ToggleMusic()
        {
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }
            else if (MediaPlayer.State == MediaState.Playing)
            {
                MediaPlayer.Pause();
            }
            else if (MediaPlayer.State == MediaState.Stopped)
            {
                if (currentSong != null)
                {
                    MediaPlayer.Play(currentSong);
                }
            }  
        }

        public bool IsMusicPlaying
        {
            get
            {
                return MediaPlayer.State == MediaState.Playing;
            }
        }

        public void PrepareSound(string name)
        {
            // Preparing the same name twice loads the asset only once.
            if (!dictionary.ContainsKey(name))
            {
                dictionary.Add(name, contentManager.Load<SoundEffect>(name));
            }
        }

        public void PlaySound(string name)
        {
            if (dictionary.ContainsKey(name))
            {
                dictionary[name].Play();
            }
        }
    }
}
