/*
 * Story screen data: a dictionary of screens keyed by string. Each screen holds music, a
 * background, text, and a following screen type and id.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
namespace BallDrop
{
    public class StoryConfig
    {
        public Dictionary<String, StoryScreenConfig> storyScreenConfigs;
        /// <summary>
        /// Leaves storyScreenConfigs null until content fills it.
        /// </summary>
        public StoryConfig()
        {
             
        }
    }
    public class StoryScreenConfig
    {
        public string id;
        [ContentSerializer(Optional = true)]
        public string name;

        public string stageMusicName;
        public string backgroundFN;
        public string storyText;

        public string followingScreenType;
        public string followingScreenID;

        public StoryScreenConfig()
        {

        }

        /// <summary>
        /// Copies the id into name, so an unnamed screen still has a name.
        /// </summary>
        public StoryScreenConfig(string id)
        {
            this.id = id;
            this.name = id;
        }
    }
}
