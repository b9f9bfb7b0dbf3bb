using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace BallDrop
{
    /// <summary>
    /// Owns the chosen storage device and runs saves and loads on a worker thread, showing an
    /// access icon and text while they run. The InUse, IsLoading and IsLoaded flags report progress
    /// to the game loop.
    /// </summary>
    public class StorageManager
    {
        ScreenManager screenManager;

        public StorageDevice StorageDevice
        {
            get { return storageDevice; }
        }

        private String StorageLocationName = "TheBallGuy";

        /// <summary>
        /// Becomes true once device selection has resolved, even when the user cancelled and
        /// storageDevice is null.
        /// </summary>
        public bool IsReady = false;

        public bool InUse = false;
        public bool IsLoaded = false;
        public bool IsLoading = false;

        private Thread HardDriveAccessThread;
        private Character HardDriveAccesSprite;

        private Character LoadingGameText;
        private Character SavingGameText;

        public StorageManager(ScreenManager sm)
        {
            screenManager = sm;

            HardDriveAccesSprite = new Goal(screenManager, screenManager.GlobalTextures, "HDAccessImage", new Vector2(25, 25), 0.75f, 0, false, 1);

            // The text sits just right of the access icon and 25 units lower. For example, X = 25
            // + the icon's scaled width and Y = 50.
            LoadingGameText = new StaticCharacter(screenManager, screenManager.GlobalTextures, "LoadingGameText", new Vector2((HardDriveAccesSprite.Position.X+HardDriveAccesSprite.ScaledCellDimensions.X), (HardDriveAccesSprite.Position.Y+25)), 1, 0, false, 1,
                @"Textures\LoadingGame", new Point(337, 49));

            SavingGameText = new StaticCharacter(screenManager, screenManager.GlobalTextures, "SavingGameText", new Vector2((HardDriveAccesSprite.Position.X+HardDriveAccesSprite.ScaledCellDimensions.X), (HardDriveAccesSprite.Position.Y+25)), 1, 0, false, 1,
                @"Textures\SavingGame", new Point(316, 48));
        }

        private StorageDevice storageDevice;
        /// <summary>
        /// The overwrite-warning choice is kept here so that GetDevice, a callback that takes no
        /// arguments, can read it.
        /// </summary>
        bool alertO = false;
        public void SelectDevice(bool alertOverwrite)
        {
            // This is set before BeginShowSelector is called, since GetDevice may run on another
            // thread as soon as the selector closes.
            alertO = alertOverwrite;
            try
            {
                // Prompt for a device on which to store the game.
                StorageDevice.BeginShowSelector(screenManager.InputManager.ControllingPlayer, GetDevice, "Please Select Storage Device");
                
            }
            catch (Exception e)
            {
                // No selector could be shown, so selection ends without a new device.
                IsReady = true;
            }
        }

        public void GetDevice(IAsyncResult result)
        {
            // This is the selector callback. It blocks until the async result completes and then
            // ends the call to collect the device, which is null if the user cancelled.
            result.AsyncWaitHandle.WaitOne();
            storageDevice = StorageDevice.EndShowSelector(result);
            result.AsyncWaitHandle.Close();

            // Waits up to 3000 ms before another prompt can be opened while the Guide may still be
            // up.
            XNAUtil.GuideSafetyWait(3000);

            // Only warns when overwriting was requested and a save already exists. Otherwise the
            // device is ready straight away.
            if (alertO && storageDevice != null && DoesSaveFileExist())
            {
                try
                {
                    String title = "Save File Already Exists";
                    String message = "A save file already exists on this device.  If you choose to continue, the previous save will be overwritten.  Do you want to continue?";
                    string[] buttons = { "Continue with selected device", "Choose another device" };

                    // Show the message box.
                    Guide.BeginShowMessageBox(title, message, buttons, 0, MessageBoxIcon.Error, HandleConfirmOverwrite, null);
                }
                catch (Exception e)
                {
                    // Without the prompt the save is not overwritten: this ends as a cancelled
                    // prompt does.
                    storageDevice = null;
                    IsReady = true;
                }
            }
            else
            {
                // Now that we have selected a storage device, we have access to it.
                IsReady = true;
            }
        }

        public void HandleConfirmOverwrite(IAsyncResult result)
        {
            // Get the result of the message box.
            int? returnValue = Guide.EndShowMessageBox(result);
            if (returnValue.HasValue)
            {

                // Button 0 is "Continue with selected device"; any other button reopens the
                // selector.
                if (returnValue.GetValueOrDefault() == 0)
                {
                    //Proceed with the selected device, overwriting the previous save.
                    IsReady = true;
                }
                else if (XNAUtil.GuideSafetyWait(3000))
                {
                    // Cleared before SelectDevice starts the new selector, so IsReady stays false
                    // until that selector's callback sets it.
                    IsReady = false;
                    //Select a new device.
                    SelectDevice(true);
                }
                else
                {
                    // The Guide stayed up, so no selector can be shown: this ends as a cancelled
                    // prompt does.
                    storageDevice = null;
                    IsReady = true;
                }
            }
            else
            {
                // if the user cancels the prompt, we don't have a device regardless of previous settings.
                XNAUtil.GuideSafetyWait(3000);
                // A cancelled prompt drops the device but still marks selection as finished, so
                // callers waiting on IsReady go on without storage.
                storageDevice = null;
                IsReady = true;
            }
        }

        public bool SaveGame(GameSession session)
        {
            bool saved = false;

            // Saving needs a connected device and a signed-in controlling player. When either is
            // missing the method returns false and nothing is written.
            if (storageDevice != null && storageDevice.IsConnected && CanAccess())
            {
                //Set up animations and threads to run the Save.
                InUse = true;
                screenManager.OverlaySprites.Add(HardDriveAccesSprite);
                screenManager.OverlaySprites.Add(SavingGameText);
                
                // The worker thread reads a clone taken now, so gameplay can change the live
                // session during the write.
                tmpSession = session.Clone();
                HardDriveAccessThread = new Thread(new ThreadStart(RunSave));
                HardDriveAccessThread.Start();

                // True here means the save was started. The write's own success is discarded in
                // RunSave.
                saved = true;
            }
            return saved;
        }

        GameSession tmpSession;

        /// <summary>
        /// Runs on the worker thread. The finally block always removes the overlays, so the
        /// indicators clear whether the write succeeded or failed.
        /// </summary>
        public void RunSave()
        {
            //Setting the file name to save as.
            string filename = "ballguy.sav";

            try
            {
                //Serializing the data into a SaveGameData object and passing it to the container that actually accesses
                //  the storage device and saves the file.
                saveFile(filename, SaveGameData.getSaveGameData(tmpSession));
            }
            catch (Exception e)
            {
                //Do nothing.
            }
            finally
            {
                tmpSession = null;
                if (screenManager.OverlaySprites.Contains(HardDriveAccesSprite))
                {
                    screenManager.OverlaySprites.Remove(HardDriveAccesSprite);
                }
                if (screenManager.OverlaySprites.Contains(SavingGameText))
                {
                    screenManager.OverlaySprites.Remove(SavingGameText);
                }
            }
            //Set the managers flags back to indicate its availability and completion.
            InUse = false;
        }


        /// <summary>
        /// Saves the data in the SaveGameData object to a file with a chosen name.  Returns true if the save was successful and false otherwise.
        /// </summary>
        /// <param name="filename">File name to save the data into.</param>
        /// <param name="data">SaveGameData object containing the data to be saved to the hard drive.</param>
        /// <returns></returns>
        private bool saveFile(string filename, SaveGameData data)
        {
            // Create a container, used for actual reading and writing to the hard drive.
            bool saved = false;
            IAsyncResult result = null;
            StorageContainer container = null;
            try
            {
                // The container is opened synchronously by blocking on the async handle.
                result = storageDevice.BeginOpenContainer(StorageLocationName, null, null);
                result.AsyncWaitHandle.WaitOne();
                container = storageDevice.EndOpenContainer(result);
            }
            catch (Exception e)
            {
                //Do nothing.
            }

            // result is still null when BeginOpenContainer throws, so this line would then throw
            // out of saveFile.
            result.AsyncWaitHandle.Close();

            if (container != null)
            {
                try
                {
                    // Creating the file in the container replaces any earlier save with the same
                    // name.
                    Stream stream = container.CreateFile(filename);
                    var serializer = new XmlSerializer(typeof(SaveGameData));
                    serializer.Serialize(stream, data);
                    stream.Close();
                    container.Dispose();
                    saved = true;
                }
                catch (Exception e)
                {
                    //Do nothing.
                }
                finally
                {
                    try
                    {
                        if (container != null)
                        {
                            container.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        //do nothing
                    }
                }
            }
            return saved;
        }

        /// <summary>
        /// Returns 1 when loading starts, -1 for no device or a disconnected one, -2 when the
        /// controlling player is not signed in, and -3 when there is no save file. A later check
        /// overwrites an earlier code, so -2 wins over both.
        /// </summary>
        public int LoadSavedGame(GameSession session)
        {
            int success = 0;

            if (storageDevice == null)
            {
                success = -1;
            }
            else if (!DoesSaveFileExist())
            {
                success = -3;
            }

            if (storageDevice != null && !storageDevice.IsConnected)
            {
                success = -1;
            }

            if (!CanAccess())
            {
                success = -2;
            }

            // The test is > -1, so a -3 result (no save file) is treated as a failure and not
            // loaded.
            if (success > -1)
            {
                InUse = true;
                IsLoading = true;

                screenManager.OverlaySprites.Add(HardDriveAccesSprite);
                screenManager.OverlaySprites.Add(LoadingGameText);

                // Loaded data fills a clone, which replaces screenManager.Session only after
                // parsing fully succeeds. A failed load leaves the current session untouched.
                tmpSession = session.Clone();
                HardDriveAccessThread = new Thread(new ThreadStart(RunLoad));
                HardDriveAccessThread.Start();

                success = 1;
            }
            return success;
        }

        /// <summary>
        /// Runs on the worker thread. IsLoaded is set in every outcome, so it means "finished
        /// trying" rather than "data loaded".
        /// </summary>
        public void RunLoad()
        {
            IAsyncResult result;
            StorageContainer container = null;
            FileStream stream = null;

            string filename = "ballguy.sav";

            try
            {
                // Opened inside the try, so a device lost before or during loading ends in the
                // error box below and the flags are still cleared.
                result = storageDevice.BeginOpenContainer(StorageLocationName, null, null);

                result.AsyncWaitHandle.WaitOne();
                container = storageDevice.EndOpenContainer(result);

                result.AsyncWaitHandle.Close();

                if (container.FileExists(filename))
                {
                    stream = (FileStream)container.OpenFile(filename, FileMode.OpenOrCreate, FileAccess.Read);
                    var serializer = new XmlSerializer(typeof(SaveGameData));
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // DTDs are rejected and no external resolver is used, so the file cannot pull
                    // in outside content while it is parsed.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    SaveGameData data = (SaveGameData)serializer.Deserialize(XmlReader.Create(stream, readerSettings));
                    stream.Close();
                    container.Dispose();

                    tmpSession.CompletedWorlds = data.completedWorlds;

                    // Older saves or empty saves can have no stage data, and an empty dictionary
                    // keeps the session usable.
                    if (data.completedStages != null)
                    {
                        tmpSession.completedStages = data.completedStages.ToDictionary();
                    }
                    else
                    {
                        tmpSession.completedStages = new Dictionary<string, CompletedStage>();
                    }
                    tmpSession.Tokens = data.tokens;

                    screenManager.Session = tmpSession;
                }
                else
                {
                    // Both message-box branches wait for the Guide and skip the box if one is
                    // still open, since only one Guide dialog can show at a time.
                    XNAUtil.GuideSafetyWait(3000);
                    if (!Guide.IsVisible)
                    {
                        try
                        {
                            String saveNotFound = "No Save File Found";
                            String noSaveFileMsg = "No saved game was found to continue.  Starting a new game.";
                            string[] buttons = { "BUMMER" };

                            // Show the message box.
                            Guide.BeginShowMessageBox(saveNotFound, noSaveFileMsg, buttons, 0, MessageBoxIcon.Error, null, null);

                        }
                        catch (Exception e)
                        {
                            //do nothing
                        }
                    }
                }
            }
            catch (Exception e)
            {
                XNAUtil.GuideSafetyWait(3000);
                if (!Guide.IsVisible)
                {
                    try
                    {
                        String errorLoadingSaveFileTitle = "Error Loading Game";
                        String errorLoadingSaveFileMsg = "There was an error accessing the storage device while loading your game.  Please ensure your storage device is attached properly and reselect continue.";
                        string[] buttons = { "BUMMER" };

                        // Show the message box.
                        Guide.BeginShowMessageBox(errorLoadingSaveFileTitle, errorLoadingSaveFileMsg, buttons, 0, MessageBoxIcon.Error, null, null);

                    }
                    catch (Exception ee)
                    {
                        //do nothing
                    }
                }
            }
            finally
            {
                if (screenManager.OverlaySprites.Contains(HardDriveAccesSprite))
                {
                    screenManager.OverlaySprites.Remove(HardDriveAccesSprite);
                }
                if (screenManager.OverlaySprites.Contains(LoadingGameText))
                {
                    screenManager.OverlaySprites.Remove(LoadingGameText);
                }
                IsLoading = false;
                IsLoaded = true;
                InUse = false;
                try
                {
                    // A save that fails to parse leaves its stream open until here.
                    if (stream != null)
                    {
                        stream.Close();
                    }
                    if (container != null)
                    {
                        container.Dispose();
                    }
                }
                catch (Exception e)
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// Opens and closes the container on every call, which blocks the calling thread. It
        /// returns false for a null or disconnected device.
        /// </summary>
        public bool DoesSaveFileExist()
        {
            bool exists = false;

            if (storageDevice != null && storageDevice.IsConnected)
            {
                IAsyncResult result;

                result = storageDevice.BeginOpenContainer(StorageLocationName, null, null);

                result.AsyncWaitHandle.WaitOne();
                StorageContainer container = storageDevice.EndOpenContainer(result);

                result.AsyncWaitHandle.Close();

                string filename = "ballguy.sav";

                try
                {
                    if (container.FileExists(filename))
                    {
                        exists = true;
                    }
                }
                catch (Exception e)
                {
                    //do nothing
                }
                finally
                {
                    try
                    {
                        if (container != null)
                        {
                            container.Dispose();
                        }
                    }
                    catch (Exception e)
                    {
                        //do nothing
                    }
                }
            }

            return exists;
        }

        /// <summary>
        /// Storage access requires a signed-in gamer on the controlling player's index.
        /// </summary>
        public bool CanAccess()
        {
            if (Gamer.SignedInGamers[screenManager.InputManager.ControllingPlayer] == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    //Wrapper class for all of the things that need to be saved.
    public struct SaveGameData
    {
        /// <summary>
        /// These are public fields so that XmlSerializer writes them. The dictionary goes through
        /// DictionarySerializer because XmlSerializer cannot handle Dictionary directly.
        /// </summary>
        public List<string> completedWorlds;
        public DictionarySerializer<string, CompletedStage> completedStages;

        public List<string> tokens;

        /// <summary>
        /// Returns an appropriately populated SaveGameData object constructed using a particular GameSession object.
        /// </summary>
        /// <param name="session">GameSession object containing the data to be serialized.</param>
        /// <returns></returns>
        public static SaveGameData getSaveGameData(GameSession session)
        {
            SaveGameData saveData = new SaveGameData();

            // The lists are shared with the session, not copied. SaveGame passes a clone, which
            // keeps the live session separate.
            saveData.completedWorlds = session.CompletedWorlds;
            saveData.completedStages = new DictionarySerializer<string, CompletedStage>(session.completedStages);
            saveData.tokens = session.Tokens;
            return saveData;
        }
    }
}
