namespace SheetSubstation.Controls
{
  partial class BreakerControl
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
      this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
      this.SuspendLayout();
      // 
      // treeList1
      // 
      this.treeList1.Caption = "Секционный выключатель";
      this.treeList1.ChildListFieldName = "Container";
      this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colName});
      this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.treeList1.Location = new System.Drawing.Point(0, 0);
      this.treeList1.Name = "treeList1";
      this.treeList1.OptionsBehavior.Editable = false;
      this.treeList1.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.treeList1.OptionsView.ShowCaption = true;
      this.treeList1.OptionsView.ShowColumns = false;
      this.treeList1.OptionsView.ShowHorzLines = false;
      this.treeList1.OptionsView.ShowIndicator = false;
      this.treeList1.OptionsView.ShowVertLines = false;
      this.treeList1.Size = new System.Drawing.Size(400, 200);
      this.treeList1.TabIndex = 0;
      this.treeList1.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeList1_NodeCellStyle);
      this.treeList1.PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler(this.TreeList1_PopupMenuShowing);
      // 
      // colName
      // 
      this.colName.Caption = "Название";
      this.colName.FieldName = "Name";
      this.colName.Name = "colName";
      this.colName.Visible = true;
      this.colName.VisibleIndex = 0;
      // 
      // BreakerControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.treeList1);
      this.Name = "BreakerControl";
      this.Size = new System.Drawing.Size(400, 200);
      ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private DevExpress.XtraTreeList.TreeList treeList1;
    private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
  }
}
