/*
 * Lists the declarations the program supports, read from the menu tree in WinSettings.xmlDocMenu,
 * with their group, caption, version and validity dates. Each row's Tag keeps its menu node, so
 * selecting a row shows the full name and form description below the list.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TAX.HTKK.Utilities.Core;

namespace HTKK.Forms
{
    /// <summary>
    /// Hỗ trợ kê khai (menu 104_1, mở bằng ShowDialog từ màn hình chính): các tờ khai chương trình hỗ trợ, đọc từ cây
    /// chức năng (WinSettings.xmlDocMenu): nhóm, tên tờ khai, phiên bản và thời gian hiệu lực của từng mẫu; chọn một dòng
    /// để xem tên đầy đủ và mô tả biểu mẫu. Nút Đóng trở về màn hình chính.
    /// </summary>
    public class frmHoTroKeKhai : Form
    {
        private ListView lvToKhai;
        private ColumnHeader colNhom;
        private ColumnHeader colToKhai;
        private ColumnHeader colPhienBan;
        private ColumnHeader colTuNgay;
        private ColumnHeader colDenNgay;
        private Label lblMoTa;
        private Button btnDong;

        public frmHoTroKeKhai()
        {
            InitializeComponent();
        }

        private void frmHoTroKeKhai_Load(object sender, EventArgs e)
        {
            try
            {
                foreach (XmlNode node in WinSettings.xmlDocMenu.SelectNodes("/Root/Menu"))
                {
                    // Tờ khai trên cây chức năng (như AddNode): có ParentID, có PopID, ID không có "_"
                    string id = GetAttribute(node, "ID");
                    if (id.IndexOf("_") >= 0 || GetAttribute(node, "ParentID") == "" || GetAttribute(node, "PopID") == "")
                        continue;
                    // The group is the parent menu node's Caption; a parent that is not found
                    // gives an empty group.
                    XmlNode parent = WinSettings.xmlDocMenu.SelectSingleNode("/Root/Menu[@ID='" + GetAttribute(node, "ParentID") + "']");
                    string nhom = parent == null ? "" : GetAttribute(parent, "Caption");
                    XmlNodeList validities = node.SelectNodes("Validity");
                    // A declaration with no Validity child still gets one row with empty dates;
                    // one with several gets one row per period, so two periods give two rows.
                    if (validities.Count == 0)
                        AddItem(node, nhom, "", "");
                    foreach (XmlNode validity in validities)
                        AddItem(node, nhom, GetAttribute(validity, "StartDate"), GetAttribute(validity, "EndDate"));
                }
                // Selecting the first row raises SelectedIndexChanged, which fills the description
                // label.
                if (lvToKhai.Items.Count > 0)
                    lvToKhai.Items[0].Selected = true;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        private void AddItem(XmlNode node, string nhom, string tuNgay, string denNgay)
        {
            // Values follow the column order: group, caption, VersionXML, start, end.
            ListViewItem item = new ListViewItem(new string[] { nhom, GetAttribute(node, "Caption"), GetAttribute(node, "VersionXML"), tuNgay, denNgay });
            item.Tag = node;
            lvToKhai.Items.Add(item);
        }

        private static string GetAttribute(XmlNode node, string name)
        {
            // Missing attributes read as an empty string, never null.
            return node.Attributes[name] == null ? "" : node.Attributes[name].Value;
        }

        private void lvToKhai_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when a selection is cleared, leaving no selected item.
            if (lvToKhai.SelectedItems.Count == 0)
            {
                lblMoTa.Text = "";
                return;
            }
            XmlNode node = (XmlNode)lvToKhai.SelectedItems[0].Tag;
            string tenToKhai = GetAttribute(node, "TenToKhai");
            string moTa = GetAttribute(node, "MoTaBieuMau");
            // TenToKhai falls back to Caption, and the description goes on a second line only if
            // present; for example, Caption "A" with no description gives "A".
            lblMoTa.Text = (tenToKhai == "" ? GetAttribute(node, "Caption") : tenToKhai) + (moTa == "" ? "" : Environment.NewLine + moTa);
        }

        private void btnDong_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lvToKhai = new System.Windows.Forms.ListView();
            this.colNhom = new System.Windows.Forms.ColumnHeader();
            this.colToKhai = new System.Windows.Forms.ColumnHeader();
            this.colPhienBan = new System.Windows.Forms.ColumnHeader();
            this.colTuNgay = new System.Windows.Forms.ColumnHeader();
            this.colDenNgay = new System.Windows.Forms.ColumnHeader();
            this.lblMoTa = new System.Windows.Forms.Label();
            this.btnDong = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lvToKhai
            // 
            this.lvToKhai.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lvToKhai.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colNhom, this.colToKhai, this.colPhienBan, this.colTuNgay, this.colDenNgay });
            this.lvToKhai.FullRowSelect = true;
            this.lvToKhai.GridLines = true;
            this.lvToKhai.HideSelection = false;
            this.lvToKhai.Location = new System.Drawing.Point(8, 8);
            this.lvToKhai.MultiSelect = false;
            this.lvToKhai.Name = "lvToKhai";
            this.lvToKhai.Size = new System.Drawing.Size(668, 260);
            this.lvToKhai.TabIndex = 0;
            this.lvToKhai.View = System.Windows.Forms.View.Details;
            this.lvToKhai.SelectedIndexChanged += new System.EventHandler(this.lvToKhai_SelectedIndexChanged);
            // 
            // colNhom
            // 
            this.colNhom.Text = "Nhóm";
            this.colNhom.Width = 150;
            // 
            // colToKhai
            // 
            this.colToKhai.Text = "Tờ khai";
            this.colToKhai.Width = 290;
            // 
            // colPhienBan
            // 
            this.colPhienBan.Text = "Phiên bản";
            this.colPhienBan.Width = 70;
            // 
            // colTuNgay
            // 
            this.colTuNgay.Text = "Áp dụng từ";
            this.colTuNgay.Width = 75;
            // 
            // colDenNgay
            // 
            this.colDenNgay.Text = "Đến";
            this.colDenNgay.Width = 75;
            // 
            // lblMoTa
            // 
            this.lblMoTa.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblMoTa.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblMoTa.Location = new System.Drawing.Point(8, 276);
            this.lblMoTa.Name = "lblMoTa";
            this.lblMoTa.Size = new System.Drawing.Size(668, 44);
            this.lblMoTa.TabIndex = 1;
            // 
            // btnDong
            // 
            this.btnDong.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnDong.Location = new System.Drawing.Point(596, 330);
            this.btnDong.Name = "btnDong";
            this.btnDong.Size = new System.Drawing.Size(80, 25);
            this.btnDong.TabIndex = 2;
            this.btnDong.Text = "Đó&ng";
            this.btnDong.UseVisualStyleBackColor = true;
            this.btnDong.Click += new System.EventHandler(this.btnDong_Click);
            // 
            // frmHoTroKeKhai
            // 
            this.CancelButton = this.btnDong;
            this.ClientSize = new System.Drawing.Size(684, 363);
            this.Controls.Add(this.lvToKhai);
            this.Controls.Add(this.lblMoTa);
            this.Controls.Add(this.btnDong);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmHoTroKeKhai";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Hỗ trợ kê khai";
            this.Load += new System.EventHandler(this.frmHoTroKeKhai_Load);
            this.ResumeLayout(false);
        }
    }
}
