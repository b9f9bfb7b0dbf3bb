#region Using Statements

using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Text;

#endregion

namespace BallDrop
{
    /// <summary>
    /// Static holder for the game's SpriteFonts. Every font property returns null until LoadContent
    /// has run.
    /// </summary>
    public static class Fonts {

        // The color of the menu items.
        public static readonly Color MenuItemColor = new Color(228, 168, 57);

        // The color of the selected menu item.
        public static readonly Color SelectedMenuItemColor = new Color(223, 206, 148);

        // The color of the HUD items.
        public static readonly Color HudItemColor = new Color(228, 168, 57);
        // Fonts used in game.
        private static SpriteFont storyFont;
        private static SpriteFont greenScreenFont;
        private static SpriteFont hudTextFont;
        private static SpriteFont flyoutFont;
        private static SpriteFont didYouKnowFont;
        private static SpriteFont didYouKnowFont_BI;
        private static SpriteFont headerFont;
        private static SpriteFont subHeaderFont;
        private static SpriteFont menuItemFont;
        
        //Used to align menu text differently
        public enum Alignment
        {
            _Left,
            _Center,
        }
        #region Properties

        /// <summary>
        /// The font used on Story text screens.
        /// </summary>
        public static SpriteFont StoryFont
        {
            get { return storyFont; }
        }

        /// <summary>
        /// The font used on the green screen.
        /// </summary>
        public static SpriteFont GreenScreenFont
        {
            get { return greenScreenFont; }
        }

        /// <summary>
        /// The font used for the HUD text.
        /// </summary>
        public static SpriteFont HudTextFont
        {
            get { return hudTextFont; }
        }

        /// <summary>
        /// The font used for the scroll, powerup, and purchase popups.
        /// </summary>
        public static SpriteFont FlyOutFont
        {
            get { return flyoutFont; }
        }

        /// <summary>
        /// The font used for the text of the "Did You Know?" messages.
        /// </summary>
        public static SpriteFont DidYouKnowFont
        {
            get { return didYouKnowFont; }
        }

        /// <summary>
        /// The font used for the bold and italicized text of the "Did You Know?" messages.
        /// </summary>
        public static SpriteFont DidYouKnowFont_BI
        {
            get { return didYouKnowFont_BI; }
        }

        /// <summary>
        /// The font used for headers.
        /// </summary>
        public static SpriteFont HeaderFont
        {
            get { return headerFont; }
        }

        /// <summary>
        /// The font used for sub headers and captions.
        /// </summary>
        public static SpriteFont SubHeaderFont
        {
            get { return subHeaderFont; }
        }

        /// <summary>
        /// The font used for item on menu screens.
        /// </summary>
        public static SpriteFont MenuItemFont
        {
            get { return menuItemFont; }
        }

        #endregion

        #region Methods


        /// <summary>
        /// Load the fonts using a content manager.
        /// </summary>
        /// <param name="contentManager">
        /// The content manager used for loading.
        /// </param>
        public static void LoadContent(ContentManager contentManager)
        {
            // Check that it isn't null
            if (contentManager == null)
            {
                // Throwing before any Load leaves every font field as it was.
                throw new ArgumentNullException("contentManager");
            }

            // ContentManager caches assets by name, so calling LoadContent again with the same
            // manager returns the same font instances. A missing asset throws out of Load, and the
            // fonts after it keep their previous values.
            storyFont = contentManager.Load<SpriteFont>(
                "Textures/Fonts/StoryFont");

            greenScreenFont = contentManager.Load<SpriteFont>(
                "Textures/Fonts/GreenScreenFont");

            hudTextFont = contentManager.Load<SpriteFont>(
                "Textures/Fonts/HUDFont");

            flyoutFont = contentManager.Load<SpriteFont>(
                "Textures/Fonts/FlyOutFont");

            didYouKnowFont = contentManager.Load<SpriteFont>(
                "Textures/Fonts/DidYouKnowFont");

            didYouKnowFont_BI = contentManager.Load<SpriteFont>(
                "Textures/Fonts/DidYouKnowFont_BI");

            headerFont = contentManager.Load<SpriteFont>(
                "Textures/Fonts/HeaderFont");

            subHeaderFont = contentManager.Load<SpriteFont>(
                "Textures/Fonts/SubHeaderFont");
            menuItemFont = contentManager.Load<SpriteFont>(
                "Textures/Fonts/Test/MenuItemFont");
        }


        /// <summary>
        /// Unload the fonts.
        /// </summary>
        public static void UnloadContent()
        {
            // Only the references are dropped here. The SpriteFont objects stay owned by the
            // ContentManager and are freed when that manager unloads.
            storyFont = null;
            greenScreenFont = null;
            hudTextFont = null;
            flyoutFont = null;
            didYouKnowFont = null;
            didYouKnowFont_BI = null;
            headerFont = null;
            subHeaderFont = null;
            menuItemFont = null;
        }


        /// <summary>
        /// This will break a piece of text into multiple lines. Text is only 
        /// broken at space characters. You should specify maximum lines and 
        /// maximum characters per line manually.
        /// </summary>
        /// <param name="text">
        /// The text to break.
        /// </param>
        /// <param name="maximumCharactersPerLine">
        /// The maximum number of characters per line.
        /// </param>
        /// <param name="maximumLines">
        /// The maximum number of lines.
        /// </param>
        public static string BreakTextIntoLines(
            string text, int maximumCharactersPerLine, int maximumLines)
        {
            // The limits are checked before the text, so invalid limits throw even for null or
            // empty text.
            if (maximumLines <= 0)
            {
                throw new ArgumentOutOfRangeException("maximumLines");
            }

            if (maximumCharactersPerLine <= 0)
            {
                throw new ArgumentOutOfRangeException("maximumCharactersPerLine");
            }

            // Null and empty input both give an empty string, never null.
            if(string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Text exactly maximumCharactersPerLine long falls through, but the loop condition
            // (length - 0 > max) is false, so it comes back unchanged.
            if(text.Length < maximumCharactersPerLine)
            {
                return text;
            }

            // The previous space character.
            int previousSpaceCharacter = 0;

            // The characters inserted.
            int charactersInserted = 0;

            // Now break the text into lines.
            StringBuilder stringBuilder = new StringBuilder(text);

            // Notice that the second clause of this
            // statement will normally provide the loop exit.  However,
            // we need to prevent infinite looping if we somehow fail to 
            // find a suitable space character.
            while (text.Length - previousSpaceCharacter >
                    maximumCharactersPerLine && 
                   charactersInserted < maximumLines)
            {
                // Get the index of the space character.
                text.IndexOf(' ', 0);

                // Initialize the index at the last space.
                int index = previousSpaceCharacter;

                // Remember where this line starts.
                int searchStart = previousSpaceCharacter;

                // Find the approximate location of the last space character on 
                // this line.
                while (index >= 0 && index < searchStart + maximumCharactersPerLine)
                {
                    // Set the known space.
                    previousSpaceCharacter = index;

                    // Now search for the next.
                    index = text.IndexOf(' ', previousSpaceCharacter + 1);
                }

                // Replace the known space character with a new line
                // break.
                stringBuilder.Replace(
                    ' ', '\n', previousSpaceCharacter, 1);
                // Counts passes rather than real breaks. Replace with a count of 1 only alters the
                // character at previousSpaceCharacter if it is a space, yet every pass is counted.
                // Because one character is swapped for one, indices in text and stringBuilder stay
                // aligned, so searching text and writing stringBuilder is consistent. Example:
                // "aaa bbb ccc" with a maximum of 8 finds spaces at 3 and then 7 and gives "aaa
                // bbb\nccc". Then 11 - 7 = 4 is not over 8, so the loop ends.
                charactersInserted++;
            }

            // If no space fits, the result can still contain lines longer than the maximum.
            return stringBuilder.ToString();
        }


        /// <summary>
        /// This will break a piece of text into multiple lines. Text is only 
        /// broken at space characters. Only the maximum number of characters 
        /// per line is specified.
        /// </summary>
        /// <param name="text">
        /// The text to break.
        /// </param>
        /// <param name="maximumCharactersPerLine">
        /// The maximum number of characters per line.
        /// </param>
        public static string BreakTextIntoLines(
            string text, int maximumCharactersPerLine)
        {

            // The limit is checked before the text, so a bad limit throws even for empty input.
            if (maximumCharactersPerLine <= 0)
            {
                throw new ArgumentOutOfRangeException("maximumCharactersPerLine");
            }

            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // Same strict less-than as the overload above: text of exactly the maximum length is
            // returned unchanged by the loop test.
            if (text.Length < maximumCharactersPerLine)
            {
                return text;
            }

            // The previous space character.
            int previousSpaceCharacter = 0;

            // The characters inserted.
            int charactersInserted = 0;

            // Now break the text into lines.
            StringBuilder stringBuilder = new StringBuilder(text);

            // With no maximumLines cap, termination rests on the searchStart check below.
            while (text.Length - previousSpaceCharacter >
                    maximumCharactersPerLine)
            {
                // Get the index of the space character.
                text.IndexOf(' ', 0);

                // Initialize the index at the last space.
                int index = previousSpaceCharacter;

                // Remember where this search started.
                int searchStart = previousSpaceCharacter;

                // Find the approximate location of the last space character on 
                // this line.
                while (index >= 0 && index < searchStart + maximumCharactersPerLine)
                {
                    // Set the known space.
                    previousSpaceCharacter = index;

                    // Now search for the next.
                    index = text.IndexOf(' ', previousSpaceCharacter + 1);
                }

                // Stop when no further space character can be found,
                // to prevent infinite looping.
                if (charactersInserted > 0 && previousSpaceCharacter == searchStart)
                {
                    // The first pass is exempt because it starts at index 0 and may still replace
                    // a space there. From the second pass on, a position that has not moved means
                    // no new space was found.
                    break;
                }

                // Replace the known space character with a new line
                // break.
                stringBuilder.Replace(
                    ' ', '\n', previousSpaceCharacter, 1);
                charactersInserted++;
            }

            return stringBuilder.ToString();
        }


        /// <summary>
        /// This will break a piece of text into multiple lines. Text is only 
        /// broken at the end of words. You specify maximum width of each row.
        /// </summary>
        /// <param name="text">
        /// The text to break.
        /// </param>
        /// <param name="font">
        /// The font to break with.
        /// </param>
        /// <param name="rowWidth">
        /// The maximum pixel width for each row.
        /// </param>
        public static string BreakTextIntoLines(
            string text, SpriteFont font, int rowWidth)
        {
            // Both arguments are validated before the text, so a null font or a bad width throws
            // even for empty text.
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }
            
            if (rowWidth <= 0)
            {
                throw new ArgumentOutOfRangeException("rowWidth");
            }

            // When wrapping happens, every row ends with "\n", the last one included. The one-row
            // path below returns text with no trailing newline.
            String TextAllAfterTheBreak = "";
            if (string.IsNullOrEmpty(text))
            {
                return TextAllAfterTheBreak;
            }

            //Checks if the font draw spot is less than the rowWidth, if so it will be appended to the string
            //before the break and then returned
            if (font.MeasureString(text).X <= rowWidth)
            {
                TextAllAfterTheBreak += text;
                return TextAllAfterTheBreak;
            }

            //splits text into single words
            string[] TextToAddSpacesToIfNecessary = text.Split(' ');

            // i is advanced only by the inner loop. Its break leaves i on the rejected word, so
            // that word starts the next row.
            for (int i = 0; i < TextToAddSpacesToIfNecessary.Length;)
            {
                int wordCount = 0;
                String rebuiltTextBeforeTheBreak = string.Empty;
                for (; i < TextToAddSpacesToIfNecessary.Length; i++)
                {
                    //Sets the text to add spaces to equal the text before the break
                    String t = rebuiltTextBeforeTheBreak;

                    // Add the space back to the word before the word,
                    // As long as we arent at the beginning of the string
                    if (t.Length < 1)
                    {
                        t += TextToAddSpacesToIfNecessary[i];
                    }
                    else if (t[t.Length - 1] == '.' || t[t.Length - 1] == '?' || t[t.Length - 1] == '!')
                    {
                        // After '.', '?' or '!' two spaces are inserted whatever the original
                        // spacing was, e.g. "Hi. There" is rebuilt as "Hi.  There". This wider gap
                        // counts toward the measured width.
                        t += "  " + TextToAddSpacesToIfNecessary[i];
                    }
                    else
                    {
                        t += " " + TextToAddSpacesToIfNecessary[i];
                    }

                    // make sure it is smaller than the rowWidth
                    if (wordCount > 0 && font.MeasureString(t).X > rowWidth)
                    {
                        break;
                    }

                    //Now that we know we should add it, lets overwrite the temp string we made with the one we built
                    rebuiltTextBeforeTheBreak = t;
                    wordCount++;
                }

                // Append the line and a line break
                TextAllAfterTheBreak += rebuiltTextBeforeTheBreak + "\n";
            }

            return TextAllAfterTheBreak;
        }
        
        /// <summary>
        /// This will break a piece of text into multiple lines and returns a list of the lines as a list
        /// of strings, each item being one line and in order of execution. Text is only broken that the end of
        /// a word. You specify the maximum width of each line.
        /// </summary>
        /// <param name="text"> The text to break.</param>
        /// <param name="font"> The font to break with.</param>
        /// <param name="rowWidth"> The maximum pixel width for each row.</param>
        public static List<String> BreakTextIntoList(
            string text, SpriteFont font, int rowWidth)
        {
            // Same wrapping rules as the pixel overload of BreakTextIntoLines, so changes to one
            // should be mirrored in the other.
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            if (rowWidth <= 0)
            {
                throw new ArgumentOutOfRangeException("rowWidth");
            }

            //This is the string we're going to be sending back, so make it a list of strings.
            List<String> returnList = new List<string>();
            //null string, so add an empty string to the list.
            if (string.IsNullOrEmpty(text))
            {
                // Empty input yields a list with one empty entry, never an empty list, so callers
                // can always read index 0.
                returnList.Add(string.Empty);
                return returnList;
            }

            //Checks if the font draw spot is less than the rowWidth, if so it will be appended to the string
            //before the break and then returned
            if (font.MeasureString(text).X <= rowWidth)
            {
                returnList.Add(text);
                return returnList;
            }

            //splits text into single words
            string[] TextToAddSpacesToIfNecessary = text.Split(' ');

            // Rows are stored without "\n". Each entry is one drawn line, in order.
            for (int i = 0; i < TextToAddSpacesToIfNecessary.Length; )
            {
                int wordCount = 0;
                String rebuiltTextBeforeTheBreak = string.Empty;
                for (; i < TextToAddSpacesToIfNecessary.Length; i++)
                {
                    //Sets the text to add spaces to equal the text before the break
                    String t = rebuiltTextBeforeTheBreak;

                    // Add the space back to the word before the word,
                    // as long as it wasn't the start of a new string.
                    if(t.Length < 1)
                    {
                        t += TextToAddSpacesToIfNecessary[i];
                    }
                    else if (t[t.Length - 1] == '.' || t[t.Length - 1] == '?' || t[t.Length - 1] == '!')
                    {
                        // Sentence enders get two spaces here as well, matching
                        // BreakTextIntoLines.
                        t += "  " + TextToAddSpacesToIfNecessary[i];
                    }
                    else
                    {
                        t += " " + TextToAddSpacesToIfNecessary[i];
                    }

                    // make sure it is smaller than the rowWidth
                    //Reduced to zero from one so that when it beings to find words again it can 
                    //ignore the space that would normally be appended to the beginning.
                    if (wordCount > 0 && font.MeasureString(t).X > rowWidth)
                    {
                        // A word too wide on its own still becomes its own entry, because the
                        // first word of a row is never rejected.
                        break;
                    }

                    //Now that we know we should add it, lets overwrite the temp string we made with the one we built
                    rebuiltTextBeforeTheBreak = t;
                    wordCount++;
                }

                // Append the line to the list.
                returnList.Add(rebuiltTextBeforeTheBreak);
            }

            // The list always holds at least one entry.
            return returnList;
        }


        /// <summary>
        /// Gets a properly formatted gold string with commas 
        /// (format is like 1,234,567).
        /// </summary>
        /// <param name="gold">The gold amount to format.</param>
        /// <returns>
        /// A formatted string of gold.
        /// </returns>
        public static string GetGoldString(int gold)
        {
            // Return a string that fits the format.
            // z = N: grouping separator, display at thousands, 
            // millions, etc.
            // z = 0: pattern with no decimal places
            return string.Format("{0:n0}", gold);
        }

        /// <summary>
        /// Centers the scaled text on position. Rotation uses Vector2.Zero as origin, so the text
        /// turns about its top-left corner, not about position.
        /// </summary>
        public static void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color, float rotation, float scale)
        {
            if (spriteBatch == null)
            {
                throw new ArgumentNullException("spriteBatch");
            }

            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            // Null or empty text draws nothing and does not throw.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            Vector2 textSize = font.MeasureString(text);

            // The scaled size is truncated to int and halved with integer division, so offsets are
            // whole pixels. For example, width 101 at scale 1 shifts X by 50.
            Vector2 drawPosition = new Vector2(position.X - (int)(textSize.X * scale) / 2,
                                           position.Y - (int)(textSize.Y * scale) / 2);

            // Layer depth 1 only affects ordering when the SpriteBatch was begun with a
            // depth-sorting mode.
            spriteBatch.DrawString(font, text, drawPosition, color, rotation, Vector2.Zero, scale, SpriteEffects.None, 1);
        }

        /// <summary>
        /// position is the top-left corner of the text, and rotation pivots there as well.
        /// </summary>
        public static void DrawLeftText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color, float rotation, float scale)
        {
            if (spriteBatch == null)
            {
                throw new ArgumentNullException("spriteBatch");
            }

            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            // Null or empty text draws nothing and does not throw.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            Vector2 drawPosition = new Vector2(position.X, position.Y);

            spriteBatch.DrawString(font, text, drawPosition, color, rotation, Vector2.Zero, scale, SpriteEffects.None, 1);
        }
        #endregion
    }
};
