/*
 * Converts between WPF's Int32Rect and System.Drawing's Rectangle by copying X, Y, Width and
 * Height field for field.
 */
namespace MainDialog
{
  public static class Extensions
  {
    public static System.Drawing.Rectangle ToRectangle(this System.Windows.Int32Rect me)
    {
      return new System.Drawing.Rectangle(me.X, me.Y, me.Width, me.Height);
    }

    public static System.Windows.Int32Rect ToInt32Rect(this System.Drawing.Rectangle me)
    {
      return new System.Windows.Int32Rect(me.X, me.Y, me.Width, me.Height);
    }
  }
}
