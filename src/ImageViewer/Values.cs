namespace ImageViewer
{
    /// <summary>
    /// Ausgelagerte Values
    /// </summary>
    static public class Values
    {
        /// <summary>
        /// aktiver Layer
        /// </summary>
        static public int ActiveIndex = 0;
    }
}
