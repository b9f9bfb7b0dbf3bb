using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BallDrop
{
    /// <summary>
    /// Single instance behind static members. MusicVolume and SoundVolume need Initialize to have
    /// run first. The other static methods test for a missing instance or missing audio objects and
    /// then do nothing.
    /// </summary>
    public class AudioManager : GameComponent
    {
        
        #region Data

        // The instance of the AudioManager class
        private static AudioManager audioManager = null;

        // The path to the files
        private static readonly string _DEFAULT_XGS_FILE = "Content\\Audio\\BallDrop.xgs";
        /// <summary>
        /// These paths are relative to the working directory and point at the XACT settings, wave
        /// bank and sound bank built together.
        /// </summary>
        private static readonly string _DEFAULT_XWB_FILE = "Content\\Audio\\Wave Bank.xwb";
        private static readonly string _DEFAULT_XSB_FILE = "Content\\Audio\\Sound Bank.xsb";

        // sound cue names
        public static readonly string _Sound_Explode = "explosion";
        /// <summary>
        /// Names must match cues authored in the sound bank exactly, including case.
        /// </summary>
        public static readonly string _Sound_Boing = "boing";
        public static readonly string _Sound_Dink = "dink";
        public static readonly string _Sound_Burn = "burning";
        public static readonly string _Sound_ButtonSelect = "buttonSelect";
        public static readonly string _Sound_Pop = "pop";
        public static readonly string _Sound_Electric = "electricity";
        public static readonly string _Sound_CannonBlast = "cannonblast";
        public static readonly string _Sound_Splat = "splat";
        public static readonly string _Sound_Magnet = "magnet";
        public static readonly string _Sound_FuseBurn = "fuseBurn";
        public static readonly string _Sound_Woosh = "woosh";
        public static readonly string _Sound_Woosh_Double = "wooshDouble";
        public static readonly string _Sound_ReloadBooster = "reloadRocket";
        public static readonly string _Sound_Electric_Short_1 = "electricity1";
        public static readonly string _Sound_Electric_Short_2 = "electricity2";
        public static readonly string _Sound_Scroll_Pickup = "scroll";
        public static readonly string _Sound_Scroll_Unroll = "scroll_unroll";
        public static readonly string _Sound_CannonballExplode = "cannonball_explode";
        public static readonly string _Sound_BallGuy_Hourglass = "ballguy_hourglass";
        public static readonly string _Sound_BallGuy_Boxing = "ballguy_boxing_win";
        public static readonly string _Sound_Good_Select = "goodSelect";
        public static readonly string _Sound_Error = "error";
        public static readonly string _Sound_Back = "back";
        public static readonly string _Sound_Click = "click";
        public static readonly string _Sound_Dizzy = "dizzy";
        public static readonly string _Sound_Gulp_Explode = "gulp_explode";
        public static readonly string _Sound_Rocket_Boost = "rocketBoost";
        public static readonly string _Sound_Owl = "owl";
        public static readonly string _Sound_Eagle = "eagle";
        public static readonly string _Sound_LizardHorse_Landing = "lizardHorseLanding";
        public static readonly string _Sound_Tree_Cry = "treeCry";
        public static readonly string _Sound_Tree_Hit = "treeHit";
        public static readonly string _Sound_Berry_Drop = "berryDrop";
        public static readonly string _Sound_Flying_Car = "flyingCar";
        public static readonly string _Sound_Machine_Hit = "machineHit";
        public static readonly string _Sound_Machine_Running = "machineRunning";
        public static readonly string _Sound_Dasher_Zip = "dasherZip";
        public static readonly string _Sound_Octo_Slam = "armSlam";
        public static readonly string _Sound_Octo_Swing = "armSwing";
        public static readonly string _Sound_Octo_Hit = "octoHit";
        public static readonly string _Sound_Tite_Crash = "titeCrash";
        public static readonly string _Sound_Tite_Fall = "titeFall";
        public static readonly string _Sound_Statue_Fall_Apart = "statueFallApart";
        public static readonly string _Sound_Statue_Move = "statueMove";
        public static readonly string _Sound_HatGuy_Bounce = "dudeBounce";
        public static readonly string _Sound_HatGuy_Hit = "dudeHit";
        public static readonly string _Sound_Airship_Fire = "airshipFiring";
        public static readonly string _Sound_Fireball_Falling = "fireballFalling";
        public static readonly string _Sound_Fireball_Hit = "fireballHit";
        public static readonly string _Sound_Evil_Ball_Alert = "alert";
        public static readonly string _Sound_Evil_Ball_Hit = "evilBallHit";
        public static readonly string _Sound_Evil_Ball_Move = "evilBallMove";
        public static readonly string _Sound_Evil_Fireball_Firing = "evilFireballFiring";
        public static readonly string _Sound_Evil_Fireball_Hit = "evilFireballHit";
        public static readonly string _Sound_Fire_Can_Lit = "fireIsLit";
        public static readonly string _Sound_Fire_Can_Hit = "firecanHit";
        public static readonly string _Sound_Fire_Can_Unlit = "fireIsUnlit";

        // music cue names
        public static readonly string _Music_Game_Start = "StartMenu";
        /// <summary>
        /// MusicVolume scales the XACT category named "Music", so these cues follow it only if they
        /// belong to that category in the project.
        /// </summary>
        public static readonly string _Music_Level_Select = "LevelSelectMenu";
        public static readonly string _Music_Game_End = "EndGame";
        public static readonly string _Music_Forest_Stage = "ForestS";
        public static readonly string _Music_Forest_Boss = "ForestB";
        public static readonly string _Music_Future_Stage = "FutureS";
        public static readonly string _Music_Future_Boss = "FutureB";
        public static readonly string _Music_Cloud_Stage = "CloudS";
        public static readonly string _Music_Cloud_Boss = "CloudB";
        public static readonly string _Music_Roman_Stage = "RomanS";
        public static readonly string _Music_Roman_Boss = "RomanB";
        public static readonly string _Music_Medieval_Stage = "MedievalS";
        public static readonly string _Music_Medieval_Boss = "MedievalB";

        //AudioEngine - api for managing BW audio
        private AudioEngine audioEngine;

        //SoundBank - Used to store BW audio
        private SoundBank soundBank;

        //WaveBank - Used to store BW audio
        private WaveBank waveBank;

        //Handle for the music cue
        private Cue musicCue;

        // music and sound volume levels
        private int music_volume = 5;
        /// <summary>
        /// The volumes are plain ints with no range check. The category volume applied is value *
        /// 0.5, so the default 5 gives 2.5f.
        /// </summary>
        private int sound_volume = 5;

        //Stack for tracking the songs playing
        private Stack<string> musicCueNameStack = new Stack<string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Private constructor.  Creates the audio engine and loads the banks.
        /// </summary>
        private AudioManager(Game game, string settingsFile, string waveBankFile, string soundBankFile) :
            base(game)
        {
            // wrap this in a try catch b/c some xbox old squares do not have audio hardware.
            // Prevents crashing of the game on older squares
            try
            {
                // create the audio engine
                //Need this to construct the audioEngine object
                //The AudioEngine object manages loaded bundles and initializes playback variables
                audioEngine = new AudioEngine(settingsFile);

                // load the wave bank
                //managing multiple wave sounds
                waveBank = new WaveBank(audioEngine, waveBankFile);

                // load the sound bank
                //Managing multiple functions/sounds
                soundBank = new SoundBank(audioEngine, soundBankFile);
            }
            catch (NoAudioHardwareException)
            {
                // unable to use audio hardware, null all these
                audioEngine = null;
                // Only NoAudioHardwareException is caught here. In that case the engine and banks
                // stay null, and every play method below skips its work, so the game runs silent.
                // Any other failure propagates out of the constructor, and Initialize then leaves
                // the static instance as it was.
                waveBank = null;
                soundBank = null;
            }
        }

        #endregion
        #region Initialization

        /// <summary>
        /// Initializes the AudioManager object using default file names.
        /// </summary>
        /// <param name="game">The parent game object.</param>
        public static void InitDefault(Game game)
        {
            // initialize with the default options
            Initialize(game, _DEFAULT_XGS_FILE, _DEFAULT_XWB_FILE, _DEFAULT_XSB_FILE);
        }

        /// <summary>
        /// Initializes the AudioManager object.
        /// </summary>
        /// <param name="settingsFile">The XGS file to use.</param>
        /// <param name="waveBankFile">The XWB file to use.</param>
        /// <param name="soundBankFile">The XSB file to use.</param>
        public static void Initialize(Game game, string settingsFile, string waveBankFile, string soundBankFile)
        {
            // attempt the creation before adding to game component
            audioManager = new AudioManager(game, settingsFile, waveBankFile, soundBankFile);

            // set up the initial volume levels
            MusicVolume = audioManager.music_volume;
            // Both setters receive the values already stored, so hasChanged is false and no
            // confirmation sound plays at start-up. The calls only push the category volumes into
            // the engine.
            SoundVolume = audioManager.sound_volume;

            // add to game object
            if (game != null)
                game.Components.Add(audioManager);
        }

        #endregion
        #region Volume Settings

        /// <summary>
        /// Gets or sets the music volume.
        /// </summary>
        /// <value>The music volume.</value>
        public static int MusicVolume
        {
            get 
            {
                // Throws a NullReferenceException if Initialize has not run.
                return audioManager.music_volume;
            }

            set
            {
                // check if audio has changed
                bool hasChanged = false;
                // The dink below plays only when the value actually differs from the stored one.
                if (audioManager.music_volume != value)
                    hasChanged = true;

                // store the value
                audioManager.music_volume = value;

                // set the cue sound volume,
                //Had to move this above the try so audioCategory variable could see it
                AudioCategory cueVolumes;
                // The value is stored before this try. If the engine is null, the exception is
                // swallowed and the getter still returns the new value.
                try
                {
                    // set the volume of the Music category cues.
                    cueVolumes = audioManager.audioEngine.GetCategory("Music");
                    // Example: music_volume 4 becomes a category volume of 2.0f.
                    cueVolumes.SetVolume(audioManager.music_volume * .5f);

                    // set the volume of the effects category cues.
                    cueVolumes = audioManager.audioEngine.GetCategory("Sounds");
                    // Setting MusicVolume also reapplies the Sounds category from the stored
                    // sound_volume.
                    cueVolumes.SetVolume(audioManager.sound_volume * .5f);

                    // check if need to play sound effect
                    if (hasChanged)
                        AudioManager.PlaySound(AudioManager._Sound_Dink);
                }
                catch (Exception)
                {
                    // do nothing
                    //catches if no audio system
                }
            }
        }

        /// <summary>
        /// Gets or sets the sound volume.
        /// </summary>
        /// <value>The sound volume.</value>
        public static int SoundVolume
        {
            get
            {
                // Throws a NullReferenceException if Initialize has not run.
                return audioManager.sound_volume;
            }

            set
            {
                // check if audio has changed
                bool hasChanged = false;
                if (audioManager.sound_volume != value)
                    hasChanged = true;

                // store the value
                audioManager.sound_volume = value;

                // set the cue sound volume,
                //Had to move this here so cueVolumes wasn't initiated twice
                AudioCategory cueVolumes;
                try
                {
                    cueVolumes = audioManager.audioEngine.GetCategory("Sounds");
                    // Example: sound_volume 2 becomes 1.0f. Only the Sounds category is touched
                    // here.
                    cueVolumes.SetVolume(audioManager.sound_volume * .5f);

                    // check if need to play sound effect
                    if (hasChanged)
                        AudioManager.PlaySound(AudioManager._Sound_Dink);
                }
                catch (Exception)
                {
                    // do nothing
                }
            }

        }
        #endregion

        #region Accessors

        /// <summary>
        /// Gets the cue with the given name.
        /// </summary>
        /// <param name="cueName">The name of the cue.</param>
        /// <returns>The cue that has been found.</returns>
        public static Cue GetCue(string cueName)
        {
            // Returns null for a null or empty name or when audio is unavailable, so callers must
            // test the result. SoundBank.GetCue hands out a new Cue each call, and the caller owns
            // and disposes it.
            Cue cue = null;

            // make sure the cueName is not null or empty and that nothing is null
            if (!String.IsNullOrEmpty(cueName) &&
                (audioManager != null) &&
                (audioManager.audioEngine != null) &&
                (audioManager.soundBank != null) &&
                (audioManager.waveBank != null))
            {
                // get the cue by name
                //Changed to get cue on the sound Bank instead of the audio engine just for cleaner cod
                cue = audioManager.soundBank.GetCue(cueName);
            }

            return cue;
        }

        #endregion

        #region Sound/Music playing

        /// <summary>
        /// Plays a sound cue using the specified name.
        /// </summary>
        /// <param name="cueName">The name of the sound cue.</param>
        public static void PlaySound(string cueName)
        {
            // PlayCue returns no handle, so a sound started this way cannot be stopped or paused
            // later.
            if ((audioManager != null) &&
                (audioManager.audioEngine != null) &&
                (audioManager.soundBank != null) &&
                (audioManager.waveBank != null))
                audioManager.soundBank.PlayCue(cueName);
        }

        /// <summary>
        /// Plays a music cue using the specified cue name, and stops any other music playing.
        /// </summary>
        /// <param name="cueName">The name of the sound cue.</param>
        public static void PlayMusic(string cueName)
        {
            // Leaves the stack holding exactly this one name. Playing, paused or finished music is
            // stopped and disposed first, so the named cue restarts from the beginning even if it
            // was the same cue.
            if (audioManager != null)
            {
                // check if need to stop music
                if (audioManager.musicCue != null)
                    StopMusic();

                // clear the music cue stack
                audioManager.musicCueNameStack.Clear();

                // push the music cue onto the stack
                PushMusic(cueName);
            }
        }

        /// <summary>
        /// Pushes a music cue onto the stack.
        /// </summary>
        /// <param name="cueName">The name of the music cue on the bottom of the stack.</param>
        public static void PushMusic(string cueName)
        {
            // The name is pushed even if its cue later fails to load. Pushing the name that is
            // already playing keeps it running without a restart. For example, pushing "StartMenu"
            // over "StartMenu" and popping it again never interrupts the music.
            if ((audioManager != null) &&
                (audioManager.audioEngine != null) &&
                (audioManager.soundBank != null) &&
                (audioManager.waveBank != null))
            {
                // push onto the music cue stack
                audioManager.musicCueNameStack.Push(cueName);

                // start playing music if the current music is not the parameter 
                if ((audioManager.musicCue == null) || (audioManager.musicCue.Name != cueName))
                {
                    // check if there is a music cue playing
                    if (audioManager.musicCue != null)
                    {
                        // stop it
                        audioManager.musicCue.Stop(AudioStopOptions.Immediate);
                        // Stopped immediately, then disposed, then nulled, so the null checks
                        // elsewhere treat it as no music.
                        audioManager.musicCue.Dispose();
                        audioManager.musicCue = null;
                    }

                    // find and start playback of the music cue having the specified name
                    audioManager.musicCue = AudioManager.GetCue(cueName);
					// GetCue returns null when audio is unavailable. The name stays on the stack
					// either way.
					if(audioManager.musicCue != null)
					{
						audioManager.musicCue.Play();
					}
                }
            }
        }

        /// <summary>
        /// Determines if the music is playing.
        /// </summary>
        /// <returns>True if music is playing, false if not.</returns>
        public static bool IsMusicPlaying()
        {
            // False whenever audio is unavailable, so PlayMusic then skips StopMusic.
            if ((audioManager != null) &&
                (audioManager.audioEngine != null) &&
                (audioManager.soundBank != null) &&
                (audioManager.waveBank != null) &&
                (audioManager.musicCue != null) &&
                (audioManager.musicCue.IsPlaying))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Pauses the music.
        /// </summary>
        public static void PauseMusic()
        {
            // Pauses only a cue that is currently playing. A paused or stopped cue is left alone.
            if ((audioManager != null) &&
                (audioManager.audioEngine != null) &&
                (audioManager.soundBank != null) &&
                (audioManager.waveBank != null) &&
                (audioManager.musicCue != null) &&
                (audioManager.musicCue.IsPlaying))
                audioManager.musicCue.Pause();
        }

        /// <summary>
        /// Determines if the music is paused.
        /// </summary>
        /// <returns>True if music is paused, false if not.</returns>
        public static bool IsMusicPaused()
        {
            if ((audioManager != null) &&
                (audioManager.audioEngine != null) &&
                (audioManager.soundBank != null) &&
                (audioManager.waveBank != null) &&
                (audioManager.musicCue != null) &&
                (audioManager.musicCue.IsPaused))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Resumes playing the music if it is paused.
        /// </summary>
        public static void ResumeMusic()
        {
            // Resumes only a paused cue. This does not change the stack.
            if ((audioManager != null) &&
                (audioManager.audioEngine != null) &&
                (audioManager.soundBank != null) &&
                (audioManager.waveBank != null) &&
                (audioManager.musicCue != null) &&
                (audioManager.musicCue.IsPaused))
                audioManager.musicCue.Resume();
        }

        /// <summary>
        /// Pops a music cue off the stack.
        /// After calling this, if the stack is not empty,
        /// the music on the top of the stack starts playing.
        /// </summary>
        public static void PopMusic()
        {
            // Stack.Pop throws on an empty stack, so the Count test guards it. Once the stack
            // empties, cueName stays null, which never equals a cue's name, so the current music
            // is stopped and nothing starts.
            if ((audioManager != null) &&
                (audioManager.audioEngine != null) &&
                (audioManager.soundBank != null) &&
                (audioManager.waveBank != null))
            {
                // determine next music cue on stack
                //Pop takes it off the stack
                string cueName = null;
                if (audioManager.musicCueNameStack.Count > 0)
                {
                    // pop off current cue from the stack
                    audioManager.musicCueNameStack.Pop();

                    // check if the stack is not empty
                    if (audioManager.musicCueNameStack.Count > 0)
                        //Peek grabs it without taking it off the stack
                        cueName = audioManager.musicCueNameStack.Peek();
                }

                // start playing music if the current music is not the parameter 
                if ((audioManager.musicCue == null) || (audioManager.musicCue.Name != cueName))
                {
                    // stop the music
                    if (audioManager.musicCue != null)
                    {
                        // stop it
                        audioManager.musicCue.Stop(AudioStopOptions.Immediate);
                        // The previous cue was disposed when it was replaced, so the cue below
                        // restarts from its beginning. Its earlier position is not kept. For
                        // example, popping "ForestB" off "ForestS" starts "ForestS" from the top.
                        audioManager.musicCue.Dispose();
                        audioManager.musicCue = null;
                    }

                    // start the new music cue
                    if (!String.IsNullOrEmpty(cueName))
                    {
                        // find and start playback of the music cue having the specified name
                        audioManager.musicCue = AudioManager.GetCue(cueName);
                        if (audioManager.musicCue != null)
                        {
                            audioManager.musicCue.Play();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Stops the music using immediate stop.
        /// </summary>
        public static void StopMusic()
        {
            // Clearing the stack too means a later PopMusic starts nothing.
            if (audioManager != null)
            {
                // clear the music cue stack
                audioManager.musicCueNameStack.Clear();

                // stop the music
                if (audioManager.musicCue != null)
                {
                    // stop it
                    audioManager.musicCue.Stop(AudioStopOptions.Immediate);
                    audioManager.musicCue.Dispose();
                    audioManager.musicCue = null;
                }
            }
        }
        #endregion

        #region Overrides for Standard Methods
        /// <summary>
        /// Update the game music
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Perform routine AudioEngine maintenance
            if (audioEngine != null)
            {
                //Used to update the audioEngine
                audioEngine.Update();
            }
            
            // XACT needs AudioEngine.Update called regularly to advance cues. This runs only while
            // the component is enabled and updated.
            base.Update(gameTime);
        }

        /// <summary>
        /// Overrides default dispose method for AudioManager
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // dispose
            try
            {
                // The music cue goes first, then the sound bank, then the wave bank, then the
                // engine, so nothing outlives the engine it depends on. StopMusic acts on the
                // static instance, which is this object when Initialize created it.
                if (disposing)
                {
                    // stop the music which also disposes the sound instance
                    StopMusic();

                    // dispose all audio objects
                    if (soundBank != null)
                    {
                        soundBank.Dispose();
                        soundBank = null;
                    }

                    if (waveBank != null)
                    {
                        waveBank.Dispose();
                        waveBank = null;
                    }

                    if (audioEngine != null)
                    {
                        audioEngine.Dispose();
                        audioEngine = null;
                    }
                }
            }
            finally
            {
                // In finally so the base component is disposed even if one of the audio Dispose
                // calls throws.
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
