/*
 * Tests canvas resizing and fitting through the viewer V and the helpers of the ViewerTest base,
 * checking canvas size, layer rectangles, rendered pixels and undo/redo.
 */
using System.Drawing;
using System.IO;
using ImageViewer;
using Ixvolio.Windows;
using Xunit;

public class CanvasTests : ViewerTest
{
    private Rectangle LayerAt(int i)
    {
        return new Rectangle(V.MyLayers[i].ImgPos_X, V.MyLayers[i].ImgPos_Y, V.MyLayers[i].WorkImage.Width, V.MyLayers[i].WorkImage.Height);
    }

    [Fact]
    public void CanvasSizeMovesEachEdgeAndKeepsThePictureWithUndoRedo()
    {
        WindowInterface.InfoPanelOpen(V);
        V.OpenLayer(Png("red.png", Red, 40, 30));

        // The arguments act as left, right, top and bottom: 20 added on the left and 10 taken off
        // the bottom turn 40x30 into 60x20 and shift the layer to x 20, leaving the new left strip
        // transparent.
        V.ResizeCanvas(20, 0, 0, -10);
        Assert.Equal(new Size(60, 20), V.GetCanvas());
        Assert.Equal(new Rectangle(20, 0, 40, 30), LayerAt(0));
        Assert.Equal(Marker, Pixel(20, 0));
        Assert.Equal(Color.FromArgb(0), Pixel(19, 0));
        Assert.Contains("Canvas: 60 x 20", InfoLines());

        Undo();
        Assert.Equal(new Size(40, 30), V.GetCanvas());
        Assert.Equal(new Rectangle(0, 0, 40, 30), LayerAt(0));
        Assert.Contains("Canvas: 40 x 30", InfoLines());
        Redo();
        Assert.Equal(new Size(60, 20), V.GetCanvas());
        Assert.Equal(new Rectangle(20, 0, 40, 30), LayerAt(0));
    }

    [Fact]
    public void FitCanvasTrimsToTheVisibleLayersWithUndoRedo()
    {
        V.OpenLayer(Png("red.png", Red, 40, 30));
        V.OpenLayer(Png("blue.png", Blue, 20, 10));
        V.ResizeCanvas(10, 5, 5, 50);
        V.ChangeVisible(0, false);

        // The hidden red layer does not count: the canvas shrinks to blue's 20x10, and every
        // layer, hidden or not, moves by (-10, -5).
        V.FitCanvas();
        Assert.Equal(new Size(20, 10), V.GetCanvas());
        Assert.Equal(new Rectangle(0, 0, 20, 10), LayerAt(1));
        Assert.Equal(new Rectangle(0, 0, 40, 30), LayerAt(0));

        Undo();
        // 55 x 85 is 40 + 10 + 5 by 30 + 5 + 50.
        Assert.Equal(new Size(55, 85), V.GetCanvas());
        Assert.Equal(new Rectangle(10, 5, 20, 10), LayerAt(1));
        Redo();
        Assert.Equal(new Size(20, 10), V.GetCanvas());
        Assert.Equal(new Rectangle(0, 0, 20, 10), LayerAt(1));
    }

    [Fact]
    public void EachImagePayloadGetsASectionInHistoryIni()
    {
        string ini = WindowInterface.HistoryPath + "history.ini";
        File.Delete(ini);
        V.OpenLayer(Png("red.png", Red, 40, 30));
        V.ResizeCanvas(10, 0, 0, 0);

        string[] lines = File.ReadAllLines(ini);
        Assert.Equal("[ImageItem]", lines[0]);
        Assert.Contains("Name=imageviewer-tests-red.png", lines);
        Assert.Contains("OrgImage=", lines);
        // Only image payloads get sections: the canvas resize writes none, and the thumbnail value
        // holds no '=', so it cannot break the key=value line.
        Assert.DoesNotContain("[CanvasChanged]", lines);
        string thumb = System.Array.Find(lines, l => l.StartsWith("Thumb=")).Substring(6);
        Assert.DoesNotContain("=", thumb);
        Assert.Equal(new Size(36, 36), Utils.GetImageFromString(thumb).Size);
    }
}
