/*
 * Exposes the typed name, the transformer checkbox and the checked voltage levels, with the levels
 * in the order they were checked rather than in list order.
 */
using Sheet.Core.Data;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace SheetSubstation.Controls
{
  /// <summary>
  /// Content of the "Новая подстанция" dialog: the name, the voltage levels to create and whether a
  /// transformer is added.
  /// </summary>
  public class NewSubstation : UserControl
  {
    readonly TextBox name = new TextBox { Dock = DockStyle.Top };
    readonly CheckedListBox levels = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
    readonly CheckBox transform = new CheckBox { Dock = DockStyle.Bottom, Text = "Добавить трансформатор" };
    // Levels in the order the user checked them.
    readonly List<RatedVoltage> checkedLevels = new List<RatedVoltage>();

    public NewSubstation ()
    {
      foreach (RatedVoltage rated in Enum.GetValues(typeof(RatedVoltage)))
        if (rated != RatedVoltage.Undefined)
          levels.Items.Add(rated);
      levels.ItemCheck += (s, e) =>
      {
        // ItemCheck fires before the state changes. Removing first keeps each level in the list
        // once: checking 110, then 10, then unchecking and rechecking 110 gives [10, 110].
        checkedLevels.Remove((RatedVoltage)levels.Items[e.Index]);
        if (e.NewValue == CheckState.Checked)
          checkedLevels.Add((RatedVoltage)levels.Items[e.Index]);
      };
      // WinForms docks controls from the last added to the first. This reversed order therefore
      // gives, top to bottom, the Название label, the name box, the Классы напряжения label, the
      // list filling the rest and the checkbox at the bottom.
      Controls.Add(levels);
      Controls.Add(new Label { Dock = DockStyle.Top, Text = "Классы напряжения" });
      Controls.Add(name);
      Controls.Add(new Label { Dock = DockStyle.Top, Text = "Название" });
      Controls.Add(transform);
      Size = new Size(300, 300);
    }

    public string NameSubstation => name.Text;

    public bool AppendTransform => transform.Checked;

    public List<RatedVoltage> GetCheckedVoltageLevel () => new List<RatedVoltage>(checkedLevels);
  }
}
