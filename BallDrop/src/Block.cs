/*
 * Builds a rectangular platform out of 50×50 tiles and decides how each tile bounces characters. A
 * parent block reads height, width, colour, tile type and a parent flag from a semicolon-separated
 * config string, then init lays out Height×Width−1 child blocks beside and below it and adds each
 * to the active GameScreen's MGSprites. The tile type picks both the texture, by its enum index
 * into the texture list, and the collision rule: edge tiles reflect or push velocity away from
 * their side, corners weigh contacts per side. Children are built with "isparent=false", so they
 * never create children of their own.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BallDrop
{
    /// <summary>
    /// In charge of handling everything about the block platform, including composite children
    /// </summary>
    public class Block : Character
    {
        #region Fields
        #region Inherited
        // Logic & working variables
        // Drawing
        // Media
        #endregion
        #region Fixed
        // Local and static reference variables

        public static readonly string[] _textureFileNames = { @"Textures\Characters\GenericBlock\generic_block_t",
                                                            @"Textures\Characters\GenericBlock\generic_block_tr",
                                                            @"Textures\Characters\GenericBlock\generic_block_r",
                                                            @"Textures\Characters\GenericBlock\generic_block_br",
                                                            @"Textures\Characters\GenericBlock\generic_block_b",
                                                            @"Textures\Characters\GenericBlock\generic_block_bl",
                                                            @"Textures\Characters\GenericBlock\generic_block_l",
                                                            @"Textures\Characters\GenericBlock\generic_block_tl",
                                                            @"Textures\Characters\GenericBlock\generic_block_c"};

        /// <summary>
        /// Unscaled tile size in pixels; init steps between tiles by the base's
        /// ScaledCellDimensions instead, so at scale 0.5 tiles sit 25 pixels apart.
        /// </summary>
        public static readonly Point _cellDimensions = new Point(50, 50);
        public static readonly int _framesPerRow = 1;
        #endregion
        #region Marked
        // Logic & working variables
        private List<string> blockMembers = null;
        // Local and static reference variables
        private GameScreen gameScreen;
        // Drawing
        // Media
        #endregion
        #endregion
        #region Properties
        #region Inherited
        #endregion
        #region Fixed
        #endregion
        #region Marked
        public Color BlockColor
        {
            get
            {
                return aSprite.SpriteTint;
            }
            set
            {
                aSprite.SpriteTint = value;
            }
        }
        /// <summary>
        /// Writing this public field skips the texture reload that the BlockType setter performs.
        /// Its default, top_left, is the type the parent tile keeps unless the config gives a
        /// "type" key, because the parent sits at the composite's top-left corner.
        /// </summary>
        public BlockTypes blockType = BlockTypes.top_left;
        public BlockTypes BlockType
        {
            get
            {
                return blockType;
            }
            set
            {
                blockType = value;
                // Replaces the "main" animation with the matching texture, so the tile redraws as
                // the new type right away.
                updateBlockAnimation();
            }
        }
        /// <summary>
        /// Number of tile rows, the parent's row included; stays 1 unless the config's "height"
        /// value parses.
        /// </summary>
        public int Height = 1;
        /// <summary>
        /// Tiles per row; stays 1 unless "width" parses. Height*Width is the total tile count, and
        /// the parent is the first of those tiles.
        /// </summary>
        public int Width = 1;
        public List<string> BlockMembers
        {
            get
            {
                return blockMembers;
            }
        }
        /// <summary>
        /// True unless the config holds an "isparent" key with a value after '='; only parents
        /// build children in init.
        /// </summary>
        private bool isParent = true;
        public bool IsParent
        {
            get
            {
                return isParent;
            }
        }
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// Builds a block from a level config line. The textureName and dimensions arguments are
        /// not used: the base always gets the first texture and the 50×50 cell. additionalConfig
        /// has the form "key=value;key=value", for example "height=2;width=4;color=red;type=top",
        /// and later keys override earlier ones.
        /// </summary>
        public Block(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx, string textureName,
                        Point dimensions, string additionalConfig) 
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0],
                _cellDimensions, _framesPerRow)
        {
            // Every block made through this constructor, children included, is marked fixed and
            // excluded from physics.
            aFixed = true;
            applyPhysics = false;
            Collidable = collidable;
            // A null config leaves Height, Width, the parent flag, tint and type at their
            // defaults.
            if (additionalConfig != null)
            {
                string[] extraFields = additionalConfig.Split(';');
                foreach (string extraField in extraFields)
                {
                    // Keys match by case-insensitive prefix, so "Height=3" and "heights=3" both
                    // count as height; the value used is the text between the first and second
                    // '='.
                    if (extraField.ToLower().StartsWith("height"))
                    {
                        string[] keyVPair = extraField.Split('=');
                        if (keyVPair.Length > 1)
                        {
                            string heightVal = keyVPair[1];
                            try
                            {
                                // A value that fails to parse is swallowed and Height keeps its
                                // previous value, 1 by default.
                                Height = Int32.Parse(heightVal);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else if (extraField.ToLower().StartsWith("width"))
                    {
                        string[] keyVPair = extraField.Split('=');
                        if (keyVPair.Length > 1)
                        {
                            string widthVal = keyVPair[1];
                            try
                            {
                                Width = Int32.Parse(widthVal);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else if (extraField.ToLower().StartsWith("isparent"))
                    {
                        string[] keyVPair = extraField.Split('=');
                        if (keyVPair.Length > 1)
                        {
                            // Any value turns the flag off, so "isparent=true" also makes a
                            // non-parent; a bare "isparent" with no '=' leaves it on.
                            isParent = false;
                        }
                    }
                    else if (extraField.ToLower().StartsWith("color"))
                    {
                        string[] keyVPair = extraField.Split('=');
                        if (keyVPair.Length > 1)
                        {
                            string colorVal = keyVPair[1].ToLower();
                            // The value is lowercased before the lookup in
                            // TextureManager.AvailableColors; an unknown name leaves the tint
                            // unchanged.
                            if (TextureManager.AvailableColors.ContainsKey(colorVal))
                            {
                                BlockColor = TextureManager.AvailableColors[colorVal];
                            }
                        }
                    }
                    else if (extraField.ToLower().StartsWith("type"))
                    {
                        string[] keyVPair = extraField.Split('=');
                        if (keyVPair.Length > 1)
                        {
                            string typeVal = keyVPair[1].ToLower();
                            // Enum.IsDefined compares names case-sensitively, which is why the
                            // value is lowercased first: the enum names are all lowercase. A name
                            // that is not an exact member, such as "topleft", is ignored and the
                            // type stays top_left.
                            if (Enum.IsDefined(typeof(BlockTypes), typeVal))
                            {
                                BlockType = (BlockTypes)Enum.Parse(typeof(BlockTypes), typeVal, true);
                            }
                        }
                    }
                }
            }
            // init must run after parsing, because it reads Height, Width, the parent flag,
            // blockType and the tint set above.
            init();
        }
        /// <summary>
        /// Plain constructor with no config: the result is a single top_left parent tile, and this
        /// constructor does not set aFixed, applyPhysics or Collidable itself.
        /// </summary>
        public Block(ScreenManager screenManager, TextureManager textureManager, string name, Vector2 Position, float scale, float rotation, bool collidable, float zIdx)
            : base(screenManager, textureManager, name, Position, scale, rotation, collidable, zIdx, _textureFileNames[0],
                _cellDimensions, _framesPerRow)
        {
            init();
        }
        /// <summary>
        /// set up the block's animation and, for a parent block, create its child blocks
        /// </summary>
        public override void init()
        {
            // All setup is skipped unless the base's initializable flag is set.
            if(initializable)
            {
                if (_textureFileNames != null && _textureFileNames[0] != null)
                {
                    // The enum value is the index into _textureFileNames, so top (0) loads the
                    // "_t" texture and center (8) the "_c" one; start and end frame are both 1,
                    // giving one still frame.
                    aSprite.AddAnimation(new Animation("main", 1, 1, 10000000,
                        _textureFileNames[(int)blockType]));
                    aSprite.PlayAnimation("main", this);
                }
                // Only a parent on a GameScreen builds children; otherwise blockMembers stays null
                // and no tiles are added.
                if (isParent && screenManager.ActiveNonPopupScreen is GameScreen)
                {
                    blockMembers = new List<string>();
                    gameScreen = (GameScreen)screenManager.ActiveNonPopupScreen;
                    // Tiles are numbered row by row from 1 and the parent is tile 1, so the loop
                    // makes tiles 2 through Height*Width. With Width 3 and Height 3 the types come
                    // out as 2 top, 3 top_right, 4 left, 5 center, 6 right, 7 bottom_left, 8
                    // bottom, 9 bottom_right.
                    int totalChildren = (Height * Width);
                    int blockAdd = 2;
                    // Holds the previous tile's position: each tile in a row adds one scaled cell
                    // width to X, and each new row resets X to the parent's X and adds one scaled
                    // cell height to Y.
                    Vector2 nextPosition = new Vector2(Position.X, Position.Y);
                    BlockTypes nextType = BlockTypes.top;
                    for (; blockAdd <= totalChildren; blockAdd++)
                    {
                        // Children take the parent's collidable setting, except interior center
                        // tiles, which are switched off below.
                        bool blockCollidable = Collidable;
                        string blockId = id + "_child_" + blockAdd.ToString();
                        // Rows after the first. Within them the first matching branch wins: start
                        // of the last row, start of another row, final tile, end of a row, other
                        // last-row tiles, then interior.
                        if (blockAdd > Width)
                        {
                            // The first tile of the last row starts a new row. This check must
                            // come before the check for the first tile of a row, or the last row
                            // would start as left.
                            if ((totalChildren - blockAdd) == (Width - 1))
                            {
                                // Reached when exactly Width-1 tiles remain after this one, for
                                // example tile 7 of 9 with Width 3, since 9 - 7 = 2.
                                nextType = BlockTypes.bottom_left;
                                nextPosition.X = Position.X;
                                nextPosition.Y = nextPosition.Y + ScaledCellDimensions.Y;
                            }
                            else if ((blockAdd - 1) % Width == 0)
                            {
                                // (blockAdd - 1) % Width == 0 marks the first tile of a row, for
                                // example tile 4 with Width 3.
                                nextType = BlockTypes.left;
                                nextPosition.X = Position.X;
                                nextPosition.Y = nextPosition.Y + ScaledCellDimensions.Y;
                            }
                            else if (blockAdd == totalChildren)
                            {
                                // The final tile is the bottom-right corner; it is tested before
                                // the row-end check because it is also a row end.
                                nextType = BlockTypes.bottom_right;
                                nextPosition.X = nextPosition.X + ScaledCellDimensions.X;
                            }
                            else if (blockAdd % Width == 0)
                            {
                                // blockAdd % Width == 0 marks the last tile of a middle row, for
                                // example tile 6 with Width 3.
                                nextType = BlockTypes.right;
                                nextPosition.X = nextPosition.X + ScaledCellDimensions.X;
                            }
                            else if (totalChildren - blockAdd < Width)
                            {
                                // Fewer than Width tiles remain after this one, so it lies on the
                                // last row between its two corners.
                                nextType = BlockTypes.bottom;
                                nextPosition.X = nextPosition.X + ScaledCellDimensions.X;
                            }
                            else
                            {
                                nextType = BlockTypes.center;
                                nextPosition.X = nextPosition.X + ScaledCellDimensions.X;
                                // Center tiles are enclosed by other tiles and never take part in
                                // collisions.
                                blockCollidable = false;
                            }
                        }
                        else if (blockAdd == Width)
                        {
                            // In the first row, tile number Width ends the row; tile numbers below
                            // it are top edges.
                            nextType = BlockTypes.top_right;
                            nextPosition.X = nextPosition.X + ScaledCellDimensions.X;
                        }
                        else if (blockAdd < Width)
                        {
                            nextType = BlockTypes.top;
                            nextPosition.X = nextPosition.X + ScaledCellDimensions.X;
                        }
                        // The child's config "isparent=false" stops its own init from spawning
                        // children. It copies the parent's scale and ZIndex, uses rotation 0, and
                        // gets empty texture arguments that the constructor does not use.
                        Block childBlock = new Block(screenManager, textureManager, blockId,
                                            nextPosition, aSprite.Scale, 0, blockCollidable, ZIndex, "", Point.Zero, "isparent=false");
                        // The type is set after construction, which reloads the child's animation
                        // with that type's texture; the tint is then copied from the parent,
                        // including any config colour.
                        childBlock.BlockType = nextType;
                        childBlock.BlockColor = BlockColor;
                        // blockMembers lists child ids in creation order, while the sprite itself
                        // is stored in MGSprites under its AssetName.
                        blockMembers.Add(blockId);
                        gameScreen.MGSprites.Add(childBlock.AssetName, childBlock);
                    }
                }
            }
        }
        #endregion
        #region Incoming / Outgoing Collisions
        /// <summary>
        /// override inherited incoming collision True = Pass collision to incoming object
        /// </summary>
        /// <param name="incCharacter">character we are colliding with</param>
        /// <returns></returns>
        public override bool handleIncomingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            // Returns handleCollision's result, which is always false.
            return handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }
        /// <summary>
        /// override inherited outgoing collision
        /// </summary>
        /// <param name="incCharacter"></param>
        public override void handleOutgoingCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            // Applies the same response as an incoming collision and discards the result.
            handleCollision(gameScreen, resultingVelocity, incCharacter, contactRegions);
        }
        /// <summary>
        /// Common collision logic
        /// </summary>
        /// <param name="gameScreen"></param>
        /// <param name="resultingVelocity"></param>
        /// <param name="incCharacter"></param>
        /// <param name="contactRegions"></param>
        /// <returns></returns>
        public bool handleCollision(GameScreen gameScreen, Vector2 resultingVelocity, Character incCharacter, string contactRegions)
        {
            bool consumedEvent = false;
            // Works on copies of the incoming character's current velocity; resultingVelocity and
            // gameScreen are not read.
            float velX = incCharacter.Velocity.X;
            float velY = incCharacter.Velocity.Y;
            int topContacts = 0;
            int bottomContacts = 0;
            int leftContacts = 0;
            int rightContacts = 0;
            // Counts how many contact regions fall on each side of this block; only the corner
            // rules use these counts.
            DirectionHelper.GetCollisionSideCounts(contactRegions, out topContacts, out bottomContacts, out leftContacts, out rightContacts);
            /// Basic Block Behavior
            if (blockType != BlockTypes.top_left && blockType != BlockTypes.top_right &&
                blockType != BlockTypes.bottom_left && blockType != BlockTypes.bottom_right)
            {
                // Edge rules. A center tile matches no case, so its character's velocity is
                // written back unchanged.
                switch (BlockType)
                {
                    case BlockTypes.top:
                        // Top edge: positive Y is reflected, Y between -100 and 0 is set to -100,
                        // and faster negative Y is kept. For example 250 becomes -250, -30 becomes
                        // -100 and -200 stays as it is.
                        if (incCharacter.Velocity.Y > 0)
                        {
                            velY = -velY;
                        }
                        else if (incCharacter.Velocity.Y > -100)
                        {
                            velY = -100;
                        }
                        break;
                    case BlockTypes.bottom:
                        // Bottom edge mirrors the top rule: negative Y is reflected and Y below
                        // 100 is raised to 100, so -80 becomes 80 and 40 becomes 100.
                        if (incCharacter.Velocity.Y < 0)
                        {
                            velY = -velY;
                        }
                        else if (incCharacter.Velocity.Y < 100)
                        {
                            velY = 100;
                        }
                        break;
                    case BlockTypes.left:
                        // Left edge applies the top rule to X: positive X is reflected and X above
                        // -100 is set to -100.
                        if (incCharacter.Velocity.X > 0)
                        {
                            velX = -velX;
                        }
                        else if (incCharacter.Velocity.X > -100)
                        {
                            velX = -100;
                        }
                        break;
                    case BlockTypes.right:
                        // Right edge: negative X is reflected and X below 100 is raised to 100.
                        if (incCharacter.Velocity.X < 0)
                        {
                            velX = -velX;
                        }
                        else if (incCharacter.Velocity.X < 100)
                        {
                            velX = 100;
                        }
                        break;
                }
            } // Corner Behavior
            else 
            {
                switch (BlockType)
                {
                    case BlockTypes.top_left:
                        // Corner rules compare contacts on the corner's two sides, and the side
                        // with more contacts decides the axis: for top_left with 3 left and 1 top
                        // contacts, X 120 becomes -120 while Y is left alone. Only velocity
                        // heading into the block is reflected, and corners set no minimum speed.
                        if (leftContacts > topContacts)
                        {
                            if (incCharacter.Velocity.X > 0)
                            {
                                velX = -velX;
                            }
                        }
                        else if (topContacts > leftContacts)
                        {
                            if (incCharacter.Velocity.Y > 0)
                            {
                                velY = -velY;
                            }
                        }
                        else
                        {
                            // Equal counts, zero on both sides included, reflect each axis that
                            // heads into the corner.
                            if (incCharacter.Velocity.X > 0)
                            {
                                velX = -velX;
                            }
                            if (incCharacter.Velocity.Y > 0)
                            {
                                velY = -velY;
                            }
                        }
                        break;
                    case BlockTypes.top_right:
                        // The other corners use the same weighing with the right or bottom side,
                        // flipping which sign counts as heading into the block on that axis.
                        if (rightContacts > topContacts)
                        {
                            if (incCharacter.Velocity.X < 0)
                            {
                                velX = -velX;
                            }
                        }
                        else if (topContacts > rightContacts)
                        {
                            if (incCharacter.Velocity.Y > 0)
                            {
                                velY = -velY;
                            }
                        }
                        else
                        {
                            if (incCharacter.Velocity.X < 0)
                            {
                                velX = -velX;
                            }
                            if (incCharacter.Velocity.Y > 0)
                            {
                                velY = -velY;
                            }
                        }
                        break;
                    case BlockTypes.bottom_left:
                        if (leftContacts > bottomContacts)
                        {
                            if (incCharacter.Velocity.X > 0)
                            {
                                velX = -velX;
                            }
                        }
                        else if (bottomContacts > leftContacts)
                        {
                            if (incCharacter.Velocity.Y < 0)
                            {
                                velY = -velY;
                            }
                        }
                        else
                        {
                            if (incCharacter.Velocity.X > 0)
                            {
                                velX = -velX;
                            }
                            if (incCharacter.Velocity.Y < 0)
                            {
                                velY = -velY;
                            }
                        }
                        break;
                    case BlockTypes.bottom_right:
                        if (rightContacts > bottomContacts)
                        {
                            if (incCharacter.Velocity.X < 0)
                            {
                                velX = -velX;
                            }
                        }
                        else if (bottomContacts > rightContacts)
                        {
                            if (incCharacter.Velocity.Y < 0)
                            {
                                velY = -velY;
                            }
                        }
                        else
                        {
                            if (incCharacter.Velocity.X < 0)
                            {
                                velX = -velX;
                            }
                            if (incCharacter.Velocity.Y < 0)
                            {
                                velY = -velY;
                            }
                        }
                        break;
                }
            }
            // The velocity is reassigned on every call, even when neither component changed.
            incCharacter.Velocity = new Vector2(velX, velY);
            return consumedEvent;
        }
        /// <summary>
        /// triggered when the aSprite characters hits a frame on which we recall
        /// </summary>
        /// <param name="animationName"></param>
        public override void handleAnimationFrameTrigger(string animationName)
        {
        }
        /// <summary>
        /// triggered whem the aSprite finishes an animation
        /// </summary>
        /// <param name="animationName"></param>
        public override void handleCompletedAnimation(string animationName)
        {
        }
        #endregion
        /// <summary>
        /// find out which animation to use for this block
        /// </summary>
        public void updateBlockAnimation()
        {
            // Reloads the "main" animation with the current type's texture; init performs the same
            // step when the block is first set up.
            aSprite.AddAnimation(new Animation("main", 1, 1, 10000000,
                        _textureFileNames[(int)blockType]));
            aSprite.PlayAnimation("main", this);
        }

        public enum BlockTypes
        {
            /// <summary>
            /// Order must match _textureFileNames: each value's number is the index of its texture,
            /// from top (0) to center (8).
            /// </summary>
            top, top_right, right, bottom_right, bottom, bottom_left, left, top_left, center
        }
    }
}
