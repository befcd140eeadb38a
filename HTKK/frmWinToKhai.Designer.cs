using FarPoint.Win.Spread.CellType;
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Drawing.Drawing2D;
using FarPoint.Win;
using System.Collections.Generic;
using System.Security;

namespace HTKK
{
    public partial class frmWinToKhai : System.Windows.Forms.Form
    {
        #region Windown generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWinToKhai));
            this.opfdlg = new System.Windows.Forms.OpenFileDialog();
            this.winFpSpread = new FarPoint.Win.Spread.FpSpread();
            this.winFpSpread_Sheet1 = new FarPoint.Win.Spread.SheetView();
            this.pnWinSpread = new System.Windows.Forms.Panel();
            this.pnTimKiem = new System.Windows.Forms.Panel();
            this.cbbTimKiem = new System.Windows.Forms.ComboBox();
            this.txtTimKiem = new System.Windows.Forms.TextBox();
            this.btnTimKiem = new System.Windows.Forms.Button();
            this.cmdClear = new System.Windows.Forms.Button();
            this.cmdLoadToKhai = new System.Windows.Forms.Button();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdPrint = new System.Windows.Forms.Button();
            this.cmdDelete = new System.Windows.Forms.Button();
            this.cmdKiemTra = new System.Windows.Forms.Button();
            this.btnThemPhuLuc = new System.Windows.Forms.Button();
            this.cmdExport = new System.Windows.Forms.Button();
            this.cmdImportXML = new System.Windows.Forms.Button();
            this.cmdExit = new System.Windows.Forms.Button();
            this.btnTaiBangKe = new System.Windows.Forms.Button();
            this.btnTongHopKHBS = new System.Windows.Forms.Button();
            this.pnButon = new System.Windows.Forms.Panel();
            this.btnCustom = new System.Windows.Forms.Button();
            this.pnF7 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.panelChild = new System.Windows.Forms.Panel();
            this.pnF5 = new System.Windows.Forms.Panel();
            this.lblThemDong = new System.Windows.Forms.Label();
            this.lblXoaDong = new System.Windows.Forms.Label();
            this.pnInsert = new System.Windows.Forms.Panel();
            this.panelCQT = new System.Windows.Forms.Panel();
            this.cbbCQTChiCuc = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lbCQTCapCuc = new System.Windows.Forms.Label();
            this.cbbCQTCuc = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpread)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpread_Sheet1)).BeginInit();
            this.pnWinSpread.SuspendLayout();
            this.pnTimKiem.SuspendLayout();
            this.pnButon.SuspendLayout();
            this.pnF7.SuspendLayout();
            this.pnF5.SuspendLayout();
            this.pnInsert.SuspendLayout();
            this.panelCQT.SuspendLayout();
            this.SuspendLayout();
            // 
            // opfdlg
            // 
            this.opfdlg.FileName = "openFileDialog1";
            // 
            // winFpSpread
            // 
            this.winFpSpread.AccessibleDescription = "winFpSpread, Sheet1, Row 0, Column 0, ";
            this.winFpSpread.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.winFpSpread.BackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.winFpSpread.Location = new System.Drawing.Point(0, -2);
            this.winFpSpread.Name = "winFpSpread";
            this.winFpSpread.ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Both;
            this.winFpSpread.ScrollTipPolicy = FarPoint.Win.Spread.ScrollTipPolicy.Both;
            this.winFpSpread.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {
            this.winFpSpread_Sheet1});
            this.winFpSpread.Size = new System.Drawing.Size(1266, 505);
            this.winFpSpread.TabIndex = 25;
            this.winFpSpread.TextTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Floating;
            this.winFpSpread.EditModeOn += new System.EventHandler(this.winFpSpread_EditModeOn);
            this.winFpSpread.EditModeOff += new System.EventHandler(this.winFpSpread_EditModeOff);
            this.winFpSpread.DialogKey += new FarPoint.Win.Spread.DialogKeyEventHandler(this.winFpSpread_DialogKey);
            this.winFpSpread.SheetTabClick += new FarPoint.Win.Spread.SheetTabClickEventHandler(this.winFpSpread_SheetTabClick);
            this.winFpSpread.Change += new FarPoint.Win.Spread.ChangeEventHandler(this.winFpSpread_CellChange);
            this.winFpSpread.LeaveCell += new FarPoint.Win.Spread.LeaveCellEventHandler(this.winFpSpread_LeaveCell);
            this.winFpSpread.EnterCell += new FarPoint.Win.Spread.EnterCellEventHandler(this.winFpSpread_EnterCell);
            this.winFpSpread.CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.winFpSpread_CellClick);
            this.winFpSpread.ButtonClicked += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_ButtonClicked);
            this.winFpSpread.ComboCloseUp += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_ComboCloseUp);
            this.winFpSpread.ComboDropDown += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_ComboCloseDown);
            this.winFpSpread.EditChange += new FarPoint.Win.Spread.EditorNotifyEventHandler(this.winFpSpread_editchange);
            this.winFpSpread.TopChange += new FarPoint.Win.Spread.TopChangeEventHandler(this.winFpSpread_TopChange);
            this.winFpSpread.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.winFpSpread_KeyPress);
            this.winFpSpread.MouseHover += new System.EventHandler(this.winFpSpread_MouseHover);
            this.winFpSpread.MouseMove += new System.Windows.Forms.MouseEventHandler(this.winFpSpread_MouseMove);
            // 
            // winFpSpread_Sheet1
            // 
            this.winFpSpread_Sheet1.Reset();
            this.winFpSpread_Sheet1.SheetName = "Sheet1";
            this.winFpSpread_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            this.winFpSpread_Sheet1.Cells.Get(0, 0).BackColor = System.Drawing.Color.White;
            this.winFpSpread_Sheet1.Cells.Get(0, 17).BackColor = System.Drawing.Color.White;
            this.winFpSpread_Sheet1.Cells.Get(10, 17).BackColor = System.Drawing.Color.White;
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.BackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.ForeColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.winFpSpread_Sheet1.ColumnFooter.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.BackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.Parent = "CornerFooterDefaultEnhanced";
            this.winFpSpread_Sheet1.ColumnFooterSheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.ColumnHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.ColumnHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winFpSpread_Sheet1.ColumnHeader.DefaultStyle.Parent = "ColumnHeaderDefaultEnhanced";
            this.winFpSpread_Sheet1.ColumnHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.DefaultStyle.BackColor = System.Drawing.Color.White;
            this.winFpSpread_Sheet1.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winFpSpread_Sheet1.DefaultStyle.Parent = "DataAreaDefault";
            this.winFpSpread_Sheet1.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.FilterBar.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.FilterBar.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winFpSpread_Sheet1.FilterBar.DefaultStyle.Parent = "FilterBarDefaultEnhanced";
            this.winFpSpread_Sheet1.FilterBar.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.FilterBarHeaderStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.FilterBarHeaderStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winFpSpread_Sheet1.FilterBarHeaderStyle.Parent = "RowHeaderDefaultEnhanced";
            this.winFpSpread_Sheet1.FilterBarHeaderStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.HorizontalGridLine = new FarPoint.Win.Spread.GridLine(FarPoint.Win.Spread.GridLineType.Flat, System.Drawing.Color.LightGray, System.Drawing.SystemColors.Control, System.Drawing.SystemColors.ControlDark);
            this.winFpSpread_Sheet1.LockBackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.LockForeColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.NullBackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.NullForeColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.RowHeader.Columns.Default.Resizable = false;
            this.winFpSpread_Sheet1.RowHeader.DefaultStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.RowHeader.DefaultStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winFpSpread_Sheet1.RowHeader.DefaultStyle.Parent = "RowHeaderDefaultEnhanced";
            this.winFpSpread_Sheet1.RowHeader.DefaultStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.SelectionBackColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.SelectionForeColor = System.Drawing.SystemColors.Control;
            this.winFpSpread_Sheet1.SheetCornerStyle.HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.General;
            this.winFpSpread_Sheet1.SheetCornerStyle.NoteIndicatorColor = System.Drawing.Color.Red;
            this.winFpSpread_Sheet1.SheetCornerStyle.Parent = "CornerDefaultEnhanced";
            this.winFpSpread_Sheet1.SheetCornerStyle.VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.General;
            this.winFpSpread_Sheet1.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            // 
            // pnWinSpread
            // 
            this.pnWinSpread.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnWinSpread.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnWinSpread.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnWinSpread.Controls.Add(this.winFpSpread);
            this.pnWinSpread.Location = new System.Drawing.Point(12, 41);
            this.pnWinSpread.Name = "pnWinSpread";
            this.pnWinSpread.Size = new System.Drawing.Size(1281, 505);
            this.pnWinSpread.TabIndex = 26;
            // 
            // pnTimKiem
            // 
            this.pnTimKiem.Controls.Add(this.cbbTimKiem);
            this.pnTimKiem.Controls.Add(this.txtTimKiem);
            this.pnTimKiem.Controls.Add(this.btnTimKiem);
            this.pnTimKiem.Location = new System.Drawing.Point(12, 5);
            this.pnTimKiem.Name = "pnTimKiem";
            this.pnTimKiem.Size = new System.Drawing.Size(408, 30);
            this.pnTimKiem.TabIndex = 27;
            // 
            // cbbTimKiem
            // 
            this.cbbTimKiem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbTimKiem.FormattingEnabled = true;
            this.cbbTimKiem.Location = new System.Drawing.Point(6, 4);
            this.cbbTimKiem.Name = "cbbTimKiem";
            this.cbbTimKiem.Size = new System.Drawing.Size(146, 21);
            this.cbbTimKiem.TabIndex = 2;
            this.cbbTimKiem.SelectedValueChanged += new System.EventHandler(this.cbbTimKiem_SelectedValueChanged);
            // 
            // txtTimKiem
            // 
            this.txtTimKiem.Location = new System.Drawing.Point(156, 4);
            this.txtTimKiem.Name = "txtTimKiem";
            this.txtTimKiem.Size = new System.Drawing.Size(164, 20);
            this.txtTimKiem.TabIndex = 1;
            // 
            // btnTimKiem
            // 
            this.btnTimKiem.Location = new System.Drawing.Point(326, 3);
            this.btnTimKiem.Name = "btnTimKiem";
            this.btnTimKiem.Size = new System.Drawing.Size(75, 23);
            this.btnTimKiem.TabIndex = 0;
            this.btnTimKiem.Text = "Tìm kiếm";
            this.btnTimKiem.UseVisualStyleBackColor = true;
            this.btnTimKiem.Click += new System.EventHandler(this.btnTimKiem_Click);
            // 
            // cmdClear
            // 
            this.cmdClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdClear.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdClear.Location = new System.Drawing.Point(363, 6);
            this.cmdClear.Name = "cmdClear";
            this.cmdClear.Size = new System.Drawing.Size(80, 25);
            this.cmdClear.TabIndex = 13;
            this.cmdClear.Text = "N&hập lại";
            this.cmdClear.UseVisualStyleBackColor = true;
            this.cmdClear.Click += new System.EventHandler(this.cmdClear_Click);
            // 
            // cmdLoadToKhai
            // 
            this.cmdLoadToKhai.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdLoadToKhai.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdLoadToKhai.Location = new System.Drawing.Point(190, 6);
            this.cmdLoadToKhai.Name = "cmdLoadToKhai";
            this.cmdLoadToKhai.Size = new System.Drawing.Size(80, 25);
            this.cmdLoadToKhai.TabIndex = 12;
            this.cmdLoadToKhai.Text = "Tải tờ kh&ai";
            this.cmdLoadToKhai.UseVisualStyleBackColor = true;
            this.cmdLoadToKhai.Click += new System.EventHandler(this.cmdLoadToKhai_Click);
            // 
            // cmdSave
            // 
            this.cmdSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdSave.Location = new System.Drawing.Point(522, 6);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Size = new System.Drawing.Size(80, 25);
            this.cmdSave.TabIndex = 14;
            this.cmdSave.Text = "&Ghi";
            this.cmdSave.UseVisualStyleBackColor = true;
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // cmdPrint
            // 
            this.cmdPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdPrint.Location = new System.Drawing.Point(601, 6);
            this.cmdPrint.Name = "cmdPrint";
            this.cmdPrint.Size = new System.Drawing.Size(80, 25);
            this.cmdPrint.TabIndex = 15;
            this.cmdPrint.Text = "&In";
            this.cmdPrint.UseVisualStyleBackColor = true;
            this.cmdPrint.Click += new System.EventHandler(this.cmdPrint_Click);
            // 
            // cmdDelete
            // 
            this.cmdDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdDelete.Location = new System.Drawing.Point(659, 6);
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Size = new System.Drawing.Size(80, 25);
            this.cmdDelete.TabIndex = 11;
            this.cmdDelete.Text = "&Xóa";
            this.cmdDelete.UseVisualStyleBackColor = true;
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // cmdKiemTra
            // 
            this.cmdKiemTra.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdKiemTra.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdKiemTra.Location = new System.Drawing.Point(442, 6);
            this.cmdKiemTra.Name = "cmdKiemTra";
            this.cmdKiemTra.Size = new System.Drawing.Size(80, 25);
            this.cmdKiemTra.TabIndex = 16;
            this.cmdKiemTra.Text = "Kiểm t&ra";
            this.cmdKiemTra.UseVisualStyleBackColor = true;
            this.cmdKiemTra.Click += new System.EventHandler(this.cmdKiemTra_Click);
            // 
            // btnThemPhuLuc
            // 
            this.btnThemPhuLuc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnThemPhuLuc.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnThemPhuLuc.Location = new System.Drawing.Point(91, 6);
            this.btnThemPhuLuc.Name = "btnThemPhuLuc";
            this.btnThemPhuLuc.Size = new System.Drawing.Size(80, 25);
            this.btnThemPhuLuc.TabIndex = 24;
            this.btnThemPhuLuc.Text = "&Thêm phụ lục";
            this.btnThemPhuLuc.UseVisualStyleBackColor = true;
            this.btnThemPhuLuc.Click += new System.EventHandler(this.btnThemPhuLuc_Click);
            // 
            // cmdExport
            // 
            this.cmdExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdExport.Location = new System.Drawing.Point(724, 6);
            this.cmdExport.Name = "cmdExport";
            this.cmdExport.Size = new System.Drawing.Size(80, 25);
            this.cmdExport.TabIndex = 17;
            this.cmdExport.Text = "&Kết xuất";
            this.cmdExport.UseVisualStyleBackColor = true;
            this.cmdExport.Click += new System.EventHandler(this.cmdExport_Click);
            // 
            // cmdImportXML
            // 
            this.cmdImportXML.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdImportXML.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdImportXML.Location = new System.Drawing.Point(804, 6);
            this.cmdImportXML.Name = "cmdImportXML";
            this.cmdImportXML.Size = new System.Drawing.Size(80, 25);
            this.cmdImportXML.TabIndex = 20;
            this.cmdImportXML.Text = "Nhậ&p từ XML";
            this.cmdImportXML.UseVisualStyleBackColor = true;
            this.cmdImportXML.Click += new System.EventHandler(this.cmdImportXML_Click);
            // 
            // cmdExit
            // 
            this.cmdExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cmdExit.Location = new System.Drawing.Point(902, 6);
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.Size = new System.Drawing.Size(80, 25);
            this.cmdExit.TabIndex = 18;
            this.cmdExit.Text = "Đó&ng";
            this.cmdExit.UseVisualStyleBackColor = true;
            this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
            // 
            // btnTaiBangKe
            // 
            this.btnTaiBangKe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTaiBangKe.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTaiBangKe.Location = new System.Drawing.Point(275, 6);
            this.btnTaiBangKe.Name = "btnTaiBangKe";
            this.btnTaiBangKe.Size = new System.Drawing.Size(80, 25);
            this.btnTaiBangKe.TabIndex = 28;
            this.btnTaiBangKe.Text = "Tải &bảng kê";
            this.btnTaiBangKe.UseVisualStyleBackColor = true;
            this.btnTaiBangKe.Click += new System.EventHandler(this.btnTaiBangKe_Click);
            // 
            // btnTongHopKHBS
            // 
            this.btnTongHopKHBS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTongHopKHBS.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTongHopKHBS.Location = new System.Drawing.Point(152, 6);
            this.btnTongHopKHBS.Name = "btnTongHopKHBS";
            this.btnTongHopKHBS.Size = new System.Drawing.Size(104, 25);
            this.btnTongHopKHBS.TabIndex = 29;
            this.btnTongHopKHBS.Text = "Tổng hợp KHB&S";
            this.btnTongHopKHBS.UseVisualStyleBackColor = true;
            this.btnTongHopKHBS.Click += new System.EventHandler(this.btnTongHopKHBS_Click);
            // 
            // pnButon
            // 
            this.pnButon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnButon.Controls.Add(this.btnCustom);
            this.pnButon.Controls.Add(this.btnTongHopKHBS);
            this.pnButon.Controls.Add(this.btnTaiBangKe);
            this.pnButon.Controls.Add(this.cmdExit);
            this.pnButon.Controls.Add(this.cmdImportXML);
            this.pnButon.Controls.Add(this.cmdExport);
            this.pnButon.Controls.Add(this.btnThemPhuLuc);
            this.pnButon.Controls.Add(this.cmdKiemTra);
            this.pnButon.Controls.Add(this.cmdDelete);
            this.pnButon.Controls.Add(this.cmdPrint);
            this.pnButon.Controls.Add(this.cmdSave);
            this.pnButon.Controls.Add(this.cmdLoadToKhai);
            this.pnButon.Controls.Add(this.cmdClear);
            this.pnButon.Location = new System.Drawing.Point(296, 549);
            this.pnButon.Name = "pnButon";
            this.pnButon.Size = new System.Drawing.Size(984, 36);
            this.pnButon.TabIndex = 29;
            // 
            // btnCustom
            // 
            this.btnCustom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCustom.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCustom.Location = new System.Drawing.Point(33, 6);
            this.btnCustom.Name = "btnCustom";
            this.btnCustom.Size = new System.Drawing.Size(138, 25);
            this.btnCustom.TabIndex = 30;
            this.btnCustom.Text = "&Chuyển sang tờ khai năm";
            this.btnCustom.UseVisualStyleBackColor = true;
            this.btnCustom.Visible = false;
            this.btnCustom.Click += new System.EventHandler(this.btn_custom_Click);
            // 
            // pnF7
            // 
            this.pnF7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnF7.Controls.Add(this.label1);
            this.pnF7.Controls.Add(this.label2);
            this.pnF7.Location = new System.Drawing.Point(96, 1);
            this.pnF7.Name = "pnF7";
            this.pnF7.Size = new System.Drawing.Size(166, 35);
            this.pnF7.TabIndex = 40;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(148, 13);
            this.label1.TabIndex = 39;
            this.label1.Text = "F8: Xóa bảng dữ liệu/ phụ lục";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(156, 13);
            this.label2.TabIndex = 38;
            this.label2.Text = "F7: Thêm bảng dữ liệu/ phụ lục";
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(0, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(100, 23);
            this.lblInfo.TabIndex = 0;
            // 
            // panelChild
            // 
            this.panelChild.Location = new System.Drawing.Point(137, 587);
            this.panelChild.Name = "panelChild";
            this.panelChild.Size = new System.Drawing.Size(17, 10);
            this.panelChild.TabIndex = 26;
            // 
            // pnF5
            // 
            this.pnF5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnF5.Controls.Add(this.lblThemDong);
            this.pnF5.Controls.Add(this.lblXoaDong);
            this.pnF5.Location = new System.Drawing.Point(3, 1);
            this.pnF5.Name = "pnF5";
            this.pnF5.Size = new System.Drawing.Size(91, 33);
            this.pnF5.TabIndex = 41;
            // 
            // lblThemDong
            // 
            this.lblThemDong.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblThemDong.AutoSize = true;
            this.lblThemDong.Location = new System.Drawing.Point(5, 0);
            this.lblThemDong.Name = "lblThemDong";
            this.lblThemDong.Size = new System.Drawing.Size(79, 13);
            this.lblThemDong.TabIndex = 37;
            this.lblThemDong.Text = "F5: Thêm dòng";
            // 
            // lblXoaDong
            // 
            this.lblXoaDong.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblXoaDong.AutoSize = true;
            this.lblXoaDong.Location = new System.Drawing.Point(5, 17);
            this.lblXoaDong.Name = "lblXoaDong";
            this.lblXoaDong.Size = new System.Drawing.Size(71, 13);
            this.lblXoaDong.TabIndex = 36;
            this.lblXoaDong.Text = "F6: Xóa dòng";
            // 
            // pnInsert
            // 
            this.pnInsert.Controls.Add(this.pnF5);
            this.pnInsert.Controls.Add(this.pnF7);
            this.pnInsert.Location = new System.Drawing.Point(14, 549);
            this.pnInsert.Name = "pnInsert";
            this.pnInsert.Size = new System.Drawing.Size(262, 36);
            this.pnInsert.TabIndex = 42;
            // 
            // panelCQT
            // 
            this.panelCQT.Controls.Add(this.cbbCQTChiCuc);
            this.panelCQT.Controls.Add(this.label3);
            this.panelCQT.Controls.Add(this.lbCQTCapCuc);
            this.panelCQT.Controls.Add(this.cbbCQTCuc);
            this.panelCQT.Location = new System.Drawing.Point(445, 5);
            this.panelCQT.Name = "panelCQT";
            this.panelCQT.Size = new System.Drawing.Size(824, 27);
            this.panelCQT.TabIndex = 43;
            // 
            // cbbCQTChiCuc
            // 
            this.cbbCQTChiCuc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbCQTChiCuc.FormattingEnabled = true;
            this.cbbCQTChiCuc.Location = new System.Drawing.Point(517, 4);
            this.cbbCQTChiCuc.Name = "cbbCQTChiCuc";
            this.cbbCQTChiCuc.Size = new System.Drawing.Size(300, 21);
            this.cbbCQTChiCuc.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(422, 7);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "CQT cấp chi Cục";
            // 
            // lbCQTCapCuc
            // 
            this.lbCQTCapCuc.AutoSize = true;
            this.lbCQTCapCuc.Location = new System.Drawing.Point(4, 5);
            this.lbCQTCapCuc.Name = "lbCQTCapCuc";
            this.lbCQTCapCuc.Size = new System.Drawing.Size(72, 13);
            this.lbCQTCapCuc.TabIndex = 1;
            this.lbCQTCapCuc.Text = "CQT cấp Cục";
            // 
            // cbbCQTCuc
            // 
            this.cbbCQTCuc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbCQTCuc.FormattingEnabled = true;
            this.cbbCQTCuc.Location = new System.Drawing.Point(82, 3);
            this.cbbCQTCuc.Name = "cbbCQTCuc";
            this.cbbCQTCuc.Size = new System.Drawing.Size(334, 21);
            this.cbbCQTCuc.TabIndex = 0;
            this.cbbCQTCuc.SelectedValueChanged += new System.EventHandler(this.cbbCQTCuc_SelectedValueChanged);
            // 
            // frmWinToKhai
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1284, 587);
            this.Controls.Add(this.panelCQT);
            this.Controls.Add(this.panelChild);
            this.Controls.Add(this.pnInsert);
            this.Controls.Add(this.pnButon);
            this.Controls.Add(this.pnTimKiem);
            this.Controls.Add(this.pnWinSpread);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "frmWinToKhai";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Hỗ trợ kê khai";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmWinToKhai_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmWinToKhai_FormClosed);
            this.Load += new System.EventHandler(this.frmToKhai_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmWinToKhai_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmWinToKhai_KeyPress);
            this.Resize += new System.EventHandler(this.frmWinToKhai_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpread)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.winFpSpread_Sheet1)).EndInit();
            this.pnWinSpread.ResumeLayout(false);
            this.pnTimKiem.ResumeLayout(false);
            this.pnTimKiem.PerformLayout();
            this.pnButon.ResumeLayout(false);
            this.pnF7.ResumeLayout(false);
            this.pnF7.PerformLayout();
            this.pnF5.ResumeLayout(false);
            this.pnF5.PerformLayout();
            this.pnInsert.ResumeLayout(false);
            this.panelCQT.ResumeLayout(false);
            this.panelCQT.PerformLayout();
            this.ResumeLayout(false);
        }




        #endregion
    }


}
