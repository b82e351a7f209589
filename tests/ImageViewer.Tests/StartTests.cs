/*
 * Tests viewer start and close, tool window titles and positions, the PHP serializer, and the
 * mapping between screen and image coordinates at zoom. The position test relies on tool windows
 * writing their presets as serialized text when they close.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using PHPserializer = ImageUtilities.PHPserializer;
using ImageViewer;
using Ixvolio.Windows;
using Xunit;

public class StartTests : ViewerTest
{
    [Fact]
    public void ViewerRegistersAtStartAndUnregistersAtClose()
    {
        // A new viewer becomes the active one, creates the history directory, starts with an empty
        // canvas and no undo, and hosts the MDI client control.
        Assert.Same(V, WindowInterface.ActiveViewer);
        Assert.Equal(1, WindowInterface.ViewerCount);
        Assert.True(Directory.Exists(WindowInterface.HistoryPath));
        Assert.Equal(Size.Empty, V.GetCanvas());
        Assert.False(WindowInterface.CanUndo);
        Assert.Contains(WindowInterface.GetMdiClientWindow(V), V.Controls.Cast<Control>());

        // Closing unregisters it, leaving no active viewer.
        V.Close();
        Assert.Equal(0, WindowInterface.ViewerCount);
        Assert.Null(WindowInterface.ActiveViewer);
    }

    [Fact]
    public void ToolWindowsTakeTheirTitlesFromTheLanguageFile()
    {
        V.Text = "Bild";
        V.OpenLayer(Png("title.png", Red, 40, 30));
        WindowInterface.LayerControlOpen(V);
        WindowInterface.InfoPanelOpen(V);

        // Titles come from the language file; the info lines are the viewer's Text, the canvas and
        // one line per layer.
        Assert.Equal("Ebenen", Panel.Text);
        Assert.Equal("Info", WindowInterface.InfoPanel.Text);
        Assert.Equal(new[] { "Bild", "Canvas: 40 x 30", "0: imageviewer-tests-title.png  40 x 30  (0, 0)" }, InfoLines());
    }

    [Fact]
    public void ToolWindowClosedAndOpenedAgainComesBackWhereItWas()
    {
        // Removing the preset first keeps a position saved by an earlier run from passing the
        // test.
        File.Delete(WindowInterface.PresetPath + "layerCtrl.dat");
        WindowInterface.LayerControlOpen(V);
        Panel.Left = 123;
        Panel.Top = 77;
        WindowInterface.LayerPanelClose();
        Assert.Null(Panel);

        WindowInterface.LayerControlOpen(V);
        Assert.Equal(new Point(123, 77), Panel.Location);

        // Closing the Viewer closes its tool windows, and they keep their positions.
        WindowInterface.InfoPanelOpen(V);
        WindowInterface.InfoPanel.Left = 321;
        V.Close();
        Assert.Null(WindowInterface.InfoPanel);
        // The preset file holds a serialized table whose "Left" entry is 321.
        Assert.Contains("s:4:\"Left\";i:321;", File.ReadAllText(WindowInterface.PresetPath + "infoCtrl.dat"));
    }

    [Fact]
    public void SerializerRoundTripsAndRefusesMalformedInput()
    {
        Hashtable hash = new Hashtable();
        hash["Name"] = "Größe";
        hash["Left"] = -12;
        hash["Visible"] = true;
        hash["Zoom"] = 0.25;
        // An int key with a null value covers both the N; form and non-string keys.
        hash[3] = null;
        PHPserializer ser = new PHPserializer();
        string text = ser.Serialize(hash);
        // "Größe" is 5 characters but 7 UTF-8 bytes.
        Assert.Contains("s:4:\"Name\";s:7:\"Größe\";", text);

        Hashtable back = (Hashtable)ser.Deserialize(text);
        Assert.Equal(5, back.Count);
        foreach (DictionaryEntry entry in hash) Assert.Equal(entry.Value, back[entry.Key]);

        // Malformed cases, in order: a length that overruns the string, fewer pairs than the
        // count, trailing data after one value, and an unknown type letter.
        Assert.Throws<FormatException>(() => ser.Deserialize("a:1:{s:4:\"Name\";s:9:\"Größe\";}"));
        Assert.Throws<FormatException>(() => ser.Deserialize("a:2:{s:4:\"Left\";i:1;}"));
        Assert.Throws<FormatException>(() => ser.Deserialize("i:1;i:2;"));
        Assert.Throws<FormatException>(() => ser.Deserialize("x:1;"));
    }

    [Fact]
    public void MappingsMatchTheDrawnImageAtZoom200Scrolled()
    {
        string file = Path.Combine(Path.GetTempPath(), "imageviewer-tests-spot.png");
        using (Bitmap image = new Bitmap(800, 600))
        {
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Blue);
                g.FillRectangle(Brushes.Red, 250, 100, 10, 10);
            }
            image.Save(file);
        }
        V.OpenLayer(file);
        // At zoom 100 a whole pixel maps back to itself, with no float rounding down.
        Assert.Equal(new Point(53, 59), Utils.AdjustMousePosition(Utils.AdjustRectangle(new RectangleF(53, 59, 0, 0), Box).Location, Box));
        Box.Zoom = 200;
        // Odd offsets leave half a source pixel at zoom 200 (301 / 2 = 150.5), so the checks also
        // cover a scroll position that falls between whole image pixels.
        Box.AutoScrollPosition = new Point(301, 121);
        Application.DoEvents();
        Assert.NotEqual(0, Box.GetSourceImageRegion().X);

        Rectangle spot = Utils.AdjustRectangle(new RectangleF(250, 100, 10, 10), Box);
        // The 10x10 red spot covers 20x20 screen pixels, and its first and last screen pixels map
        // back to its first and last image pixels.
        Assert.Equal(new Size(20, 20), spot.Size);
        Assert.Equal(new Point(250, 100), Utils.AdjustMousePosition(spot.Location, Box));
        Assert.Equal(new Point(259, 109), Utils.AdjustMousePosition(spot.Right - 1, spot.Bottom - 1, Box));
        using (Bitmap shown = new Bitmap(Box.Width, Box.Height))
        {
            Box.DrawToBitmap(shown, new Rectangle(Point.Empty, Box.Size));
            // Samples sit two or three pixels inside and outside the spot's edges, so the drawn
            // image must agree with the mapping within that margin.
            Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(spot.X + 2, spot.Y + 2).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(spot.Right - 3, spot.Bottom - 3).ToArgb());
            Assert.Equal(Blue.ToArgb(), shown.GetPixel(spot.X - 3, spot.Y - 3).ToArgb());
            Assert.Equal(Blue.ToArgb(), shown.GetPixel(spot.Right + 2, spot.Bottom + 2).ToArgb());
        }
    }
}
