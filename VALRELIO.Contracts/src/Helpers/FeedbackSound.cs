/*
 * Plays embedded sound resources as audio feedback for pass, fail, abort, the end of a countdown
 * and a wrong password. Each play method opens its resource stream, passes it to a SoundPlayer and
 * calls Play, and both are disposed when the using blocks end. Any exception is logged and
 * swallowed, so a sound failure never reaches the caller. The pass and fail sounds are private and
 * are reached only through PlaySound, which chooses between them by colour.
 */
using System;
using System.IO;
using System.Media;
using System.Windows.Media;
using log4net;

namespace VALRELIO.Contracts.Helpers
{
    public static class FeedbackSound
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static void PlayWrong()
        {
            Log.Info("START");
            try
            {
                // The resource property supplies the stream, and this using block disposes it.
                using (Stream stream = Properties.Resources.Wrong)
                {
                    using (SoundPlayer soundPlayer = new SoundPlayer(stream))
                    {
                        soundPlayer.Play();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        private static void PlayRight()
        {
            Log.Info("START");
            try
            {
                using (Stream stream = Properties.Resources.Right)
                {
                    using (SoundPlayer soundPlayer = new SoundPlayer(stream))
                    {
                        soundPlayer.Play();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        public static void PlaySound(Color color)
        {
            Log.Debug("START");
            // Only the exact Lime or Red values map to a sound; any other colour, even a close
            // one, plays nothing and is only logged.
            if (color == Colors.Lime) // So it is pass
                PlayRight();
            else if (color == Colors.Red) // So It is fail
                PlayWrong();
            Log.Debug("END");
        }


        /// <summary>
        /// Uses the same pattern as the pass and fail methods but is public, so callers play this
        /// sound directly.
        /// </summary>
        public static void PlayAbort()
        {
            Log.Info("START");
            try
            {
                using (Stream stream = Properties.Resources.Abort)
                {
                    using (SoundPlayer soundPlayer = new SoundPlayer(stream))
                    {
                        soundPlayer.Play();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }

        public static void PlayCountdownDone()
        {
            Log.Info("START");
            try
            {
                using (Stream stream = Properties.Resources.CountdownDone)
                {
                    using (SoundPlayer soundPlayer = new SoundPlayer(stream))
                    {
                        soundPlayer.Play();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Error", e);
            }
        }


/// <summary>
/// Follows the same open, play, and log-on-error steps as the other sounds, using the WrongPassword
/// resource.
/// </summary>
public static void PlayWrongPassword()
{
    Log.Info("START");
    try
    {
        using (Stream stream = Properties.Resources.WrongPassword)
        {
            using (SoundPlayer soundPlayer = new SoundPlayer(stream))
            {
                soundPlayer.Play();
            }
        }
    }
    catch (Exception e)
    {
        Log.Error("Error", e);
    }
}
    }
}
