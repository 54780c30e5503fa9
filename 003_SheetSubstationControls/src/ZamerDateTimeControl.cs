using System;
using System.Drawing;
using System.Windows.Forms;


namespace SheetSubstation.Controls
{
  /// <summary>
  /// Content of the "Установить дату замера" dialog.
  /// </summary>
  public class ZamerDateTimeControl : UserControl
  {
    readonly DateTimePicker picker = new DateTimePicker { Dock = DockStyle.Top };

    public ZamerDateTimeControl ()
    {
      Controls.Add(picker);
      Size = new Size(250, 40);
    }

    public DateTime DateTime => picker.Value;
  }
}
