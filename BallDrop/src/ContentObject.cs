using Microsoft.Xna.Framework.Content;

namespace BallDrop
{
    /// <summary>
    /// Base class for all loadable content
    /// </summary>
    public abstract class ContentObject
    {
        #region Fields
        private string assetName;
        #endregion
        #region Properties
        /// <summary>
        /// Get and Set the asset name the Content Pipeline 
        /// uses to load the object.
        /// </summary>
        [ContentSerializerIgnore]
        public string AssetName
        {
            get { return assetName; }
            set { assetName = value; }
        }
        #endregion

        #region Custom Content Reader

        /// <summary>
        /// Custom content reader for reading objects in an external format
        /// </summary>
        public class ContentObjectReader : ContentTypeReader<ContentObject>
        {
            /// <summary>
            /// This reader only decorates an instance that already exists. It never creates one, so
            /// a null instance is rejected.
            /// </summary>
            protected override ContentObject Read(
                ContentReader input,
                ContentObject existingInstance)
            {
                if (existingInstance == null)
                {
                    throw new System.ArgumentNullException("existingInstance");
                }

                // Set the asset name
                existingInstance.AssetName = input.AssetName;

                // We're done, return the initialized object
                return existingInstance;
            }
        }
        #endregion
    }
}
