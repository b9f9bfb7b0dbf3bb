/*
 * Runs a tree boss that takes hits from BallGuy. When built while a GameScreen is the active
 * non-popup screen, it creates three TreeBranch sprites in that screen's middle layer and
 * remembers their ids. Health starts at the selected stage config's maxHealth. An active hit
 * lowers health, damages the HUD health bar when it is enabled, and either starts a crying
 * sequence that deactivates the tree and its branches, or, at zero health, makes the ball dance.
 * Finished animations chain Chillin, Breathe, StartCry, Cry and EndCry, and EndCry reactivates the
 * tree and branches.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace BallDrop
{
    public class TreeBoss : Character
    {
        public static readonly string[] _textureFileNames = { "Textures\\Characters\\Bosses\\TreeBoss\\TreeTrunk" };
        /// <summary>
        /// Both constructors pass this cell size and frame count to the base, along with the first
        /// texture name.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(500, 760);
        public static readonly int _framesPerRow = 4;
        /// <summary>
        /// Null when the active non-popup screen was not a GameScreen at construction.
        /// </summary>
        private GameScreen gameScreen;
        public int MaxHealth;
        public int CurrentHealth;
        /// <summary>
        /// Ids of this boss's branches in gameScreen.MGSprites; toggleTreeActivation looks branches
        /// up by these keys.
        /// </summary>
        public List<String> branches = new List<String>();
        /// <summary>
        /// Gates damage and the crying sequence. Knockback still applies while inactive.
        /// </summary>
        private bool active = true;


        /// <summary>
        /// The base always receives the static texture, cell size and frames per row, whatever
        /// texture and dimension arguments are passed here.
        /// </summary>
        public TreeBoss(ScreenManager screenManager, TextureManager textureManager,
           string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName, Point dimensions, string additionalConfig)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            // Branches are built only under a GameScreen; otherwise the branches list stays empty
            // and toggling affects only the tree.
            if (screenManager.ActiveNonPopupScreen is GameScreen)
            {
                this.gameScreen = ((GameScreen)screenManager.ActiveNonPopupScreen);
                constructTreeBoss();
            }
            // If maxHealth is 0, the first active hit takes CurrentHealth to -1 and goes straight
            // to the defeat path.
            this.MaxHealth = screenManager.Session.SelectedStageConfig.maxHealth;
            this.CurrentHealth = this.MaxHealth;
        }

        public TreeBoss(ScreenManager screenManager, TextureManager textureManager,
           string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0], _cellDimensions, _framesPerRow)
        {
            if (screenManager.ActiveNonPopupScreen is GameScreen)
            {
                this.gameScreen = ((GameScreen)screenManager.ActiveNonPopupScreen);
                constructTreeBoss();
            }
            this.MaxHealth = screenManager.Session.SelectedStageConfig.maxHealth;
            this.CurrentHealth = this.MaxHealth;
        }

        /// <summary>
        /// Requires gameScreen to be set. Dictionary.Add throws if a branch id is already in
        /// MGSprites, so building twice on the same screen fails.
        /// </summary>
        public void constructTreeBoss()
        {
            //Create Branches
            TreeBranch branch1 = new TreeBranch(screenManager, textureManager, "Branch1",
            new Vector2(575, -25), 1, 0, false, 0.5f);
            branch1.maxBounceX = 10;
            branch1.maxBounceY = 2;
            branch1.bounceSpeed = 0.3f; // pos = faster
            branch1.DropTime = 1000;    // time branch chills on the tree for. longer wait = higher scale            
            // Shifts branch1 right by its bounce range: 575 + 10 gives (585, -25).
            branch1.Position = new Vector2(branch1.Position.X + branch1.maxBounceX, branch1.Position.Y); // to position branch properly
            gameScreen.MGSprites.Add(branch1.id, branch1);
            this.branches.Add(branch1.id);

            TreeBranch branch2 = new TreeBranch(screenManager, textureManager, "Branch2",
            new Vector2(100, -25), 1, 0, false, 0.4f);
            branch2.maxBounceX = 5;
            branch2.maxBounceY = 5;
            branch2.bounceSpeed = 0.3f; // pos = faster
            branch2.DropTime = 4000;    // time branch chills on the tree for. longer wait = higher scale
            // Branch2 keeps its starting position of (100, -25).
            branch2.Position = new Vector2(branch2.Position.X, branch2.Position.Y); // to position branch properly            
            gameScreen.MGSprites.Add(branch2.id, branch2);
            this.branches.Add(branch2.id);

            TreeBranch branch3 = new TreeBranch(screenManager, textureManager, "Branch6",
            new Vector2(350, -25), 1, 0, false, 1f);
            branch3.maxBounceX = 15;
            branch3.maxBounceY = 15;
            branch3.bounceSpeed = 0.1f; // pos = faster
            branch3.DropTime = 6000;    // time branch chills on the tree for. longer wait = higher scale
            // Shifts branch3 up and left by its bounce range: (350 - 15, -25 - 15) = (335, -40).
            branch3.Position = new Vector2(branch3.Position.X - branch3.maxBounceX, branch3.Position.Y - branch3.maxBounceY); // to position branch properly
            gameScreen.MGSprites.Add(branch3.id, branch3);
            this.branches.Add(branch3.id);
        }

        public override void init()
        {
            // handleCompletedAnimation links these names by name, so renaming one breaks the
            // chain.
            aSprite.AddAnimation(new Animation("Chillin", 2, 2, 3000, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("Breathe", 1, 4, 500, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("StartCry", 5, 7, 500, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("Cry", 6, 7, 500, _textureFileNames[0]));
            aSprite.AddAnimation(new Animation("EndCry", 6, 8, 500, _textureFileNames[0]));

            // The boss starts in Chillin, which leads into Breathe on completion.
            aSprite.PlayAnimation("Chillin", false, this);
        }


        /// <summary>
        /// Sets the tree's active flag and each remembered branch's Active flag to the same value.
        /// </summary>
        public void toggleTreeActivation(bool toggle)
        {
            this.active = toggle;
            foreach (String id in branches)
            {
                // The indexer throws if the branch id has been removed from MGSprites, and the
                // cast throws if the id maps to something other than a TreeBranch.
                TreeBranch branch = (TreeBranch)gameScreen.MGSprites[id];
                branch.Active = toggle;
                gameScreen.MGSprites[id] = branch;
            }
        }

        /// <summary>
        /// Always returns false, because handleCollision never returns anything else.
        /// </summary>
        public override Boolean handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        /// <summary>
        /// Same handling as an incoming collision; the result is not used.
        /// </summary>
        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }

        /// <summary>
        /// Uses the gameScreen parameter, which shadows the field, for HUD access.
        /// </summary>
        public Boolean handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, String contactRegions)
        {
            if (this.active && incCharacter is BallGuy)
            {
                // CurrentHealth drops on every active hit, even when the HUD bar is disabled.
                if (gameScreen.HUD.HealthBarEnabled)
                {
                    gameScreen.HUD.HealthBar.takeDamage(1);
                }
                CurrentHealth--;
                // With maxHealth 3, the third active hit reaches 0 and takes this branch.
                if (CurrentHealth <= 0)
                {
                    AudioManager.PlaySound(AudioManager._Sound_Tree_Hit);
                    aSprite.PlayAnimation("StartCry", true, this);
                    // Only this flag is cleared here; branches keep their current Active state.
                    active = false;
                    ((BallGuy)incCharacter).danceCharacter(gameScreen, true);
                }
                else
                {
                    // Deactivates the tree and its branches until EndCry completes, so repeat hits
                    // during the cry do no damage.
                    toggleTreeActivation(false);
                    aSprite.PlayAnimation("StartCry", false, this);
                    AudioManager.PlaySound(AudioManager._Sound_Tree_Hit);
                    AudioManager.PlaySound(AudioManager._Sound_Tree_Cry);
                }
            }


            // The knockback below applies to any colliding character, active or not, BallGuy or
            // not. Y is kept unchanged.
            float X = incCharacter.Velocity.X;
            float Y = incCharacter.Velocity.Y;

            // A positive X is mirrored, so 40 becomes -40. X from -100 up to 0 becomes -100, so
            // -30 becomes -100. X at or below -100, such as -150, is kept.
            if (incCharacter.Velocity.X > 0)
            {
                // Your going away to the left then your gonna go towards right of Boss
                X = X * (-1);
            }
            else if (incCharacter.Velocity.X > -100)
            {
                // send your back by a lot to show your collision
                X = -100;
            }

            incCharacter.Velocity = new Vector2(X, Y);

            // Always false for both collision directions.
            return false;
        }

        public override void handleAnimationFrameTrigger(String animationName)
        {
        }



        /// <summary>
        /// Breathe and any other unmatched name fall through to Chillin, so the idle pair Chillin
        /// and Breathe alternates.
        /// </summary>
        public override void handleCompletedAnimation(String animationName)
        {
            if (animationName.Equals("Chillin"))
            {
                aSprite.PlayAnimation("Breathe", false, this);
            }
            else if (animationName.Equals("StartCry"))
            {
                aSprite.PlayAnimation("Cry", false, this);
            }
            else if (animationName.Equals("Cry"))
            {
                aSprite.PlayAnimation("EndCry", false, this);
            }
            else if (animationName.Equals("EndCry"))
            {
                // Completing EndCry reactivates the tree and its branches and returns to Breathe.
                toggleTreeActivation(true);
                aSprite.PlayAnimation("Breathe", false, this);
            }
            else
            {
                aSprite.PlayAnimation("Chillin", false, this);
            }
        }

    }
}
