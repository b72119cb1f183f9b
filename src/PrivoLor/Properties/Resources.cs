namespace PrivoLor.Properties
{
    /// <summary>
    /// The add-in's images.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The ribbon buttons' icon, a blank placeholder.
        /// </summary>
        internal static global::System.Drawing.Bitmap TB_Send
        {
            get { return new global::System.Drawing.Bitmap(32, 32); }
        }
    }
}
