/*
 * Blocks the calling thread, polling every 10 ms, until the XNA Guide is hidden or maxDuration
 * milliseconds pass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System.Threading;

namespace BallDrop
{
    public class XNAUtil
    {

        /// <summary>
		/// Safety Wait
		/// 
		/// Method to ensure XNA guide isn't visible in device before continuing.
		/// </summary>
		public static bool GuideSafetyWait(int maxDuration)
        {
            bool retVal = true;
            DateTime time = DateTime.Now;

            while (Guide.IsVisible)
            {
                // Returns true if the Guide is hidden in time and false on timeout. With
                // maxDuration 0 or less, a visible Guide fails on the first check.
                if ((DateTime.Now - time).TotalMilliseconds >= maxDuration)
                {
                    retVal = false;
                    break;
                }

                Thread.Sleep(10);
            }

            return retVal;

        }
    }
}
