/*
 * Plays frame animations cut from a sprite-sheet texture and draws the current frame. The
 * PlayAnimation overloads resolve an Animation by name or index, load that animation's texture,
 * and reset to its starting frame. UpdateAnimation is then called each tick: it computes the
 * current frame's source rectangles, accumulates time, and advances frames. Along the way it
 * notifies the attached Character on a trigger frame and, once playback is complete, on every
 * call. When collision is enabled, per-pixel color data is read from the texture, rendered at
 * Scale through a render target whenever Scale is not 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BallDrop
{
    public class AnimatedSprite : Sprite
    {
        #region Fields

        bool calculateCollision = false;
        /// <summary>
        /// Setting this to true rebuilds collision pixel data at once; setting it to false only
        /// stops the per-update Size refresh in UpdateAnimation.
        /// </summary>
        public bool CalculateCollision { 
            get { return calculateCollision; } 
            set 
            { 
                calculateCollision = value;
                if (value)
                {
                    updateCollisionData(true);
                }
            } 
        }

        /// <summary>
        /// Unlike the CalculateCollision setter, this does not rebuild collision data.
        /// </summary>
        public void setCalculateCollision(bool val){
            calculateCollision = val;
        }

        /// <summary>
        /// Passed to SpriteBatch.Draw as the rotation and scaling origin, in unscaled frame pixels.
        /// </summary>
        public Vector2 originPoint = Vector2.Zero;

        private Point frameDimensions;
        private Point frameOrigin;
        private List<Animation> animations = new List<Animation>();

        /// <summary>
        /// Used as a divisor in UpdateAnimation, so zero throws DivideByZeroException there.
        /// </summary>
        int framesPerRow;

        Vector2 sourceOffset;

        Animation currentAnimation;
        int currentFrame;
        /// <summary>
        /// Frame number whose completion fires handleAnimationFrameTrigger. The value -1, which
        /// most overloads pass, never matches a non-negative frame.
        /// </summary>
        public int frameToTriggerHandler;
        /// <summary>
        /// Seconds since the last frame advance, with any leftover carried into the next frame.
        /// </summary>
        float elapsedTime;

        Rectangle sourceRectangle;
        /// <summary>
        /// The same cell as sourceRectangle, located in a copy of the sheet scaled by Scale.
        /// </summary>
        Rectangle scaledSourceRectangle;

        Character currentCharacter;
        #endregion

        public AnimatedSprite(ScreenManager sm, TextureManager textureManager,string id,
            string textureFN, Point dimensions, int framesPerRow, Vector2 offset, Vector2 position, float scale, float rotation)
            : base(sm, textureManager, id, textureFN, position, scale, rotation)
        {
            this.frameDimensions = dimensions;
            this.framesPerRow = framesPerRow;
            this.sourceOffset = offset;

        }

        public override Rectangle CollisionRectangle
        {
            get
            {
                // Top-left is at Position and the size is one scaled frame; for example a 64x32
                // frame at scale 0.5 gives 32x16. originPoint and Rotation are not applied.
                return new Rectangle(
                                (int)Position.X,
                                (int)Position.Y,
                                (int)(frameDimensions.X*Scale),
                                (int)(frameDimensions.Y * Scale)
                                );
            }
        }


        #region Properties
        public Point FrameDimensions
        {
            get
            {
                return frameDimensions;
            }
            set
            {
                frameDimensions = value;
                // Integer halves, so a 65x33 frame gives 32,16.
                frameOrigin.X = frameDimensions.X / 2;
                frameOrigin.Y = frameDimensions.Y / 2;
            }
        }

        public int FramesPerRow
        {
            get
            {
                return framesPerRow;
            }
            set
            {
                framesPerRow = value;
            }
        }

        [ContentSerializer(Optional = true)]
        public Vector2 SourceOffset
        {
            get
            {
                return sourceOffset;
            }
            set
            {
                sourceOffset = value;
            }
        }

        public List<Animation> Animations
        {
            get
            {
                return animations;
            }
            set
            {
                animations = value;
            }
        }

        public Animation CurrentAnimation
        {
            get
            {
                return currentAnimation;
            }
        }

        public int CurrentFrame
        {
            get
            {
                return currentFrame;
            }
            set
            {
                currentFrame = value;
            }
        }

        public override Rectangle SourceRectangle
        {
            get
            {
                return sourceRectangle;
            }
        }

        public override Rectangle ScaledSourceRectangle
        {
            get
            {
                return scaledSourceRectangle;
            }
        }
        #endregion

        #region Methods
        public void PlayAnimation(Animation animation, bool loop, Character c, int triggerFrame)
        {
            // The trigger and character are stored even when animation is null, for example an
            // unknown name from the indexer; in that case the current animation keeps playing.
            this.frameToTriggerHandler = triggerFrame;
            this.currentCharacter = c;
            if (animation != null)
            {
                animation.IsLoop = loop;

                if (currentAnimation != null)
                {
                    // The outgoing animation's loop flag is overwritten as well, before it is
                    // replaced.
                    currentAnimation.IsLoop = loop;
                }
                this.Texture = textureManager.getTexture(animation.TextureFileName);
                this.currentAnimation = animation;                
                // This computes the first frame's rectangles right away, so Draw shows the right
                // frame before the next update.
                ResetAnimation();
            }
            
        }

        /// <summary>
        /// Null or empty names throw. These name overloads loop by default and pass -1, so no frame
        /// trigger fires.
        /// </summary>
        public void PlayAnimation(string name, Character c)
        {
            if(string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            PlayAnimation(this[name], true, c, -1);
        }

        public void PlayAnimation(string name, bool loop, Character c)
        {
            if(string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            PlayAnimation(this[name], loop, c,-1);
        }

        public void PlayAnimation(string name, bool loop, Character c, int triggerFrame)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            PlayAnimation(this[name], loop, c, triggerFrame);
        }

        public void PlayAnimation(int index, bool loop, Character c)
        {
            if(index < 0 || index >= animations.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            PlayAnimation(animations[index], loop, c, -1);
        }

        /// <summary>
        /// Size covers the whole scaled texture, not a single frame. With Scale 0.5, a 256x128
        /// texture gets a 128x64 render target and 8192 collision colors, so the pixel data matches
        /// the scaled size.
        /// </summary>
        public override void updateCollisionData(bool reRenderTexture)
        {
            if (Texture != null)
            {
                Size = new Rectangle(0, 0, (int)(Texture.Width * Scale), (int)(Texture.Height * Scale));
            }
            if (reRenderTexture)
            {
                if (Scale != 1f) // only re-render texture if we actually have to
                {

                    using (RenderTarget2D renderTarget = new RenderTarget2D(graphicsDevice, Size.Width, Size.Height))
                    {
                        // The flag brackets the period while the device renders into this target
                        // instead of the back buffer.
                        screenManager.RenderTargetInUse = true;

                        graphicsDevice.SetRenderTarget(renderTarget);

                        graphicsDevice.Clear(Color.Transparent);
                        //Draw our scaled texture look into this new render target
                        using (SpriteBatch sb = new SpriteBatch(graphicsDevice))
                        {
                            sb.Begin();
                            sb.Draw(Texture, new Vector2(0, 0), new Rectangle(0,0,Texture.Width,Texture.Height), Color.White, 0, Vector2.Zero, Scale, SpriteEffects.None, 0);
                            sb.End();
                            // The target is unbound before its pixels are read back with GetData.
                            graphicsDevice.SetRenderTarget(null);

                            screenManager.RenderTargetInUse = false;

                            collisionTextureData = new Color[renderTarget.Width * renderTarget.Height];
                            renderTarget.GetData(collisionTextureData);
                        }
                    }
                }
                else {
                    collisionTextureData = new Color[Texture.Width * Texture.Height];
                    Texture.GetData(collisionTextureData);
                }
            }
        }

        /// <summary>
        /// UpdateAnimation(0) recomputes the rectangles without advancing, because zero elapsed
        /// time cannot exceed a non-negative Interval.
        /// </summary>
        public void ResetAnimation()
        {
            elapsedTime = 0.0f;
            if (currentAnimation != null)
            {
                currentFrame = currentAnimation.StartingFrame;
                UpdateAnimation(0.0f);
            }
        }

        public void AdvanceToEnd()
        {
            if(currentAnimation != null)
            {
                currentFrame = currentAnimation.EndingFrame;
                UpdateAnimation(0.0f);
            }
        }

        /// <summary>
        /// Throws NullReferenceException when no animation is playing. Only an upper bound is
        /// checked, and the rectangles change only on the next UpdateAnimation.
        /// </summary>
        public void AdvanceToFrame(int frame)
        {
            if (frame <= currentAnimation.EndingFrame)
            {
                currentFrame = frame;
            }
        }

        public void StopAnimation()
        {
            // The texture is kept, so Draw keeps showing the last computed frame. UpdateAnimation
            // then does nothing, because there is no animation to report on.
            currentAnimation = null;
        }

        public bool IsPlaybackComplete
        {
            get
            {
                // A looping animation never completes here; UpdateAnimation wraps it back to
                // StartingFrame instead.
                return (currentAnimation == null) || (!currentAnimation.IsLoop && (currentFrame > currentAnimation.EndingFrame));
            }
        }

        #region Animation Management

        public bool AddAnimation(Animation animation)
        {
            bool bReturn = false;
            if (animation != null)
            {
                // Names already present go through ReplaceAnimation, so the list holds at most one
                // animation per non-empty name. A null animation returns false.
                if (this[animation.Name] == null)
                {
                    animations.Add(animation);
                    bReturn = true;
                }
                else
                {
                    bReturn = ReplaceAnimation(animation);
                }
            }
            return bReturn;
        }

        public Animation GetAnimation(string animationName)
        {
            Animation returnAnimation = null;
            // Returns the last match, while the indexer returns the first.
            foreach (Animation animation in animations)
            {
                if (animation.Name.Equals(animationName))
                {
                    returnAnimation = animation;
                }
            }
            return returnAnimation;
        }

        public bool ReplaceAnimation(Animation animation)
        {
            string animationName = animation != null ? animation.Name : null;
            if (animation != null)
            {
                if (string.IsNullOrEmpty(animationName))
                {
                    return false;
                }
                // Returns right after changing the list, so the foreach never continues over a
                // modified collection. The replacement moves to the end of the list.
                foreach (Animation curAnim in animations)
                {
                    if (curAnim.Name.Equals(animationName))
                    {
                        animations.Remove(curAnim);
                        animations.Add(animation);
                        return true;
                    }
                }
            }
            return false;
        }

        public Animation this[string animationName]
        {
            get
            {
                if (string.IsNullOrEmpty(animationName))
                {
                    return null;
                }
                foreach (Animation animation in animations)
                {
                    // string.Equals is ordinal and case-sensitive.
                    if (animation.Name.Equals(animationName))
                    {
                        return animation;
                    }
                }
                return null;
            }
        }
        #endregion

        public void UpdateAnimation(float elapsedSeconds)
        {
            // While playback stays complete, the handler runs on every call and the source
            // rectangles are not recomputed. A stopped animation has no handler to call.
            if (IsPlaybackComplete)
            {
                if (currentCharacter != null && currentAnimation != null)
                {
                    currentCharacter.handleCompletedAnimation(currentAnimation.Name);
                }
            }
            else
            {
                // Only a looping animation can get here past EndingFrame, since a non-looping one
                // would already be complete.
                if (currentFrame > currentAnimation.EndingFrame)
                {
                    currentFrame = currentAnimation.StartingFrame;
                }

                // Frames are 1-based and laid out row-major. With 4 per row and 32x32 frames,
                // frame 6 gives row 1, column 1, and the rectangle (32,32,32,32).
                int row = (currentFrame - 1) / framesPerRow;
                sourceRectangle = new Rectangle(
                    ((((currentFrame - 1) - (row * framesPerRow))) * (frameDimensions.X)),
                    (row * (frameDimensions.Y)),
                    frameDimensions.X,
                    frameDimensions.Y);

                // The scaled size is truncated before multiplying. At Scale 0.5, frame 6 gives
                // (16,16,16,16).
                scaledSourceRectangle = new Rectangle(
                    ((((currentFrame - 1) - (row * framesPerRow))) * (int)(frameDimensions.X * Scale)),
                    (row * (int)(frameDimensions.Y * Scale)),
                    (int)(frameDimensions.X * Scale),
                    (int)(frameDimensions.Y * Scale));

                elapsedTime += elapsedSeconds;
                // Interval is in milliseconds, and a call advances at most one frame. With
                // Interval 100 and 0.25 s elapsed, one frame advances and 0.15 s carries over, so
                // the next call advances again.
                if (elapsedTime * 1000f > currentAnimation.Interval)
                {
                    // The rectangles above were built for the frame before this increment, so the
                    // new frame is drawn only after the next call.
                    currentFrame++;
                    // The trigger fires when playback moves off frameToTriggerHandler.
                    if (currentFrame == frameToTriggerHandler + 1)
                    {
                        if (currentCharacter != null)
                        {
                            currentCharacter.handleAnimationFrameTrigger(currentAnimation.Name);
                        }
                    }
                    elapsedTime -= (currentAnimation.Interval / 1000f);
                }

                if (calculateCollision)
                {
                    // With false, this refreshes Size only; pixel data is not re-read.
                    updateCollisionData(false);
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch, float layerDepth)
        { 
                // Draws at Position with no offset.
                Draw(spriteBatch, Vector2.Zero, layerDepth);
        }

        public override void Draw(SpriteBatch spriteBatch, Vector2 augPosition, float layerDepth)
        {
            if (spriteBatch == null)
            {
                throw new ArgumentNullException("spriteBatch");
            }

            if (Texture != null)
            {
                // augPosition shifts the sprite without changing Position; with no texture nothing
                // is drawn.
                spriteBatch.Draw(Texture, Position+augPosition, sourceRectangle, SpriteTint, Rotation, originPoint, Scale, SpriteEffect, layerDepth);
            }
        }

        #endregion
    }
}
