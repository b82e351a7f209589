/*
 * Tests layer operations through the viewer, the Layers panel and its rows: opening, deleting by
 * the panel button and the row button, locking, moving up, hiding and saving. Most tests check
 * that the viewer's layer list and the panel's rows stay in step, then undo and redo the change.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ixvolio.Windows;
using Xunit;

public class LayerTests : ViewerTest
{
    private void OpenRedAndBlue()
    {
        V.OpenLayer(Png("red.png", Red, 40, 30));
        V.OpenLayer(Png("blue.png", Blue, 20, 10));
    }

    /// <summary>
    /// File names the two layers get, bottom first.
    /// </summary>
    private static readonly string[] Both = { "imageviewer-tests-red.png", "imageviewer-tests-blue.png" };

    [Fact]
    public void OpenAddsTheTopLayerAndUndoRedoTakeItAwayAndBack()
    {
        WindowInterface.LayerControlOpen(V);
        ToolStripMenuItem undo = Field<ToolStripMenuItem>(V, "undoToolStripMenuItem");
        Assert.False(undo.Enabled);

        OpenRedAndBlue();
        Assert.Equal(Both, LayerNames());
        Assert.Equal(Both, RowNames());
        Assert.Equal(new Size(40, 30), V.GetCanvas());
        // The canvas takes the first image's size, and the newest layer is selected and drawn on
        // top: blue at (5, 5), red only at (30, 20), outside blue's 20x10.
        Assert.Equal(1, V.SelectedLayer);
        Assert.Equal(Blue, Pixel(5, 5));
        Assert.Equal(Red, Pixel(30, 20));
        Assert.True(undo.Enabled);

        Undo();
        Assert.Equal(new[] { Both[0] }, LayerNames());
        Assert.Equal(new[] { Both[0] }, RowNames());
        Assert.Equal(Red, Pixel(5, 5));
        Undo();
        Assert.Empty(V.MyLayers);
        // With every step undone the canvas is empty and the undo menu item is disabled again.
        Assert.Equal(Size.Empty, V.GetCanvas());
        Assert.False(undo.Enabled);

        Redo();
        Redo();
        Assert.Equal(Both, LayerNames());
        Assert.Equal(Both, RowNames());
        Assert.Equal(new Size(40, 30), V.GetCanvas());
        Assert.Equal(Blue, Pixel(5, 5));
        Assert.Equal(Marker, Pixel(0, 0));
    }

    [Fact]
    public void DeleteWithThePanelButtonAndUndoRedo()
    {
        WindowInterface.LayerControlOpen(V);
        WindowInterface.InfoPanelOpen(V);
        OpenRedAndBlue();
        Panel.SelectLayer(0);

        // pictureBox5_Click deletes the selected row, here red. The info panel then lists three
        // lines (title, canvas and one layer), and the canvas keeps its size with (30, 20) now
        // transparent.
        Click(Panel, "pictureBox5_Click");
        Assert.Equal(new[] { Both[1] }, LayerNames());
        Assert.Equal(new[] { Both[1] }, RowNames());
        Assert.Equal(3, InfoLines().Length);
        Assert.Equal(Color.FromArgb(0), Pixel(30, 20));

        Undo();
        Assert.Equal(Both, LayerNames());
        Assert.Equal(Both, RowNames());
        Assert.Equal(4, InfoLines().Length);
        Assert.Equal(Red, Pixel(30, 20));
        Redo();
        Assert.Equal(new[] { Both[1] }, LayerNames());
        Assert.Equal(new[] { Both[1] }, RowNames());
    }

    [Fact]
    public void TheRowsOwnDeleteButtonRemovesItsLayerEvenWhenAnotherIsSelected()
    {
        WindowInterface.LayerControlOpen(V);
        OpenRedAndBlue();
        Assert.Equal(1, Panel.GetSelectLayer());

        // The row's X removes its own layer, red, while blue is selected.
        Click(Panel.LayerList[0], "button1_Click");
        Assert.Equal(new[] { Both[1] }, LayerNames());
        Assert.Equal(new[] { Both[1] }, RowNames());

        // A row brought back by Undo has its delete button wired again.
        Undo();
        Click(Panel.LayerList[0], "button1_Click");
        Assert.Equal(new[] { Both[1] }, LayerNames());
        Assert.Equal(new[] { Both[1] }, RowNames());
    }

    [Fact]
    public void LayerDeletedAloneGetsTheRemovedRowFromBothDeleteButtons()
    {
        OpenRedAndBlue();
        // A Layers panel not connected to any viewer, so only its own event is observed.
        Layers panel = new Layers();
        foreach (GraphicControls.ImageItem item in V.MyLayers) panel.AddLayer(item);
        var deleted = new System.Collections.Generic.List<string>();
        panel.LayerDeleted += (sender, e) => deleted.Add(e.SelectedIndex + e.LayerData.ImageName);

        Click(panel.LayerList[0], "button1_Click");
        Click(panel, "pictureBox5_Click");
        // Both deletions report index 0: the X removes red at 0, and the panel button then removes
        // blue, which has moved down to 0.
        Assert.Equal(new[] { "0" + Both[0], "0" + Both[1] }, deleted);
        panel.Dispose();
    }

    [Fact]
    public void LockWithUndoRedoAndALockedLayerCannotBeDeleted()
    {
        WindowInterface.LayerControlOpen(V);
        OpenRedAndBlue();
        Panel.LayerList[1].Locked = true;
        Assert.True(V.MyLayers[1].Locked);

        // Neither the panel button, with the locked blue row selected, nor the row's own X deletes
        // it.
        Click(Panel, "pictureBox5_Click");
        Click(Panel.LayerList[1], "button1_Click");
        Assert.Equal(Both, LayerNames());
        Assert.Equal(Both, RowNames());
        // Also while another row is selected.
        Panel.SelectLayer(0);
        Click(Panel.LayerList[1], "button1_Click");
        Assert.Equal(Both, LayerNames());
        Assert.Equal(Both, RowNames());

        // One Undo reverses the lock, showing that the refused deletes left no history; Redo
        // relocks and leaves nothing to redo.
        Undo();
        Assert.False(V.MyLayers[1].Locked);
        Assert.False(Panel.LayerList[1].Locked);
        Assert.True(WindowInterface.CanRedo);
        Redo();
        Assert.True(V.MyLayers[1].Locked);
        Assert.True(Panel.LayerList[1].Locked);
        Assert.False(WindowInterface.CanRedo);
    }

    [Fact]
    public void MoveUpWithUndoRedo()
    {
        WindowInterface.LayerControlOpen(V);
        OpenRedAndBlue();
        Panel.SelectLayer(0);
        V.ChangeLayer(0);

        // pictureBox4_Click moves the selected red layer up past blue; the selection follows it to
        // index 1, and red now covers (5, 5).
        Click(Panel, "pictureBox4_Click");
        string[] swapped = { Both[1], Both[0] };
        Assert.Equal(swapped, LayerNames());
        Assert.Equal(swapped, RowNames());
        Assert.Equal(1, V.SelectedLayer);
        Assert.Equal(Red, Pixel(5, 5));

        Undo();
        Assert.Equal(Both, LayerNames());
        Assert.Equal(Both, RowNames());
        Assert.Equal(Blue, Pixel(5, 5));
        Redo();
        Assert.Equal(swapped, LayerNames());
        Assert.Equal(swapped, RowNames());
        Assert.Equal(Red, Pixel(5, 5));
    }

    [Fact]
    public void HidingTheTopLayerShowsTheBottomOne()
    {
        WindowInterface.LayerControlOpen(V);
        OpenRedAndBlue();
        // Unchecking through the row's property hides the viewer's layer.
        Panel.LayerList[1].Activated = false;
        Assert.False(V.MyLayers[1].Visible);
        Assert.Equal(Red, Pixel(5, 5));
    }

    [Fact]
    public void SaveWritesTheComposedPictureAndClearsTheUnsavedFlag()
    {
        OpenRedAndBlue();
        // Opening layers marks the document unsaved; SaveAs writes the composed 40x30 picture and
        // clears the mark.
        Assert.True(WindowInterface.HistoryHandler.MustSaved());

        string file = Path.Combine(Path.GetTempPath(), "imageviewer-tests-saved.png");
        V.SaveAs(file);
        Assert.False(WindowInterface.HistoryHandler.MustSaved());
        using (Bitmap saved = new Bitmap(file))
        {
            Assert.Equal(new Size(40, 30), saved.Size);
            Assert.Equal(Blue, saved.GetPixel(5, 5));
            Assert.Equal(Red, saved.GetPixel(30, 20));
        }
    }
}
