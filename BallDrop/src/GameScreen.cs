/*
 * Provides the shared base for gameplay screens. It keeps five keyed sprite layers plus texts, a
 * camera, a HUD, collision and session references. LoadContent builds the HUD from the viewport's
 * title-safe area. UpdateAllCharacters updates the layers in a fixed order, each sorted by ZIndex,
 * and then the HUD. UnloadContent runs the base unload and then unloads and empties every layer.
 * Subclasses supply the collision list and the stage-complete, no-more-boost and death triggers.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Linq;
using BallDrop;
using Microsoft.Xna.Framework.Content;


namespace BallDrop
{
public abstract class GameScreen : Screen
{
    /// <summary>
    /// Layers are keyed by character id. UpdateAllCharacters walks them as BG0, BG1, BG2, MG, FG,
    /// and unLoadAllSprites empties all five.
    /// </summary>
    private Dictionary<string, Character> bg0Sprites = new Dictionary<string, Character>();
    private Dictionary<string, Character> bg1Sprites = new Dictionary<string, Character>();
    private Dictionary<string, Character> bg2Sprites = new Dictionary<string, Character>();
    private Dictionary<string, Character> fgSprites = new Dictionary<string, Character>();
    private Dictionary<string, Character> mgSprites = new Dictionary<string, Character>();
    private Dictionary<string, Text> texts = new Dictionary<string, Text>();
    public ContentManager content;

    public Collision collision;

    public string worldId = "";
    public string stageId = "";

    public bool StageStarted = false;

    public GameSession session;

    protected Camera2D camera;
    public Camera2D Camera { get { return camera; } }
    /// <summary>
    /// Assigned only in LoadContent, and UpdateAllCharacters calls HUD.Update, so LoadContent must
    /// run before the first UpdateAllCharacters call.
    /// </summary>
    public Hud HUD;

    /// <summary>
    /// The setters swap in whole dictionaries. unLoadAllSprites only reaches the dictionaries
    /// current at that moment, so characters in a replaced one are not unloaded there.
    /// </summary>
    public Dictionary<string, Character> BG0Sprites { get { return bg0Sprites; } set { bg0Sprites = value; } }
    public Dictionary<string, Character> BG1Sprites { get { return bg1Sprites; } set { bg1Sprites = value; } }
    public Dictionary<string, Character> BG2Sprites { get { return bg2Sprites; } set { bg2Sprites = value; } }
    public Dictionary<string, Character> FGSprites { get { return fgSprites; } set { fgSprites = value; } }
    public Dictionary<string, Character> MGSprites { get { return mgSprites; } set { mgSprites = value; } }
    public Dictionary<string, Text> Texts { get { return texts; } set { texts = value; } }

    /// <summary>
    /// The HUD is sized to the title-safe area of the current viewport and is given this screen's
    /// textures.
    /// </summary>
    public override void LoadContent()
    {
        base.LoadContent();

        // Setting up your Hud
        HUD = new Hud(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea, ScreenManager, this. ScreenTextures);
        
    }

    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        // No character updates happen here; UpdateAllCharacters is the method that drives the
        // layers and the HUD.
        base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
    }

    /**
     * Updates every layer in order (background, middle, foreground), each sorted by z-index,
     * and then the Hud.
     */
    public void UpdateAllCharacters(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        // Background Layer
        List<Character> objList = new List<Character>(BG0Sprites.Values);
        // The list copy snapshots the layer, so dictionary changes made by a character's Update
        // don't disturb this pass. OrderBy is ascending and stable, so ZIndex 0.2 updates before
        // 0.5, and equal indexes keep dictionary order.
        var orderedObjList = objList.OrderBy((t) => t.ZIndex);
        foreach (Character c in orderedObjList)
        {
            c.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        objList = null;
        orderedObjList = null;

        objList = new List<Character>(BG1Sprites.Values);
        orderedObjList = objList.OrderBy((t) => t.ZIndex);
        foreach (Character c in orderedObjList)
        {
            c.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        objList = null;
        orderedObjList = null;

        objList = new List<Character>(BG2Sprites.Values);
        orderedObjList = objList.OrderBy((t) => t.ZIndex);
        foreach (Character c in orderedObjList)
        {
            c.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        objList = null;
        orderedObjList = null;


        // Update MG layer
        objList = new List<Character>(MGSprites.Values);
        // The middle layer updates after all three background layers and before the foreground.
        orderedObjList = objList.OrderBy((t) => t.ZIndex);
        foreach (Character c in orderedObjList)
        {
            c.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        objList = null;
        orderedObjList = null;

        // FG Layer
        objList = new List<Character>(FGSprites.Values);
        orderedObjList = objList.OrderBy((t) => t.ZIndex);
        foreach (Character c in orderedObjList)
        {
            c.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        objList = null;
        orderedObjList = null;


        // Update the Hud and its icons
        HUD.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
    }

    /**
     * Handles the character Input
     */
    public override void HandleInput()
    {
        base.HandleInput();
    }

    public override void Draw(GameTime gameTime)
    {
        base.Draw(gameTime);
    }

    /// <summary>
    /// The base version returns null, so callers get no list unless a subclass overrides it.
    /// </summary>
    public override List<Character> getCollisionSprites()
    {
        return null;
    }

    public override void UnloadContent()
    {
        base.UnloadContent();
        // The base unload runs first, then every sprite layer is released.
        unLoadAllSprites();
    }

    /**
    * Cleanup after ourselves
    */
    public virtual void unLoadAllSprites()
    {
        // Each character is unloaded before its dictionary is cleared, so no references to
        // unloaded characters remain in the layer.
        foreach (Character c in BG0Sprites.Values)
        {
            c.unLoad();
        }
        BG0Sprites.Clear();

        foreach (Character c in BG1Sprites.Values)
        {
            c.unLoad();
        }
        BG1Sprites.Clear();

        foreach (Character c in BG2Sprites.Values)
        {
            c.unLoad();
        }
        BG2Sprites.Clear();

        foreach (Character c in FGSprites.Values)
        {
            c.unLoad();
        }
        FGSprites.Clear();

        foreach (Character c in MGSprites.Values)
        {
            c.unLoad();
        }
        MGSprites.Clear();

        // Texts are only cleared; no per-item unload is called on them.
        Texts.Clear();
    }



    /// <summary>
    /// Each concrete screen decides what these stage events do.
    /// </summary>
    public abstract void triggerStageComplete();
    public abstract void triggerStageNoMoreBoost();
    public abstract void triggerStageDeath();
}
}
