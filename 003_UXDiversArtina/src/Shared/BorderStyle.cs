/*
 * Lists border drawing styles, with Default as 0 and the rest counting up from 1.
 */
using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
    public enum BorderStyle
    {
         Default = 0,
         None,
         BottomLine,
         Rect,
         RoundRect,
    }
}
