/*
 * Describes one named frame range of a sprite sheet: its first and last frame, an Interval value,
 * whether it loops, and the texture it comes from. Instances are built in code, as Eagle does, or
 * read through the content serializer, where only Name and TextureFileName may be left out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace BallDrop
{
    public class Animation : ContentObject
    {
        private string name;
        private int startingFrame;
        private int endingFrame;
        private int interval;
        private bool isLoop;

        private string textureFileName;

        /// <summary>
        /// Optional for the content serializer, so content may omit it and the name then stays
        /// null.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public string Name
        {
            set
            {
                name = value;
            }
            get
            {
                return name;
            }
        }

        public int StartingFrame
        {
            set
            {
                startingFrame = value;
            }
            get
            {
                return startingFrame;
            }
        }

        public int EndingFrame
        {
            set
            {
                endingFrame = value;
            }
            get
            {
                return endingFrame;
            }
        }

        public int Interval
        {
            set
            {
                interval = value;
            }
            get
            {
                return interval;
            }
        }

        public bool IsLoop
        {
            set
            {
                isLoop = value;
            }
            get
            {
                return isLoop;
            }
        }

        [ContentSerializer(Optional = true)]
        public string TextureFileName
        {
            get
            {
                return textureFileName;
            }
            set
            {
                textureFileName = value;
            }
        }

        public Animation()
        {
        }

        /// <summary>
        /// Sets every field except IsLoop, which stays false; Eagle, for example, passes 1, 14 and
        /// 100 for its "Flying" range.
        /// </summary>
        public Animation(string name, int startingFrame, int endingFrame, int interval, string textureFileName)
        {
            Name = name;
            StartingFrame = startingFrame;
            EndingFrame = endingFrame;
            Interval = interval;
            // Writing the field directly has the same effect as the TextureFileName setter, which
            // only stores the value.
            this.textureFileName = textureFileName;
        }
    }
}
