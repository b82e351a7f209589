/*
 * Edit modes of the viewer; its Edit menu offers MouseSelect, Move, Resize and Rotate.
 */
namespace ImageViewer
{
    public enum EditModes { Init, Normal, MouseSelectBox, MouseSelect, Move, MoveMouseSelect, Resize, Rotate }
}
