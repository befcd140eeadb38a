using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using HTKK;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Control;
using TAX.HTKK.Utilities.Core;


namespace HTKK
{
    public partial class frmHTKKSystems : Form
    {
        private Cursor curMouse = Cursor.Current;
        private CellRange cellsOld = null;
        private ComplexBorder boder = null;
        private Color colorBG = new Color();
        private Form frmControl = new Form();
        public String formName = String.Empty;
        public Control frmChild = new Control();
        public frmHTKKSystems()
        {

            InitializeComponent();
        }
        private static String fileSelect =String.Empty;

        Image out_pluscol1 = Image.FromFile(Path.Combine("..", "Pictures", "out_pluscol1.bmp"));
        Image out_pluscol2 = Image.FromFile(Path.Combine("..", "Pictures", "out_pluscol2.bmp"));
        Image out_pluscol3 = Image.FromFile(Path.Combine("..", "Pictures", "out_pluscol3.bmp"));
        Image out_oneline1 = Image.FromFile(Path.Combine("..", "Pictures", "out_oneline1.bmp"));
        Image out_subline1 = Image.FromFile(Path.Combine("..", "Pictures", "out_subline1.bmp"));
        Image out_subline3 = Image.FromFile(Path.Combine("..", "Pictures", "out_subline3.bmp"));

        Image out_minuscol1 = Image.FromFile(Path.Combine("..", "Pictures", "out_minuscol1.bmp"));
        Image out_minuscol2 = Image.FromFile(Path.Combine("..", "Pictures", "out_minuscol2.bmp"));
        Image out_minuscol3 = Image.FromFile(Path.Combine("..", "Pictures", "out_minuscol3.bmp"));

        static int  indexRow = 1;
        static int  capMenu = 0;
        static int indexOld = -1;
        static int indexCap1Last = -1;
        static int colA = HTKKFile.ColumnLettersToIndex("B");
        static int colB = HTKKFile.ColumnLettersToIndex("C");
        static int colC = HTKKFile.ColumnLettersToIndex("D");
        static int colD = HTKKFile.ColumnLettersToIndex("E");
        static int colE = HTKKFile.ColumnLettersToIndex("F"); 
        static int colF = HTKKFile.ColumnLettersToIndex("G");
        static int colG = HTKKFile.ColumnLettersToIndex("H");
        static int colH = HTKKFile.ColumnLettersToIndex("I");
        private void frmHTKKSystems_Load(object sender, EventArgs e)
        {
			this.colorBG = Color.FromArgb(244, 238, 202);
            FarPoint.Win.ComplexBorderSide sd = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None);
            sd = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, this.colorBG);
            boder = new FarPoint.Win.ComplexBorder(sd, sd, sd, sd);
            this.Text = "Hỗ trợ kê khai thuế -  Phiên bản " + WinSettings.VersionApp;
            lblTitle_Version_bg.Text = "Phiên bản " + WinSettings.VersionApp;

            panelPeriod.Size = new Size(1, 1);
            panelPeriod.Location = new Point(this.Width, this.Height);

            WinSettings.XmlMessage.LoadXml(HTKKFile.LoadFile("Message.xml"));
            toolStripStatusMST.Text = WinSettings.HTKKHeaderInfo.mst + " : " + WinSettings.HTKKHeaderInfo.tenNNT.Replace("&","&&");
            int w = (this.Width - toolStripStatusfooter.Width)/2;
            toolStripStatusfooter.Margin = new Padding(w, 3, 0, 2);
            this.curMouse = Cursor.Current;
            LoadMenu();
            WinSettings.myHTKKSystems = this;

        }
        private void LoadMenu()
        {
            winSpMenu.EditModePermanent = true;
            winSpMenu.AllowCellOverflow = false;
            GridLine horzGridLine = new GridLine(GridLineType.None, Color.Empty);
            GridLine vertGridLine = new GridLine(GridLineType.None, Color.Empty);
            winSpMenu.Sheets[0].HorizontalGridLine = horzGridLine;
            winSpMenu.Sheets[0].VerticalGridLine = vertGridLine;
			
            winSpMenu.Sheets[0].RowHeader.Visible = false;
            winSpMenu.Sheets[0].ColumnHeader.Visible= false;

            winSpMenu.AllowEditOverflow = true;
            winSpMenu.AllowColumnMove = false;
            winSpMenu.AllowRowMove = false;
            winSpMenu.AllowDragDrop = false;
            winSpMenu.AllowSheetMove = false;
            winSpMenu.EditModeReplace = false;
            winSpMenu.RowSplitBoxPolicy = FarPoint.Win.Spread.SplitBoxPolicy.Never;

            winSpMenu.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.Always;
            winSpMenu.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            winSpMenu.FocusRenderer = null;

            winSpMenu.Sheets[0].GrayAreaBackColor = this.colorBG;

            XmlNodeList listMenus = WinSettings.xmlDocMenu.GetElementsByTagName("Menu");
            XmlNode node;

            foreach (var varMenu in listMenus)
            {
              
                node =(XmlNode)varMenu;
                AddNode(node.Attributes["ParentID"].Value
                 , node.Attributes["ID"].Value
                 , node.Attributes["Caption"].Value
                 ,node.Attributes["Icon"].Value
                 , node.Attributes["PopID"].Value);
                
            }
            winSpMenu.Cursor = this.curMouse;
            ExpandMenu(WinSettings.treeIndex);
            GeneralCellType gActive = new GeneralCellType();
            gActive.BackgroundImage = new FarPoint.Win.Picture( out_pluscol1, FarPoint.Win.RenderStyle.Centered);
            gActive.CancelEditing();
            winSpMenu.Sheets[0].Cells[0, colA-1].CellType = gActive;

            GeneralCellType gUnActive = new GeneralCellType();
            gUnActive.BackgroundImage = new FarPoint.Win.Picture( out_pluscol3, FarPoint.Win.RenderStyle.Centered);
            gUnActive.CancelEditing();
            winSpMenu.Sheets[0].Cells[indexCap1Last, colA - 1].CellType = gUnActive;

            GeneralCellType gUnActive1 = new GeneralCellType();
            gUnActive1.BackgroundImage = new FarPoint.Win.Picture( out_oneline1, FarPoint.Win.RenderStyle.Centered);
            gUnActive1.CancelEditing();
            winSpMenu.Sheets[0].Cells[winSpMenu.Sheets[0].Rows.Count - 1, colA - 1].CellType = gUnActive1;
            winSpMenu.Sheets[0].Cells[winSpMenu.Sheets[0].Rows.Count - 1, colB - 1].CellType = gUnActive1;
            winSpMenu.Sheets[0].SetActiveCell(0, colH - 1);
        }
        private void AddNode(string parentNode, 
                             string nodeValue, 
                             string nodeText, 
                             string ImageURL, string PopID)
        {
            try
            {
                //Tinh vi tri mo ta the cap 1 mac dinh
                if (WinSettings.treeIndex == -1 && nodeValue == "01")
                    WinSettings.treeIndex = indexRow -1 ; //de tinh vi tri ban ghi nen phai tru 1


                //Tinh vi tri cuoi cung cua the cap 1
                if (indexCap1Last == -1 && nodeValue == "102")
                    indexCap1Last = indexRow - 1; //de tinh vi tri ban ghi nen phai tru 1


                winSpMenu.Sheets[0].Rows.Count = indexRow;

                winSpMenu.Sheets[0].Cells[indexRow - 1, 0].BackColor = this.colorBG;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colA - 1].BackColor = this.colorBG;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colB - 1].BackColor = this.colorBG;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colC - 1].BackColor = this.colorBG;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colD - 1].BackColor = this.colorBG;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colE - 1].BackColor = this.colorBG;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colF - 1].BackColor = this.colorBG;

                winSpMenu.Sheets[0].Cells[indexRow - 1, 0].Border = this.boder;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colA - 1].Border = this.boder;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colB - 1].Border = this.boder;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colC - 1].Border = this.boder;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colD - 1].Border = this.boder;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colE - 1].Border = this.boder;
                winSpMenu.Sheets[0].Cells[indexRow - 1, colF - 1].Border = this.boder;

                var cell = new GeneralCellType();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                //Neu ko la con cua ai het
                Image i1;
                if (HTKKFormater.isNullString(parentNode) && cell != null)
                {
                    cell = new GeneralCellType();
                    if (indexRow == 1)
                        i1 = out_pluscol1;
                    else
                        i1 = out_pluscol2;

                    cell.BackgroundImage = new FarPoint.Win.Picture( i1, FarPoint.Win.RenderStyle.Centered);
                    cell.CancelEditing();
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colA - 1].CellType = cell;

                    cell = new GeneralCellType();
                    if (ImageURL != "" && File.Exists(ImageURL))
                    {
                        cell.BackgroundImage = new FarPoint.Win.Picture(System.Drawing.Image.FromFile(ImageURL),  FarPoint.Win.RenderStyle.Centered);
                        cell.CancelEditing();
                    }
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colB - 1].CellType = cell;

                    winSpMenu.Sheets[0].Cells[indexRow - 1, colC - 1].ColumnSpan = 2;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colC - 1].Value = nodeText;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colC - 1].Font = new Font(new FontFamily("Tahoma"),
                                                                                             8,
                                                                                             FontStyle.Bold);
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colE - 1].Value = nodeValue;

                    winSpMenu.Sheets[0].Cells[indexRow - 1, colF - 1].Value = 1;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colG - 1].Value = parentNode;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colH - 1].Value = PopID;

                    winSpMenu.Sheets[0].Rows[indexRow - 1].Locked = true;
                    indexRow++;
                }
                //Neu la node con cap 1
                else if (nodeValue.IndexOf("_") > -1 && !HTKKFormater.isNullString(parentNode))
                {
                    cell = new GeneralCellType();
                    if (indexRow == 1)
                        i1 = out_subline1;
                    else
                        i1 = out_subline1;

                    cell.BackgroundImage = new FarPoint.Win.Picture( i1, FarPoint.Win.RenderStyle.Centered);
                    cell.CancelEditing();
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colA - 1].CellType = cell;

                    cell = new GeneralCellType();
                    i1 = out_pluscol2;

                    if (indexRow == 1)
                    {
                        i1 = out_pluscol1;
                    }

                    if (!HTKKFormater.isNullString(PopID))
                    {
                        i1 = out_subline3;
                    }

                    cell.BackgroundImage = new FarPoint.Win.Picture( i1, FarPoint.Win.RenderStyle.Centered, this.colorBG);
                    cell.CancelEditing();
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colB - 1].CellType = cell;

                    cell = new GeneralCellType();
                    if (ImageURL != "" && File.Exists(ImageURL))
                    {
                        cell.BackgroundImage = new FarPoint.Win.Picture(System.Drawing.Image.FromFile(ImageURL), FarPoint.Win.RenderStyle.Centered);
                        cell.CancelEditing();
                    }
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colC - 1].CellType = cell;

                    winSpMenu.Sheets[0].Cells[indexRow - 1, colD - 1].Value = nodeText;
                    if (!HTKKFormater.isNullString(PopID))
                        winSpMenu.Sheets[0].Cells[indexRow - 1, colD - 1].Font = new Font(new FontFamily("Tahoma"),
                                                                                              8);
                    else
                        winSpMenu.Sheets[0].Cells[indexRow - 1, colD - 1].Font = new Font(new FontFamily("Tahoma"),
                                                                                              8,
                                                                                              FontStyle.Bold);
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colE - 1].Value = nodeValue;

                    winSpMenu.Sheets[0].Cells[indexRow - 1, colF - 1].Value = 2;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colG - 1].Value = parentNode;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colH - 1].Value = PopID;

                    winSpMenu.Sheets[0].Rows[indexRow - 1].Locked = true;
                    indexRow++;
                }
                //Neu xem được file phát sinh từ máy khác
                else if (!HTKKFormater.isNullString(PopID))
                {
                    cell = new GeneralCellType();
                    if (indexRow == 1)
                        i1 = out_subline1;
                    else
                        i1 = out_subline1;

                    cell.BackgroundImage = new FarPoint.Win.Picture( i1, FarPoint.Win.RenderStyle.Centered);
                    cell.CancelEditing();
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colA - 1].CellType = cell;

                    cell = new GeneralCellType();
                    if(indexRow == 1)
                        i1 = out_subline1;
                    else
                        i1 = out_subline3;

                    cell.BackgroundImage = new FarPoint.Win.Picture( i1, FarPoint.Win.RenderStyle.Centered);
                    cell.CancelEditing();
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colB - 1].CellType = cell;

                    winSpMenu.Sheets[0].Cells[indexRow - 1, colC - 1].ColumnSpan = 2;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colC - 1].Value = nodeText;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colC - 1].Font = new Font(new FontFamily("Tahoma"),
                                                                                          8);
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colE - 1].Value = nodeValue;

                    winSpMenu.Sheets[0].Cells[indexRow - 1, colF - 1].Value = 3;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colG - 1].Value = parentNode;
                    winSpMenu.Sheets[0].Cells[indexRow - 1, colH - 1].Value = PopID;

                    winSpMenu.Sheets[0].Rows[indexRow - 1].Locked = true;
                    if ("I5~K1~K6~K8~K9~M7~N1~N9~"
                                .IndexOf(nodeValue) >= 0)
                    {
                        winSpMenu.Sheets[0].Rows[indexRow - 1].Height = 0;
                    }
                    indexRow++;
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }


        }
        private void trvMenu_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {

        }
        private void form_DoWorkBackup(ProgressForm sender, DoWorkEventArgs e)
        {
            bool cancelled = (bool)e.Argument;
            WinDoWorkEvent.WinDoWorkBackup(fileSelect);
        }
        private void form_DoWorkRestore(ProgressForm sender, DoWorkEventArgs e)
        {
            bool cancelled = (bool)e.Argument;
            WinDoWorkEvent.WinDoWorkRestore(fileSelect);
        }
        private void form_DoWorkConvert(ProgressForm sender, DoWorkEventArgs e)
        {
            bool cancelled = (bool)e.Argument;

            // Do not access the form's BackgroundWorker reference directly.
            // Instead, use the reference provided by the sender parameter.
            WinDoWorkEvent.WinDoWorkConvert(fileSelect);
        }

        public void LoadListMessage()
        { 
            XmlDocument xmlMessage = new XmlDocument();
            xmlMessage.Load(Application.StartupPath + "\\Message.xml");
            xmlMessage = null;
        }

        #region Hàm xử lý bên spread

        public void ExpandMenu(int indexMenu)
        {
            try
            {
                if (indexMenu == -1)
                    return;

                String pMenuID = winSpMenu.Sheets[0].Cells[indexMenu, colG - 1].Text;
                String currMenuID = winSpMenu.Sheets[0].Cells[indexMenu, colE - 1].Text; ;


                for (int i = 0; i < winSpMenu.Sheets[0].RowCount; i++)
                {
                    String sNodeParentID = winSpMenu.Sheets[0].Cells[i, colG - 1].Text;
                    String sNodeValue = winSpMenu.Sheets[0].Cells[i, colE - 1].Text;
                    if (HTKKFormater.isNullString(sNodeValue))
                        continue;
                   
                    if (pMenuID == sNodeParentID || pMenuID == sNodeValue || currMenuID == sNodeParentID)
                    {
                        winSpMenu.Sheets[0].Rows[i].Visible = true;
                    }
                    else
                    {
                        String Level = winSpMenu.Sheets[0].Cells[i, colF - 1].Text;
                        String strP = winSpMenu.Sheets[0].Cells[i, colH - 1].Text;

                        if (Level != "1" && !HTKKFormater.isNullString(strP))
                            winSpMenu.Sheets[0].Rows[i].Visible = false;
                    }
                    if (pMenuID == sNodeValue)
                    {
                        ExpandMenu(i); //De quy mo thu muc con
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }



        private void ChildFormClosed(object sender, FormClosedEventArgs e)
        {
            FormProcess.ReLoadfrmSystems();
        }

        private void ShowBangKe(String sFileName)
        {
            try
            {
                String SFullName = System.IO.Path.GetTempPath() + sFileName;

                File.Copy(HTKKConfig.INTERFACE_TEMPLATES + @"\excel\"+ sFileName, SFullName, true);
                HTKKFile.OpenFile(SFullName);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                frmMessage frmThongbao = new frmMessage("0433", "3", "", "Thông báo");
                frmThongbao.ShowDialog();
            }
        }
        private void frmHTKKSystems_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Exit();
        }

        private void winSpMenu_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (cellsOld != null)
                {
                    winSpMenu.Sheets[0].Cells[cellsOld.Row, colD - 1].Border = this.boder;
                    winSpMenu.Sheets[0].Cells[cellsOld.Row, colC - 1].Border = this.boder;
                }

                winSpMenu.SetCursor(CursorType.Default, this.curMouse);
                winSpMenu.SetCursor(CursorType.MouseOver, this.curMouse);
                CellRange cellFocus = winSpMenu.GetCellFromPixel(0, 0, e.X, e.Y);
                if (cellFocus != null && cellFocus.Row >= 0 && cellFocus.Row <= winSpMenu.Sheets[0].RowCount)
                {
                    winSpMenu.Sheets[0].Rows[cellFocus.Row].Font = new Font(new FontFamily("Tahoma"),
                                                                                  8);
                    Color mycolor = new Color();
                    mycolor = Color.FromArgb(168, 9, 13);
                    String sLevel = winSpMenu.Sheets[0].Cells[cellFocus.Row, colF - 1].Text;
                    String sPopID = winSpMenu.Sheets[0].Cells[cellFocus.Row, colH - 1].Text;
                    FarPoint.Win.ComplexBorderSide sds = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.Solid, mycolor);
                    FarPoint.Win.ComplexBorder _cbrs;
                    if (sLevel == "1")
                    {
                        sds = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, mycolor);
                        _cbrs = new FarPoint.Win.ComplexBorder(null, sds, null, sds);
                        winSpMenu.Sheets[0].Cells[cellFocus.Row, colD - 1].Border = _cbrs;
                        winSpMenu.Sheets[0].Cells[cellFocus.Row, colC - 1].Border = _cbrs;
                    }
                    else if (sLevel == "2" && HTKKFormater.isNullString(sPopID))
                    {
                        sds = new FarPoint.Win.ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None, mycolor);
                        _cbrs = new FarPoint.Win.ComplexBorder(null, sds, null, sds);
                        winSpMenu.Sheets[0].Cells[cellFocus.Row, colD - 1].Border = _cbrs;

                    }
                    else
                    {
                        _cbrs = new FarPoint.Win.ComplexBorder(null, sds, null, sds);
                        winSpMenu.Sheets[0].Cells[cellFocus.Row, colD - 1].Border = _cbrs;
                        winSpMenu.Sheets[0].Cells[cellFocus.Row, colC - 1].Border = _cbrs;
                    }
                    cellsOld = cellFocus;



                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        private void winSpMenu_MouseHover(object sender, EventArgs e)
        {
            try
            {
                Cursor curMouse33 = Cursor.Current;
                winSpMenu.SetCursor(CursorType.Default, this.curMouse);

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void winSpMenu_MouseDown(object sender, MouseEventArgs e)
        {

        }
        private void winSpMenu_CellClick(object sender, CellClickEventArgs e)
        {
            try
            {
                if (e.Row > winSpMenu.Sheets[0].RowCount || e.Column > winSpMenu.Sheets[0].ColumnCount || e.Row < 0 || e.Column < 0)
                    return;
				
                GeneralCellType g = new GeneralCellType();
                Image i;
                String sLevel = "";
                String sPopID = "";
                if (indexOld != -1 && indexOld != e.Row)
                {
                    if (indexOld == 0)
                    {
                        g = new GeneralCellType();
                        i = out_pluscol1;
                        g.BackgroundImage = new FarPoint.Win.Picture( i, FarPoint.Win.RenderStyle.Centered);
                        g.CancelEditing();
                        winSpMenu.Sheets[0].Cells[0, colA - 1].CellType = g;
                    }
                    else if (indexOld == indexCap1Last)
                    {
                        g = new GeneralCellType();
                        i = out_pluscol3;
                        g.BackgroundImage = new FarPoint.Win.Picture( i, FarPoint.Win.RenderStyle.Centered);
                        g.CancelEditing();
                        winSpMenu.Sheets[0].Cells[indexCap1Last, colA - 1].CellType = g;
                    }
                    else
                    {
                        g = new GeneralCellType();
                        sLevel = winSpMenu.Sheets[0].Cells[indexOld, colF - 1].Text;
                        sPopID = winSpMenu.Sheets[0].Cells[indexOld, colH - 1].Text;
                        if (sLevel == "1")
                        {
                            i = out_pluscol2;
                            g.BackgroundImage = new FarPoint.Win.Picture( i, FarPoint.Win.RenderStyle.Centered);
                            g.CancelEditing();
                            winSpMenu.Sheets[0].Cells[indexOld, colA - 1].CellType = g;
                        }
                        if (sLevel == "2" && HTKKFormater.isNullString(sPopID))
                        {
                            i = out_pluscol2;

                            g.BackgroundImage = new FarPoint.Win.Picture( i, FarPoint.Win.RenderStyle.Centered);
                            g.CancelEditing();
                            winSpMenu.Sheets[0].Cells[indexOld, colB - 1].CellType = g;
                        }
                    }
                }
                g = new GeneralCellType();
                sLevel = winSpMenu.Sheets[0].Cells[e.Row, colF - 1].Text;
                sPopID = winSpMenu.Sheets[0].Cells[e.Row, colH - 1].Text;
                if (e.Row == 0)
                {
                    g = new GeneralCellType();
                    i = out_minuscol1;
                    g.BackgroundImage = new FarPoint.Win.Picture( i, FarPoint.Win.RenderStyle.Centered);
                    g.CancelEditing();
                    winSpMenu.Sheets[0].Cells[0, colA - 1].CellType = g;
                }
                else if (e.Row == indexCap1Last)
                {
                    g = new GeneralCellType();
                    i = out_minuscol3;
                    g.BackgroundImage = new FarPoint.Win.Picture( i, FarPoint.Win.RenderStyle.Centered);
                    g.CancelEditing();
                    winSpMenu.Sheets[0].Cells[indexCap1Last, colA - 1].CellType = g;
                }
                else
                {
                    if (sLevel == "1")
                    {
                        i = out_minuscol2;
                        g.BackgroundImage = new FarPoint.Win.Picture( i, FarPoint.Win.RenderStyle.Centered);
                        g.CancelEditing();
                        winSpMenu.Sheets[0].Cells[e.Row, colA - 1].CellType = g;
                    }
                    if (sLevel == "2" && HTKKFormater.isNullString(sPopID))
                    {
                        i = out_minuscol2;
                        g.BackgroundImage = new FarPoint.Win.Picture( i, FarPoint.Win.RenderStyle.Centered);
                        g.CancelEditing();
                        winSpMenu.Sheets[0].Cells[e.Row, colB - 1].CellType = g;
                    }


                }
                indexOld = e.Row;

                String MenuID = winSpMenu.Sheets[0].Cells[e.Row, colE - 1].Text;
               
                WinSettings.treeIndex = e.Row;
                ExpandMenu(WinSettings.treeIndex);

                XmlNodeList xmlSelectedNodes = WinSettings.xmlDocMenu.SelectNodes("/Root/Menu[@ID='" + MenuID + "']");
                WinSettings.xmlMenuNode = xmlSelectedNodes[0];
                WinSettings.MenuID = MenuID;
                WinSettings.TTPeriodInfo.VersionXML=
                        WinSettings.ToKhaiInfo.VersionXML = WinSettings.xmlMenuNode.Attributes["VersionXML"] == null ? "" : WinSettings.xmlMenuNode.Attributes["VersionXML"].Value;
                WinSettings.ToKhaiInfo.VersionKBSXML = WinSettings.xmlMenuNode.Attributes["VersionKHBS"] == null ? "" : WinSettings.xmlMenuNode.Attributes["VersionKHBS"].Value;
             
                //kiem tra thong tin nnt
                if (!GeneralFunctions.CheckThongTinNNT(WinSettings.HTKKHeaderInfo) && WinSettings.MenuID.IndexOf("_") < 0 && WinSettings.MenuID.Length == 2)
                {
                    frmMessage frmThongbao = new frmMessage("0450", "3", "1",
                                                                "Thông báo");

                    frmThongbao.ShowDialog();
                    return;
                }
                this.frmChild = new Control();
                this.formName = "";

                switch (WinSettings.MenuID)
                {
                    case "100_4":
                        Application.Exit();
                        break;
                    case "100_5":
                        WinSettings.chuyenMSTKhac = true;
                        this.Hide();
                        HTKK.Forms.frmFormStart frmStart = new HTKK.Forms.frmFormStart() ;
                        frmStart.Show();
                        break;
                    case "100_1":
                        Functions.ResetInfo(WinSettings.DicSheet, WinSettings.TTPeriodInfo, WinSettings.ToKhaiInfo);

                        WinSettings.InstanceClass = WinDoWorkEvent.GetInstance(WinSettings.xmlMenuNode.Attributes["Class"].Value.ToString());
                        WinSettings.ToKhaiInfo = WinFnProcess.GetToKhaiInfo(WinSettings.xmlMenuNode, WinSettings.TTPeriodInfo);


                        frmWinToKhai frmToKhai = new frmWinToKhai(WinSettings.xmlMenuNode);                        
                        frmToKhai.Text = HTKKFile.GetMessage("0436");
                        this.Hide();
                        frmToKhai.ShowDialog();
                        break;
                    case "100_7":
                        frmRegistrationCatalogues form03TKD = new frmRegistrationCatalogues(WinSettings.xmlMenuNode);
                        this.Hide();
                        form03TKD.ShowDialog();
                        break;
                    case "100_13":
                        frmRegistrationCatalogues mau05 = new frmRegistrationCatalogues(WinSettings.xmlMenuNode);
                        this.Hide();
                        mau05.ShowDialog();
                        break;
                    case "100_14":
                        frmRegistrationCatalogues tkTX = new frmRegistrationCatalogues(WinSettings.xmlMenuNode);
                        this.Hide();
                        tkTX.ShowDialog();
                        break;
                    case "100_15":
                        frmRegistrationCatalogues cctk01TX = new frmRegistrationCatalogues(WinSettings.xmlMenuNode);
                        this.Hide();
                        cctk01TX.ShowDialog();
                        break;
                    case "100_9":
                        frmRegistrationCatalogues gnCNGNN = new frmRegistrationCatalogues(WinSettings.xmlMenuNode);
                        this.Hide();
                        gnCNGNN.ShowDialog();
                        break;
                    case "100_10":
                        frmRegistrationCatalogues dangkydoitvgnn = new frmRegistrationCatalogues(WinSettings.xmlMenuNode);
                        this.Hide();
                        dangkydoitvgnn.ShowDialog();
                        break;
                    case "104":
                        frmControl = new frmTraCuuToKhai(WinSettings.xmlMenuNode);
                        AddControl(this.frmControl);
                        this.formName = this.frmControl.Name;
                        break;
                    case "100_2":
                        #region Backup

                        SaveFileDialog fileDialog = new SaveFileDialog();

                        fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        fileDialog.Title = "Nhập tên file để sao lưu";
                        fileDialog.DefaultExt = "zip";
                        fileDialog.Filter = "zip files|*.zip";
                        fileDialog.FileName = "Backup_" + DateTime.Now.ToString("yyyy_MM_dd_HHmmssfff") + ".zip";


                        DialogResult result = fileDialog.ShowDialog();

                        if (result == DialogResult.OK)
                        {
                            fileSelect = fileDialog.FileName;
                            ProgressForm form = new ProgressForm("Đang sao lưu dữ liệu...");
                            form.Argument = false;
                            form.DoWork += new ProgressForm.DoWorkEventHandler(form_DoWorkBackup);
                            WinSpreadProcess.StartForm(form);
                        }

                        #endregion
                        break;
                    case "100_3":
                        #region Phuc hoi

                        OpenFileDialog fileDialog1 = new OpenFileDialog();

                        fileDialog1.DefaultExt = "zip";
                        fileDialog1.Filter = "Zip file (*.zip)|*.zip";
                        fileDialog1.AddExtension = true;
                        fileDialog1.RestoreDirectory = true;
                        fileDialog1.Title = "Chọn file phục hồi dữ liệu?";


                        DialogResult result1 = fileDialog1.ShowDialog();

                        if (result1 == DialogResult.OK)
                        {
                            fileSelect = fileDialog1.FileName;
                            ProgressForm form = new ProgressForm("Đang phục hồi dữ liệu...");
                            form.Argument = false;
                            form.DoWork += new ProgressForm.DoWorkEventHandler(form_DoWorkRestore);
                            WinSpreadProcess.StartForm(form);
                        }

                        #endregion
                        break;
                    case "100_11":
                        frmControl = new frmConfigUpdate();
                        AddControl(this.frmControl);
                        break;
                    case "100_12":
                        #region Convert data

                        OpenFileDialog fileDialog2 = new OpenFileDialog();

                        fileDialog2.DefaultExt = "zip";
                        fileDialog2.Filter = "Zip file (*.zip)|*.zip";
                        fileDialog2.AddExtension = true;
                        fileDialog2.RestoreDirectory = true;
                        fileDialog2.Title = "Đường dẫn đến file sao lưu";


                        DialogResult result2 = fileDialog2.ShowDialog();


                        if (result2 == DialogResult.OK)
                        {
                            fileSelect = fileDialog2.FileName;
                            ProgressForm form = new ProgressForm("Đang phục hồi dữ liệu...");
                            form.Argument = false;
                            form.DoWork += new ProgressForm.DoWorkEventHandler(form_DoWorkConvert);
                            WinSpreadProcess.StartForm(form);
                        }
                        #endregion
                        break;
                    case "102_2":
                        if (File.Exists(Application.StartupPath + @"\" + "HTKK.chm"))
                        {
                            HTKKFile.OpenFile(Application.StartupPath + @"\" + "HTKK.chm");
                        }
                        else
                        {
                            MessageBox.Show("Không tìm thấy file !");
                        }
                        break;
                    case "102_3":
                        ShowBangKe("Bang_Ke_01NTNN.xls");//cac tổ chức khác
                        break;
                    case "102_4":
                        ShowBangKe("Bang_Ke_05_1_QTT.xls");
                        break;
                    case "102_5":
                        ShowBangKe("Bang_Ke_05_2_QTT.xls");
                        break;
                    case "102_6":
                        ShowBangKe("Bang_Ke_05_3_QTT.xls");
                        break;
                    case "102_21":
                        ShowBangKe("Bang_Ke_05DS.xls");//bảng kê 05/DS
                        break;
                    case "102_7":
                        ShowBangKe("Bang_Ke_01_1_XSBHDC.xls");//xổ số
                        break;
                    case "102_9":
                        ShowBangKe("Bang_Ke_16TH_DangKyCapMa.xls");
                        break;
                    case "102_10":
                        ShowBangKe("Bao_Cao_BC26_AC.xls");
                        break;
                    case "102_11":
                        ShowBangKe("Bangke_BC26_Mau_3_10.xls");
                        break;
                    case "102_12":
                        ShowBangKe("Bangke_BC26_Mau_3_12.xls");
                        break;
                    case "102_22":
                        ShowBangKe("Bao_Cao_01BC_SDHD_CNKD.xls");
                        break;
                    case "102_23":
                        ShowBangKe("Bao_Cao_BC26_AC_BLP.xls");
                        break;
                    case "102_13":
                        ShowBangKe("PL_01_7GTGT_TT154_MaSoThue.xls");
                        break;
                    case "102_14":
                        ShowBangKe("PL_02MT_GTGT_TT140_MaSoThue.xls");
                        break;
                    case "102_15":
                        ShowBangKe("PL_02GH_GTGT_TT16_MaSoThue.xls");
                        break;
                    case "102_16":
                        ShowBangKe("PL_01GH_TNDN_TT16_MaSoThue.xls");
                        break;
                    case "102_17":
                        ShowBangKe("BKGiaHan_TT170_MaSoThue.doc");
                        break;
                    case "102_18":
                        ShowBangKe("PL_01MGT_TNDN_TT140_MaSoThue.xls");
                        break;
                    case "102_19":
                        ShowBangKe("PL_01_TNDN_TT199_MaSoThue.xls");
                        break;
                    case "102_20":
                        ShowBangKe("PL_25MGT_TNCN_TT154_MaSoThue.xls");
                        break;
                    case "102_24":
                        ShowBangKe("bangkekhautru_01TTDB.xls");
                        break;
                    case "102_25":
                        ShowBangKe("Bangke_01TBAC.xls");
                        break;
                    case "102_26":
                        ShowBangKe("Bangke_01TBAC_BLP.xls");
                        break;
                    case "102_27":
                        ShowBangKe("Bangke_03_7.xls");
                        break;
                    case "102_28":
                      ShowBangKe("Bangke_01BCAC.xls");
                        break;
                    case "102_29":
                        ShowBangKe("Bangke_01BCAC_BLP.xls");
                        break;
                    case "102_30":
                        ShowBangKe("Bang_Ke_05DK_TH.xls");
                       break;
                    case "104_1":
                        HTKK.Forms.frmHoTroKeKhai frmHoTroHD1 = new HTKK.Forms.frmHoTroKeKhai();
                        frmHoTroHD1.ShowDialog();
                        break;
                    case "104_2":
                        WinDoWorkEvent.WinDoWorkSignXml();
                        break;
                    default:
                        XmlNodeList xmlListChild = WinSettings.xmlDocMenu.SelectNodes("/Root/Menu[@ParentID='" + WinSettings.MenuID + "']");
                        if (xmlListChild.Count == 0)
                        {
                            frmControl = new frmHTKKPeriod(this, WinSettings.xmlMenuNode, 0);
                            panelPeriod.BorderStyle = BorderStyle.FixedSingle;
                            AddControl(this.frmControl);
                        }
                        break;
                }


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        #endregion
        /// <summary>
        /// Sự kiện cho StatusStrip
        /// </summary>
        private void statusStrip1_Resize(object sender, EventArgs e)
        {
            int w = (this.Width - toolStripStatusfooter.Width) / 2;
            toolStripStatusfooter.Margin = new Padding(w, 3, 0, 2);
            ResizeForm(panelPeriod, frmControl);
        }
        /// <summary>
        /// Ham them control vao frm
        /// </summary>
        /// <param name="obj"></param>
        public void AddControl(Form obj)
        {
                try
                {
                    FormProcess.BeginControlUpdate(this);
                    this.panelMenu.Visible = false;
                    panelPeriod.Controls.Clear();
                    panelPeriod.Visible = true;
                    obj.TopLevel = false;
                    obj.FormBorderStyle = FormBorderStyle.None;
                    obj.FormClosed += new FormClosedEventHandler(ChildFormClosed);
                    obj.Show();
                    panelPeriod.Controls.AddRange(new System.Windows.Forms.Control[] { obj });
                    panelPeriod.Width = obj.Width;
                    panelPeriod.Height = obj.Height;
                    obj.Dock = DockStyle.Fill;
                    ResizeForm(panelPeriod, obj);
                    FormProcess.EndControlUpdate(this);
                }
                catch (Exception)
                {
                }
        }
        private void getListControl(List<Control> listCtl, Control pControl)
        {
            try
            {
                if (pControl.HasChildren)
                {
                    foreach (Control c in pControl.Controls)
                    {
                        getListControl(listCtl, c);
                    }
                }
                if (pControl.Visible)
                    listCtl.Add(pControl);

            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Ham thay doi size cua user control
        /// </summary>
        /// <param name="control"></param>
        /// <param name="obj"></param>
        public void ResizeForm(Control control, Form obj)
        {
            try
            {
                int x = (this.Width - obj.Width) / 2;
                int y = (this.Height - obj.Height) / 2;
                control.Location = new Point(x, y);


            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }


        private void frmHTKKSystems_Resize(object sender, EventArgs e)
        {
            try
            {
                int hStatusstrip = statusStrip.Height;
                int hStatusstrip1 = this.statusStrip1.Height;
                panelMenu.Height = this.Height - hStatusstrip - hStatusstrip1 - 2;
                winSpMenu.Height = this.Height - hStatusstrip - hStatusstrip1 - 2;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

    }
}
