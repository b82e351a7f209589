/*
 * Enums for the ImageBox grid: its scale and where it is drawn.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ImageBox
{
    public enum ImageBoxGridScale
    {
        Small,
        Medium,
        Large
    }

    public enum ImageBoxGridDisplayMode
    {
        None,
        Client,
        Image
    }
}
