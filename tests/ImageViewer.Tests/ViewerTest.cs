/*
 * Opens a Viewer in mouse-select mode for each test and closes it, along with the shared layer and
 * info panels, in Dispose. Tests drive the Viewer by reaching its private ImageBox and handlers
 * through reflection. Helpers write marked PNGs and read back composed pixels, layer names and
 * info lines.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ImageViewer;
using Ixvolio.Windows;
using Xunit;

// WindowInterface is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a Viewer as Program.Main does and closes it and its tool windows afterwards.
/// </summary>
public abstract class ViewerTest : IDisposable
{
    protected readonly Viewer V = new Viewer();
    protected readonly ImageBox.ImageBox Box;

    protected ViewerTest()
    {
        // Set before Show because the static WindowInterface keeps whatever mode an earlier test
        // left.
        WindowInterface.CurrentEditMode = EditModes.MouseSelect;
        V.Show();
        // If no field has this name, GetField returns null and GetValue throws a
        // NullReferenceException.
        Box = Field<ImageBox.ImageBox>(V, "imageBox1");
    }

    public void Dispose()
    {
        WindowInterface.LayerPanelClose();
        WindowInterface.InfoPanelClose();
        WindowInterface.HistoryHandler.SetSaved();
        // A test may already have closed the Viewer, and closing a disposed form throws
        // ObjectDisposedException.
        if (!V.IsDisposed) V.Close();
    }

    /// <summary>
    /// A PNG file of w x h pixels in one color, with the top-left pixel in Marker.
    /// </summary>
    protected static string Png(string name, Color color, int w, int h)
    {
        // The same name overwrites the file from an earlier run, and the file is never deleted.
        string path = Path.Combine(Path.GetTempPath(), "imageviewer-tests-" + name);
        using (Bitmap image = new Bitmap(w, h))
        {
            using (Graphics g = Graphics.FromImage(image)) g.Clear(color);
            // The green corner shows where the image origin lands: Png("a", Red, 4, 4) is red
            // except for a green pixel at (0,0).
            image.SetPixel(0, 0, Marker);
            image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        }
        return path;
    }

    protected static readonly Color Marker = Color.FromArgb(255, 0, 255, 0);
    protected static readonly Color Red = Color.FromArgb(255, 255, 0, 0);
    protected static readonly Color Blue = Color.FromArgb(255, 0, 0, 255);

    protected static object Call(object target, string method, params object[] args)
    {
        // Overloaded names make GetMethod throw AmbiguousMatchException, and a missing name gives
        // null.
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
    }

    protected static void Click(object target, string method)
    {
        // A null sender and EmptyEventArgs fit the EventHandler signature of a click handler.
        Call(target, method, null, EventArgs.Empty);
    }

    protected static T Field<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    protected Color Pixel(int x, int y)
    {
        using (Bitmap canvas = V.Compose()) return canvas.GetPixel(x, y);
    }

    protected static void Undo() { WindowInterface.HistoryHandler.Undo(); }
    protected static void Redo() { WindowInterface.HistoryHandler.Redo(); }

    protected static Layers Panel { get { return WindowInterface.LayerPanel; } }

    protected static string[] RowNames()
    {
        return Panel.LayerList.Select(row => row.ImageName).ToArray();
    }

    protected string[] LayerNames()
    {
        return V.MyLayers.Select(it => it.Name).ToArray();
    }

    protected static string[] InfoLines()
    {
        return Field<ListBox>(WindowInterface.InfoPanel, "listBox1").Items.Cast<object>().Select(o => o.ToString()).ToArray();
    }

    /// <summary>
    /// A mouse event at the view point of the image point (x, y), through the ImageBox.
    /// </summary>
    protected void Mouse(string name, int x, int y)
    {
        // A zero-size rectangle is mapped from image to view coordinates, so only its position
        // matters.
        Rectangle at = Utils.AdjustRectangle(new RectangleF(x, y, 0, 0), Box);
        Call(Box, "OnMouse" + name, new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
    }

    protected void Drag(int x, int y, int dx, int dy)
    {
        Mouse("Down", x, y);
        // Integer halving means dx = 5 moves 2 pixels first and then 3 more on Up.
        Mouse("Move", x + dx / 2, y + dy / 2);
        Mouse("Up", x + dx, y + dy);
    }
}
