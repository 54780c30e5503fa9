namespace SheetSubstation.Controls
{
  partial class SubstationControl
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose (bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent ()
    {
      this.treeList1 = new DevExpress.XtraTreeList.TreeList();
      this.colNum = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.colVoltage = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.colReport = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
      this.SuspendLayout();
      // 
      // treeList1
      // 
      this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colNum,
            this.colVoltage,
            this.colName,
            this.colReport});
      this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.treeList1.Location = new System.Drawing.Point(0, 0);
      this.treeList1.Name = "treeList1";
      this.treeList1.OptionsBehavior.Editable = false;
      this.treeList1.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.treeList1.OptionsView.AutoCalcPreviewLineCount = true;
      this.treeList1.OptionsView.ShowColumns = true;
      this.treeList1.OptionsView.ShowHorzLines = false;
      this.treeList1.OptionsView.ShowIndicator = false;
      this.treeList1.OptionsView.ShowVertLines = false;
      this.treeList1.OptionsView.ShowAutoFilterRow = true;
      this.treeList1.Size = new System.Drawing.Size(200, 600);
      this.treeList1.TabIndex = 0;
      this.treeList1.HiddenEditor += new System.EventHandler(this.TreeList1_HiddenEditor);
      this.treeList1.PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(this.TreeList1_PopupMenuShowing);
      this.treeList1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeList1_KeyDown);
      // 
      // colNum
      // 
      this.colNum.Caption = "№";
      this.colNum.FieldName = nameNum;
      this.colNum.Name = "colNum";
      this.colNum.Visible = true;
      this.colNum.VisibleIndex = 0;
      this.colNum.Width = 15;
      // 
      // colVoltage
      // 
      this.colVoltage.Caption = "U";
      this.colVoltage.FieldName = "voltage_class";
      this.colVoltage.Name = "colVoltage";
      this.colVoltage.Visible = true;
      this.colVoltage.VisibleIndex = 1;
      this.colVoltage.Width = 20;
      // 
      // colName
      // 
      this.colName.Caption = "Название";
      this.colName.FieldName = nameName;
      this.colName.Name = "colName";
      this.colName.Visible = true;
      this.colName.VisibleIndex = 2;
      this.colName.Width = 108;
      // 
      // colReport
      // 
      this.colReport.Caption = "Форма";
      this.colReport.FieldName = nameReport;
      this.colReport.Name = "colReport";
      this.colReport.Visible = true;
      this.colReport.VisibleIndex = 3;
      this.colReport.Width = 45;
      // 
      // SubstationControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.treeList1);
      this.Name = "SubstationControl";
      this.Size = new System.Drawing.Size(200, 600);
      ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private DevExpress.XtraTreeList.Columns.TreeListColumn colNum;
    private DevExpress.XtraTreeList.Columns.TreeListColumn colVoltage;
    private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
    private DevExpress.XtraTreeList.Columns.TreeListColumn colReport;
    public DevExpress.XtraTreeList.TreeList treeList1;
  }
}
