// Stand-in for the maker's framework RENNONEX.Core: the sound device. It reads no sound file and plays nothing
// aloud; it prints what it plays and stops.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace RENNONEX.Core.Sound
{
    public class SoundManager
    {
        private HashSet<string> loaded = new HashSet<string>();

        /// <summary>
        /// Registers the asset under its file name, the part after the last '/'.
        /// </summary>
        public void LoadMusic(ContentManager content, string assetPath)
        {
            loaded.Add(assetPath.Substring(assetPath.LastIndexOf('/') + 1));
        }

        public void LoadSound(ContentManager content, string assetPath)
        {
            LoadMusic(content, assetPath);
        }

        public void RemoveMusic(string name)
        {
            loaded.Remove(name);
        }

        public void RemoveSound(string name)
        {
            loaded.Remove(name);
        }

        public void PlayMusic(string name, bool loop)
        {
            if (!loaded.Contains(name))
            {
                throw new InvalidOperationException("sound not loaded: " + name);
            }
            Console.WriteLine("play " + name);
        }

        public void StopMusic(string name)
        {
            Console.WriteLine("stop " + name);
        }
    }
}
