/*
 * Chooses and plays the win tune for a round and, when more than one line has won, plays a
 * sequence of per-line sounds before it, timing both with two one-shot animations. LoadContent
 * must run first: it picks the tune from the win multiplier, records the tune's length in
 * milliseconds and loads the needed music and sounds. PlayWinSound either starts the line sequence
 * or plays the tune directly, and returns the total duration. Update plays the next line sound
 * every 500 ms until the counter runs out, then plays the tune and raises OnPlayFinal.
 * StopWinSound silences whatever is playing and plays the "stop" music asset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using RENNONEX.Core.Animation;
using RENNONEX.Core.Interfaces;
using RENNONEX.Core.Sound;
using RENNONEX.Core.Timer;
using RENNONEX.Core.Widgets;
using Fruits.Widgets;

namespace Fruits.Reels
{
    public class WinSound
    {
        public event EventHandler OnPlayFinal;

        private IWidgetManager manager;
        /// <summary>
        /// Tune asset names, selected by getAssetIndex.
        /// </summary>
        private static string[] assets = new string[]{
            "Sound 1",
            "Sound 2",
            "Sound 3",
            "Sound 4",
            "Sound 5",
            "Sound 16",
            "Sound 19"
        };
        /// <summary>
        /// Tune lengths in milliseconds, parallel to the assets table.
        /// </summary>
        static float[] duration = new float[] {
            12617,
            758,
            3709,
            3056,
            1855,
            6008,
            28500
        };
        TimeBasedAnimation timerMain = new TimeBasedAnimation();
        TimeBasedAnimation timerLine = new TimeBasedAnimation();
        int winIndex = - 1;

        private string winAsset;
        private string lineAsset;
        private bool enabled;
        private int counter;
        private int currentLine;
        private int wincount;
        private bool big;
        private float winMs;

        public WinSound(IWidgetManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// Multiplier bands: below 4 gives 1, 4 to below 5 gives 4, below 20 gives 3, below 40
        /// gives 2, below 50 gives 5, below 200 gives 0, and 200 or more gives 6. For example, 12.5
        /// gives index 3, which is "Sound 4" at 3056 ms.
        /// </summary>
        protected int getAssetIndex(float m)
        {
            if (m < 4.0) return 1;
            if (m < 5.0) return 4;
            if (m < 20.0) return 3;
            if (m < 40.0) return 2;
            if (m < 50.0) return 5;
            if (m < 200.0) return 0;
            return 6;
        }

        protected string getAssetName(int index)
        {
            return assets[index];
        }

        protected float getAssetDuration(int index)
        {
            return duration[index];
        }

        protected void PlayWin()
        {
            manager.SoundManager.PlayMusic(winAsset, false);
            if (OnPlayFinal != null)
            {
                OnPlayFinal(this, System.EventArgs.Empty);
            }
        }

        protected void PlayWinLine()
        {
            // The name is built before currentLine advances, so the first call plays winline1.
            lineAsset = "winline"+currentLine;
            // With three wins the sequence is winline1, winline2 and then winline5, because
            // counter is 2 on the second call; with five or more wins it runs winline1 to winline5
            // in order.
            if (wincount < 5 && counter == 2)
            {
                currentLine = 5;
            } else
            {
                ++currentLine;
            }
            manager.SoundManager.PlayMusic(lineAsset, false);
            --counter;
        }

        public double PlayWinSound()
        {
            enabled = true;
            // The total is the tune length plus 500 ms per line sound; for example, three lines
            // with a 3056 ms tune give 4556 ms.
            double ret = winMs;

            // With zero or one winning line the tune plays at once with no line sounds.
            if (counter > 1)
            {
                ret += 500 * counter;
                timerLine.Start(TimeSpan.FromMilliseconds(500), 1);
                PlayWinLine();
            }
            else
            {
                PlayWin();
            }
            timerMain.Start(TimeSpan.FromMilliseconds(ret), 1);

            return ret;
        }

        public void StopWinSound()
        {
            if (enabled)
            {
                enabled = false;
                timerLine.Stop();
                timerMain.Stop();
                manager.SoundManager.StopMusic(winAsset);
                if (lineAsset != null) manager.SoundManager.StopMusic(lineAsset);

                manager.SoundManager.PlayMusic("stop", false);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (!enabled) return;

            if (timerMain.Enabled)
            {
                timerMain.Update(gameTime);

                // When the total duration runs out, everything stops, including a pending line
                // step.
                if (!timerMain.Enabled)
                {
                    enabled = false;
                    return;
                }
            }

            if (timerLine.Enabled)
            {
                timerLine.Update(gameTime);

                if (!timerLine.Enabled)
                {
                    if (counter > 0)
                    {
                        PlayWinLine();
                        // The line timer is restarted only while line sounds remain; after the
                        // tune starts it stays off.
                        timerLine.Start(TimeSpan.FromMilliseconds(500), 1);
                        return;
                    }
                    else
                    {
                        PlayWin();
                    }
                }
            }
        }

        /// <summary>
        /// The counter and line position are reset here, so this must run before each PlayWinSound.
        /// </summary>
        public void LoadContent(ContentManager content, int wincount, float mul, bool winalert)
        {
            this.wincount = wincount;
            big = winalert;
            counter = wincount;
            currentLine = 1;
            int index = getAssetIndex(mul);
            winIndex = index;
            winAsset = getAssetName(index);
            winMs = getAssetDuration(index);
            manager.SoundManager.LoadMusic(content, "Games/Fruits/Sounds/winsounds/" + winAsset);
            lineAsset = null;

            // Line sounds are loaded only when more than one line won, matching the condition in
            // PlayWinSound.
            if (counter > 1)
            {
                for (int i = 1; i <= 5; i++)
                {
                    manager.SoundManager.LoadMusic(content, "Games/Fruits/Sounds/winlines/winline" + i);
                }
            }

            if (winalert)
            {
                manager.SoundManager.LoadSound(content, "Games/Fruits/Sounds/winalert");
                manager.SoundManager.LoadSound(content, "Games/Fruits/Sounds/cashrain");
            }
            // Loaded on every call, whatever the win.
            manager.SoundManager.LoadMusic(content, "Core/Sounds/musicloopwait");
        }

        public void UnloadContent()
        {
            // The line sounds are unloaded on the same condition that LoadContent loads them.
            if (wincount > 1)
            {
                for (int i = 1; i <= 5; i++)
                {
                    manager.SoundManager.RemoveMusic("winline" + i);
                }
            }

            // Skips removal when LoadContent has never chosen a tune.
            if (winAsset != null)
            {
                manager.SoundManager.RemoveMusic(winAsset);
            }

            manager.SoundManager.RemoveSound("winalert");
            manager.SoundManager.RemoveSound("cashrain");

            manager.SoundManager.RemoveMusic("musicloopwait");
        }
    }
}
