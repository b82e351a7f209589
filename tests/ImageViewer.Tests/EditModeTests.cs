/*
 * Tests the pointer-driven edit modes through the Mouse and Drag helpers: picking a layer, moving
 * at zoom, refusing edits on locked or no-move layers, resizing and rotating. Each case is checked
 * against the layer's position, size or rendered pixels, then undone and redone.
 */
using System.Drawing;
using System.Windows.Forms;
using ImageItem = GraphicControls.ImageItem;
using ImageViewer;
using Ixvolio.Windows;
using Xunit;

public class EditModeTests : ViewerTest
{
    /// <summary>
    /// Read anew on each use, so it follows the selection after undo and redo.
    /// </summary>
    private ImageItem Layer { get { return V.MyLayers[V.SelectedLayer]; } }

    [Fact]
    public void SelectPicksTheTopmostVisibleLayerUnderThePointer()
    {
        WindowInterface.LayerControlOpen(V);
        V.OpenLayer(Png("red.png", Red, 40, 30));
        V.OpenLayer(Png("blue.png", Blue, 20, 10));

        // (30, 20) is only inside red, since blue is 20x10; (5, 5) lies in both and picks the
        // upper blue until blue is hidden.
        Mouse("Down", 30, 20);
        Assert.Equal(0, V.SelectedLayer);
        Assert.Equal(0, Panel.GetSelectLayer());
        Mouse("Down", 5, 5);
        Assert.Equal(1, V.SelectedLayer);
        Assert.Equal(1, Panel.GetSelectLayer());

        V.ChangeVisible(1, false);
        Mouse("Down", 5, 5);
        Assert.Equal(0, V.SelectedLayer);
    }

    [Fact]
    public void MoveDragsByTheImageDistanceAtZoom200ScrolledWithUndoRedo()
    {
        V.OpenLayer(Png("big.png", Red, 800, 600));
        V.OpenLayer(Png("blue.png", Blue, 20, 10));
        V.ChangeCanvas(0, 0, 0, 0);
        Box.Zoom = 200;
        // Zoom 200 and a scroll offset make screen and image coordinates differ, so the move must
        // be converted back from screen distance to image distance.
        Box.AutoScrollPosition = new Point(200, 100);
        Application.DoEvents();
        V.ChangeLayer(1);
        WindowInterface.CurrentEditMode = EditModes.Move;

        // Mouse points are image points mapped to the view: 60 image pixels are 120 on screen.
        Drag(5, 5, 60, 40);
        // A drag by (60, 40) moves blue from the origin to (60, 40), so its pixel at (5, 5) now
        // shows at (65, 45).
        Assert.Equal(new Point(60, 40), new Point(Layer.ImgPos_X, Layer.ImgPos_Y));
        Assert.Equal(Blue, Pixel(65, 45));

        Undo();
        Assert.Equal(Point.Empty, new Point(Layer.ImgPos_X, Layer.ImgPos_Y));
        Redo();
        Assert.Equal(new Point(60, 40), new Point(Layer.ImgPos_X, Layer.ImgPos_Y));
    }

    [Fact]
    public void ALockedLayerRefusesAllModesAndANoMoveLayerRefusesMove()
    {
        V.OpenLayer(Png("red.png", Red, 40, 30));
        V.ChangeNoMove(0, true);
        WindowInterface.CurrentEditMode = EditModes.Move;
        Drag(5, 5, 10, 10);
        Assert.Equal(0, Layer.ImgPos_X);

        V.ChangeNoMove(0, false);
        V.ChangeLocked(0, true);
        foreach (EditModes mode in new[] { EditModes.Move, EditModes.Resize, EditModes.Rotate })
        {
            WindowInterface.CurrentEditMode = mode;
            Drag(5, 5, 10, 10);
        }
        Assert.Equal(new Rectangle(0, 0, 40, 30), new Rectangle(Layer.ImgPos_X, Layer.ImgPos_Y, Layer.WorkImage.Width, Layer.WorkImage.Height));
        // One Undo removes the opened layer, so neither the refused drags nor the V.ChangeNoMove
        // and V.ChangeLocked calls added history steps.
        Undo();
        Assert.Empty(V.MyLayers);
    }

    [Fact]
    public void ResizeScalesTheSourceImageWithUndoRedo()
    {
        V.OpenLayer(Png("red.png", Red, 40, 30));
        V.ResizeCanvas(0, 60, 0, 60);
        WindowInterface.CurrentEditMode = EditModes.Resize;

        // Dragging the bottom-right pixel by (40, 30) doubles the work image to 80x60 while
        // OrgImage keeps the source size; the canvas was widened first so that (70, 50) lies on
        // it.
        Drag(39, 29, 40, 30);
        Assert.Equal(new Size(80, 60), Layer.WorkImage.Size);
        Assert.Equal(new Size(40, 30), Layer.OrgImage.Size);
        Assert.Equal(Red, Pixel(70, 50));

        Undo();
        Assert.Equal(new Size(40, 30), Layer.WorkImage.Size);
        Assert.Equal(Marker, Pixel(0, 0));
        Assert.Equal(Color.FromArgb(0), Pixel(70, 50));
        Redo();
        Assert.Equal(new Size(80, 60), Layer.WorkImage.Size);
        Assert.Equal(Red, Pixel(70, 50));
    }

    [Fact]
    public void RotateTurnsTheLayerClockwiseWithUndoRedo()
    {
        WindowInterface.LayerControlOpen(V);
        V.OpenLayer(Png("red.png", Red, 40, 30));
        V.ResizeCanvas(0, 10, 0, 10);
        Image thumb = Panel.LayerList[0].Image;
        WindowInterface.CurrentEditMode = EditModes.Rotate;

        // A click in Rotate mode turns the layer a quarter turn clockwise: 40x30 becomes 30x40,
        // and the top-left pixel moves to the top-right corner at x 29.
        Mouse("Down", 1, 1);
        Mouse("Up", 1, 1);
        Assert.Equal(new Size(30, 40), Layer.WorkImage.Size);
        Assert.Equal(new Size(30, 40), Layer.OrgImage.Size);
        Assert.Equal(Marker, Pixel(29, 0));
        // The row's thumbnail is replaced, not left stale.
        Assert.NotSame(thumb, Panel.LayerList[0].Image);

        Undo();
        Assert.Equal(new Size(40, 30), Layer.WorkImage.Size);
        Assert.Equal(new Size(40, 30), Layer.OrgImage.Size);
        Assert.Equal(Marker, Pixel(0, 0));
        Redo();
        Assert.Equal(new Size(30, 40), Layer.WorkImage.Size);
        Assert.Equal(Marker, Pixel(29, 0));
    }
}
