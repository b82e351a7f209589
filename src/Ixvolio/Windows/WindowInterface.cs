/*
 * Holds the editor's shared static state: the layer and info dialogs, the active viewer, the open
 * viewer count, the undo/redo handler and the file paths. Each dialog is opened once against an
 * MDI main form. It is placed at a position read from a preset file, or else beside the MDI
 * client, and it writes its position back when closing. Closing sets the static reference back to
 * null, so the next open builds a fresh dialog. Layer panel events are passed on to ActiveViewer,
 * so the fill methods and handlers expect ActiveViewer to be set whenever ViewerCount is above
 * zero.
 */
using System;
using ImageUtilities;
using ImageViewer;
using ImageViewer.Windows;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GraphicControls;


namespace Ixvolio.Windows
{
    /// <summary>
    /// Interface
    /// </summary>
    public static class WindowInterface
    {

        /// <summary>
        /// Null while the layer dialog is closed; LayerControlOpen sets it, and LayerPanelClose or
        /// the FormClosed handler clears it.
        /// </summary>
        public static Layers LayerPanel = null;
        public static InfoDialog InfoPanel = null;
        /// <summary>
        /// The layer panel handlers call this directly, so it must refer to a viewer whenever the
        /// panel can raise events.
        /// </summary>
        public static Viewer ActiveViewer = null;
        public static ImageViewer.EditModes CurrentEditMode = ImageViewer.EditModes.MouseSelect;
        /// <summary>
        /// Number of open viewers; when it drops below one, LayerControlCheck clears the layer
        /// panel, resets undo and redo and raises ClientsZeroChanged.
        /// </summary>
        public static int ViewerCount = 0;
        public static int ActiveViewerIndex = -1;
        public delegate void ClientsZeroHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised by LayerControlCheck with a null sender once no viewer is left.
        /// </summary>
        public static event ClientsZeroHandler ClientsZeroChanged;
        /// <summary>
        /// Receives a history entry for each layer lock change made in the layer panel.
        /// </summary>
        public static UndoReDo HistoryHandler = new UndoReDo();
        public static bool CanUndo = false;
        public static bool CanRedo = false;
        /// <summary>
        /// Preset files are built as PresetPath plus a backslash and a name, giving for example
        /// ".\history\\infoCtrl.dat".
        /// </summary>
        public static string HistoryPath = @".\history\";
        public static string PresetPath = @".\history\";
        /// <summary>
        /// Passed to each dialog as LangFile when it is created.
        /// </summary>
        public static string Languagefile = @".\language\de\imageeditor.ini";

        /// <summary>
        /// infoControl füllen
        /// </summary>
        public static void InfoControlFill()
        {
            // Sizes are cleared before the check on ViewerCount, so with no viewers the panel is
            // left empty rather than showing stale rows.
            if (InfoPanel != null)
            {
                InfoPanel.DeleteAllSizes();
                if (InfoPanel != null && ViewerCount > 0)
                {
                    // Prints the title and canvas size, then one row per layer with its index,
                    // name, work image size and position, in the viewer's layer order.
                    InfoPanel.PrintTitle(ActiveViewer);
                    InfoPanel.PrintCanvas(ActiveViewer.GetCanvas().Width, ActiveViewer.GetCanvas().Height);
                    List<ImageItem> _lst = ActiveViewer.MyLayers;
                    for (int i = 0; i < _lst.Count; i++)
                    {
                        InfoPanel.PrintItem(i, _lst[i].Name, _lst[i].WorkImage.Width, _lst[i].WorkImage.Height,_lst[i].ImgPos_X,_lst[i].ImgPos_Y);
                    }
                }
            }
        }

        /// <summary>
        /// layerControl schließen
        /// </summary>
        public static void LayerPanelClose()
        {
            if (LayerPanel != null)
            {
                // Errors from Close are swallowed, and the reference is cleared anyway so a later
                // open starts over.
                try { LayerPanel.Close(); }
                catch { }
                LayerPanel = null;
            }
        }

        /// <summary>
        /// infocontrol schließen
        /// </summary>
        public static void InfoPanelClose()
        {
            if (InfoPanel != null)
            {
                try { InfoPanel.Close(); }
                catch { }
                InfoPanel = null;
            }
        }

        /// <summary>
        /// Open this control
        /// </summary>
        /// <param name="ctl"></param>

        public static void InfoPanelOpen(Control ctl)
        {
            // Only one info dialog exists at a time; a second call just restores it if it is
            // minimized.
            if (InfoPanel == null)
            {
                InfoPanel = new InfoDialog();
                InfoPanel.DeleteAllSizes();
                if (ActiveViewer != null)
                {
                    InfoControlFill();
                }
                InfoPanel.LangFile = Languagefile;
                InfoPanel.FormClosed += new FormClosedEventHandler(EditModeSelector_FormClosed);


                // Returns null when ctl has no MdiClient child, and mdi is used at once below, so
                // ctl must be an MDI container.
                MdiClient mdi = GetMdiClientWindow(ctl);


                Point loc = mdi.PointToScreen(mdi.Location);
                // A saved position takes precedence over the default placement.
                if(System.IO.File.Exists(PresetPath + @"\infoCtrl.dat"))
                {
                    System.Collections.Hashtable _hash = ImageUtilities.Utils.ReadFile(PresetPath + @"\infoCtrl.dat");
                    winStateProperies _mprop = (winStateProperies)_hash.HashtableToObject(new winStateProperies());
                    InfoPanel.Left = _mprop.Left;
                    InfoPanel.Top = _mprop.Top;
                }
                else
                {
                    // The default puts the dialog against the right edge of the MDI client with a
                    // 5 pixel gap. For example, loc.X 100, client width 800 and dialog width 200
                    // give Left 695, with Top 48 pixels above loc.Y.
                    InfoPanel.Left = loc.X + mdi.Width - InfoPanel.Width - 5;
                    InfoPanel.Top = loc.Y - 48;
                }
                    // Shown with ctl as owner.
                    InfoPanel.Show(ctl);
                InfoPanel.FormClosed += new FormClosedEventHandler(InfoPanel_FormClosed);
                // FormClosing runs before FormClosed, so InfoPanel is still set when its position
                // is saved.
                InfoPanel.FormClosing += new FormClosingEventHandler(InfoPanel_FormClosing);
            }
            else
            {
                if (InfoPanel.WindowState == FormWindowState.Minimized) InfoPanel.WindowState = FormWindowState.Normal;
            }
            
        }

        static void InfoPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Disposal errors are ignored; the null assignment lets InfoPanelOpen create a new
            // dialog next time.
            try { InfoPanel.Dispose(); }
            catch { }
                InfoPanel = null;
        }

        static void InfoPanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveDialogPosition(InfoPanel, "infoCtrl.dat");
        }

        static void EditModeSelector_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Ist noch ein Viewer im Speicher?
        /// </summary>
        public static void LayerControlCheck()
        {
            // Meant to be called after ViewerCount changes; the layer list is only emptied, and
            // the dialog stays open.
            if (LayerPanel != null)
            {
                if (ViewerCount < 1)
                {
                    LayerPanel.DeleteAllLayers();
                }
            }
            if (ViewerCount < 1)
            {
                // With no viewers left, the active viewer and the undo/redo flags are reset before
                // listeners are told.
                ActiveViewer = null;
                CanUndo = false;
                CanRedo = false;
                if (ClientsZeroChanged != null)
                {
                    ClientsZeroChanged(null, new EventArgs());
                }
            }

        }

        /// <summary>
        /// Fragen welches Thumb selektiert ist
        /// </summary>
        /// <returns></returns>
        public static int LayerControlGetSelect()
        {
            if (LayerPanel != null)
            {
                // Returns -1 when the layer dialog is not open.
                return LayerPanel.GetSelectLayer();
            }
            return -1;
        }

        /// <summary>
        /// wählt das übergebene Thumb im Layercontrol aus
        /// </summary>
        /// <param name="index"></param>
        public static void LayerControlSelect(int index)
        {
            if (LayerPanel != null)
            {
                LayerPanel.SelectLayer(index);
            }
        }

        /// <summary>
        /// Layercontrol füllen
        /// </summary>
        public static void LayerControlFill()
        {
            if (LayerPanel != null)
            {
                if (ViewerCount > 0)
                {
                    // Existing entries are deleted first, so calling this again rebuilds the list
                    // rather than appending duplicates.
                    LayerPanel.DeleteAllLayers();
                    for (int i = 0; i < ActiveViewer.MyLayers.Count; i++)
                    {
                        // Only the thumb, visibility, NoMove, Locked and name are copied into a
                        // new item. Entries are added in viewer order, so panel index i stands for
                        // viewer layer i, which the event handlers rely on.
                        ImageItem it = new ImageItem();
                        it.Thumb = ActiveViewer.MyLayers[i].Thumb;
                        it.Visible = ActiveViewer.MyLayers[i].Visible;
                        it.NoMove = ActiveViewer.MyLayers[i].NoMove;
                        it.Locked = ActiveViewer.MyLayers[i].Locked;
                        it.Name = ActiveViewer.MyLayers[i].Name;
                        LayerPanel.AddLayer(it);
                    }
                }

            }
        }


        /// <summary>
        /// Writes the dialog's position to PresetPath plus fileName. With a null dialog, the last
        /// stored position is kept and marked not visible, or defaults are written if no file
        /// exists.
        /// </summary>
        public static void SaveDialogPosition(Form dialog, string fileName)
        {
             System.Collections.Hashtable _hash = new Hashtable();
            winStateProperies _winProp = new winStateProperies();
            if (dialog != null)
            {
                // Restored from minimized before Left and Top are read, so the normal-state
                // position is stored.
                if (dialog.WindowState == FormWindowState.Minimized) dialog.WindowState = FormWindowState.Normal;
                _winProp.Visible = true;
                _winProp.Left = dialog.Left;
                _winProp.Top = dialog.Top;
            }
            else
            {
                if (System.IO.File.Exists(PresetPath + @"\" + fileName))
                {
                    _hash = ImageUtilities.Utils.ReadFile(PresetPath + @"\" + fileName);
                    _winProp = (winStateProperies)_hash.HashtableToObject(_winProp);
                    _winProp.Visible = false;
                }
            }
            // The hashtable read from the file is replaced by a fresh one built from _winProp, so
            // only Visible, Left and Top are written.
            _hash = _winProp.ObjectToHashtable();
            _hash.SavePhpSerialized(PresetPath + @"\" + fileName);
        }

        public static MdiClient GetMdiClientWindow(Control MyMain) 
        {
            // Returns the first MdiClient among the direct child controls, or null.
            foreach(Control C in MyMain.Controls)
                if(C is MdiClient)
                    return C as MdiClient;
            return null;
        }
        
        /// <summary>
        /// Open this control
        /// </summary>
        /// <param name="ctl"></param>
        public static void LayerControlOpen(Control ctl)
        {
            // Works like InfoPanelOpen: a single instance, restored if minimized, otherwise
            // created, filled, wired and placed.
            if (LayerPanel == null)
            {
                LayerPanel = new Layers();

                if (ActiveViewer != null)
                {
                    LayerControlFill();
                }
                LayerPanel.LangFile = Languagefile;

                // Handlers are attached before Show so no panel event is missed.
                LayerPanel.LayerMoved += new Layers.LayerMovedHandler(LayerPanel_LayerMoved);
                LayerPanel.LayerDeleting += new Layers.LayerDeletedHandler(LayerPanel_LayerDeleting);
                LayerPanel.LayerDeleted += new Layers.LayerDeletededHandler(LayerPanel_LayerDeleted);
                LayerPanel.LayerSelectionChange += new Layers.SelectionChageHandler(LayerPanel_LayerSelectionChange);
                LayerPanel.VisibleChanged += new Layers.VisibleChangedHandler(LayerPanel_VisibleChanged);
                LayerPanel.LockedChanged += new Layers.LockedChangedHandler(LayerPanel_LockedChanged);
                LayerPanel.NoMoveChanged += new Layers.NoMoveChangedHandler(LayerPanel_NoMoveChanged);

                MdiClient mdi = GetMdiClientWindow(ctl);

                Point loc = mdi.PointToScreen(mdi.Location);


                if (System.IO.File.Exists(PresetPath + @"\layerCtrl.dat"))
                {
                    Hashtable _hash = ImageUtilities.Utils.ReadFile(PresetPath + @"\layerCtrl.dat");
                    winStateProperies _mprop = (winStateProperies)_hash.HashtableToObject(new winStateProperies());
                    LayerPanel.Left = _mprop.Left;
                    LayerPanel.Top = _mprop.Top;

                }
                else
                {
                    LayerPanel.Left = loc.X + mdi.Width - LayerPanel.Width - 5;
                    LayerPanel.Top = loc.Y - 48;
                }

                LayerPanel.Show(ctl);
                // Selects the viewer's current layer after the list is filled and shown.
                if (ActiveViewer != null) LayerPanel.SelectLayer(ActiveViewer.SelectedLayer);

                LayerPanel.FormClosed += new FormClosedEventHandler(LayerPanel_FormClosed);
                // Closing saves the position; Closed disposes the dialog and clears the reference.
                LayerPanel.FormClosing += new FormClosingEventHandler(LayerPanel_FormClosing);
            }
            else
            {
                if (LayerPanel.WindowState == FormWindowState.Minimized) LayerPanel.WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// Position speichern
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void LayerPanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs before LayerPanel_FormClosed clears LayerPanel, so the dialog is still
            // available here.
            SaveDialogPosition(LayerPanel, "layerCtrl.dat");
        }

        static void LayerPanel_NoMoveChanged(object sender, LockedChangesArgs e)
        {
            // Panel indexes map directly to viewer layer indexes, as built by LayerControlFill.
            ActiveViewer.ChangeNoMove(e.SelectedIndex, e.State);
        }

        public static bool SelectedLayerLocked()
        {
            // Defers to the active viewer's own check of its selected layer.
            return ActiveViewer.CheckLocked();
        }

        static void LayerPanel_LockedChanged(object sender, LockedChangesArgs e)
        {
            // The lock is applied first, then recorded in history with the layer index and new
            // state. Of the panel's property changes, only lock changes are recorded here.
            ActiveViewer.ChangeLocked(e.SelectedIndex, e.State);
            LayerLocked l = new LayerLocked();
            l.LockState = e.State;
            l.LayerIndex = e.SelectedIndex;
            HistoryHandler.SetHistory("_layerlocked", "LayerLocked", l);
        }

        static void LayerPanel_VisibleChanged(object sender, VisibleChangesArgs e)
        {
            ActiveViewer.ChangeVisible(e.SelectedIndex, e.State);
        }

        static void LayerPanel_LayerSelectionChange(object sender, LayerSelectArgs e)
        {
            // Moves the viewer's selection to the layer picked in the panel.
            ActiveViewer.ChangeLayer(e.NewIndex);
        }

        static void LayerPanel_LayerDeleted(object sender, LayerDeletedArgs e)
        {
            try
            {
                // Failures while removing the layer from the viewer are swallowed, so the panel
                // and viewer can drift apart silently.
                ActiveViewer.ReMoveLayer(e.SelectedIndex);
            }
            catch { }
        }

        static void LayerPanel_LayerDeleting(object sender, LayerDeletedArgs e)
        {
        }
        /// <summary>
        /// verschiebt den Layer 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void LayerPanel_LayerMoved(object sender, LayerMovedArgs e)
        {
            // Reorders the viewer's layers to match the panel and logs the old and new index to
            // the console.
            ActiveViewer.MoveLayer(e.OldIndex, e.NewIndex);
            System.Console.WriteLine(e.OldIndex.ToString() + "-" + e.NewIndex.ToString());
        }

        static void LayerPanel_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Mirrors InfoPanel_FormClosed for the layer dialog.
            try { LayerPanel.Dispose(); }
            catch { }
            LayerPanel = null;
        }
    }
    /// <summary>
    /// Position record serialised through the hashtable helpers; its defaults of false, 0 and 0 are
    /// written when no earlier file exists.
    /// </summary>
    public class winStateProperies
    {
        private bool _Visible = false;
        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }
        private int _Left = 0;
        public int Left
        {
            get { return _Left; }
            set { _Left = value; }
        }
        private int _Top = 0;
        public int Top
        {
            get { return _Top; }
            set { _Top = value; }
        }
    }
}
