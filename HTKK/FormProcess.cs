/*
 * Static helpers that host forms and user controls inside container controls, search and bulk-edit
 * child controls, switch the main systems window back into view, centre a hosted form's container,
 * bracket redraws, and save a control's bounds to Config.xml. Most methods wrap their body in
 * try/catch and pass any exception to HTKKFile.Log with the method name, so callers never see a
 * failure. AddControl sizes a container to a form, centres it through ResizeForm, and brackets the
 * work with BeginControlUpdate and EndControlUpdate. ChildFormClosed reverses this by shrinking
 * the container to 1x1, parking it at its parent's bottom-right corner and hiding it, the same
 * parking ReLoadfrmSystems uses for panelPeriod.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Control;
using System.Drawing;
using System.Xml;
using System.IO;

namespace HTKK
{
    public class FormProcess
    {
        /// <summary>
        /// Load 1 Form vào Panel khác
        /// </summary>
        /// <param name="objForm"></param>
        /// <param name="panelContainer"></param>
        public static void LoadForm(Form objForm, Panel panelContainer)
        {
            try
            {
                // Clearing first leaves the new form as the panel's only child.
                panelContainer.Controls.Clear();
                // A Form must stop being top-level before it can be added to another control's
                // Controls collection.
                objForm.TopLevel = false;
                panelContainer.Controls.Add(objForm);
                objForm.FormBorderStyle = FormBorderStyle.None;

                objForm.Dock = DockStyle.Fill;
                panelContainer.Visible = true;
                objForm.Show();                
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public static void LoadControl(Control container, UserControl u)
        {
            try
            {
                container.Controls.Clear();
                u.Dock = DockStyle.Fill;
                container.Controls.Add(u);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void LoadUserControl(Control container, string controlName, object[] parameterList)
        {
            try
            {
                // The container is cleared before the type lookup, so a failed lookup leaves it
                // empty.
                container.Controls.Clear();
                //tao assembly
                Assembly asm = System.Reflection.Assembly.Load("HTKK");
                //lay tham chieu den form thong qua ten form
                System.Type ms = asm.GetType("HTKK." + controlName, true, true);
                //tao doi tuong form
                UserControl frm = (UserControl)Activator.CreateInstance(ms, parameterList);
                // Docks to the top, unlike LoadControl's Fill, so the control keeps its own
                // height.
                frm.Dock = DockStyle.Top;
                //hien thi form
                container.Controls.Add(frm);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Depth-first search that checks each child's Name (case-sensitive) before descending into
        /// it and returns the first match. For panel &gt; groupBox "g" &gt; textbox "txtA",
        /// searching "txtA" fails on "g", then finds "txtA" inside it.
        /// </summary>
        public static Control FindControl(Control parent, string ctlName)
        {
            try
            {
                foreach (Control child in parent.Controls)
                {
                    if (child.Name.Equals(ctlName)) return child;
                    Control found = FindControl(child, ctlName);
                    if (found != null) return found;
                }
                return null; // not found
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Only direct children of parent are visited, and any name containing "txt" counts, so
        /// "lbltxtNote" matches as well as "txtName".
        /// </summary>
        public static void SetReadOnlyControlTexBox(bool value, Control parent)
        {
            try
            {
                TextBox txt;
                foreach (Control ctr in parent.Controls)
                {
                    if (ctr.Name.IndexOf("txt") != -1)
                    {
                        txt = ctr as TextBox;
                        txt.ReadOnly = value;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        /// <summary>
        /// Same name filter and direct-children scope as SetReadOnlyControlTexBox, giving every
        /// matching box the same text.
        /// </summary>
        public static void SetValueControlTexBox(string value, Control parent)
        {
            try
            {
                TextBox txt;
                foreach (Control ctr in parent.Controls)
                {
                    if (ctr.Name.IndexOf("txt") != -1)
                    {
                        txt = ctr as TextBox;
                        txt.Text = value;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void ReLoadfrmSystems()
        {
            try
            {
                if (WinSettings.myWinToKhai != null) WinSettings.myWinToKhai.Visible = false;
                if (WinSettings.myHTKKSystems != null)
                {
                    // Refreshes the shared header info for the current tax code before it is shown
                    // in the status strip.
                    HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, WinSettings.HTKKHeaderInfo.mst);
                    // Doubling "&" stops the status label from reading it as a mnemonic prefix, so
                    // "A & B" displays as written.
                    WinSettings.myHTKKSystems.toolStripStatusMST.Text = WinSettings.HTKKHeaderInfo.mst + " : " + WinSettings.HTKKHeaderInfo.tenNNT.Replace("&", "&&");
                    if (WinSettings.myHTKKSystems.formName == "frmTraCuuToKhai")
                    {
                        WinSettings.myHTKKSystems.Visible = true;
                    }
                    else
                    {
                        WinSettings.myHTKKSystems.panelMenu.Visible = true;
                        WinSettings.myHTKKSystems.panelPeriod.Size = new Size(1, 1);
                        // Parks the 1x1 panel at the window's own width and height, at the
                        // bottom-right edge, before hiding it.
                        WinSettings.myHTKKSystems.panelPeriod.Location = new Point(WinSettings.myHTKKSystems.Width, WinSettings.myHTKKSystems.Height);
                        WinSettings.myHTKKSystems.panelPeriod.BorderStyle = BorderStyle.FixedSingle;
                        WinSettings.myHTKKSystems.panelPeriod.Visible = false;
                        WinSettings.myHTKKSystems.Show();
                    }
                }
                else
                {
                    // With no systems window yet, a new one is shown modally and this call blocks
                    // until it closes.
                    frmHTKKSystems myfrm = new frmHTKKSystems();
                    myfrm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Hosts form inside control, sizes control to the form's size, then centres control within
        /// its parent.
        /// </summary>
        public static void AddControl(Form form, Control control)
        {
            try
            {
                BeginControlUpdate(control);
                //Clear control truoc khi show Form.
                control.Controls.Clear();
                control.Visible = true;
                //Thiết lập Form là Top level=false để có thể show Form dưới dạng contronl
                form.TopLevel = false;
                //Thiết lập border cho control hiện thị thêm Form kê khai hóa đơn, hàng hóa
                if (control is Panel) (control as Panel).BorderStyle = BorderStyle.FixedSingle;
                //Add Form vào control
                control.Controls.AddRange(new Control[] { form });
                // The form is shown before the size copy below, so control takes the form's
                // current Width and Height.
                form.Show();
                //Gán kích thước control = kích thước Form cần hiển thị
                control.Width = form.Width;
                control.Height = form.Height;
                // Fill docking comes after the size copy; docking first would size the form to the
                // container instead.
                form.Dock = DockStyle.Fill;
                // Centring needs the final size. Example: parent 1000x700, form 600x400 gives
                // location (200,150).
                ResizeForm(control);
                EndControlUpdate(control);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// form is the window to bring back and control is the container that hosted the child;
        /// with no form, a new systems window is opened modally instead.
        /// </summary>
        public static void ChildFormClosed(Form form, Control control)
        {
            try
            {
                if (form != null)
                {
                    control.Size = new Size(1, 1);
                    // Without a parent the container is moved to the origin instead of the
                    // parent's corner.
                    if (control.Parent != null)
                        control.Location = new Point(control.Parent.Width, control.Parent.Height);
                    else
                        control.Location = new Point(0, 0);
                    control.Visible = false;
                    form.Show();
                }
                else
                {
                    frmHTKKSystems mfrm = new frmHTKKSystems();
                    mfrm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void ResizeForm(Control control)
        {
            try
            {
                BeginControlUpdate(control);
                // Integer division rounds toward zero, and a container wider than its parent gets
                // a negative offset: parent 500, control 600 gives -50.
                int i = (control.Parent.Width - control.Width) / 2;
                int j = (control.Parent.Height - control.Height) / 2;
                control.Location = new Point(i, j);
                EndControlUpdate(control);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }          
        }

        public static void BeginControlUpdate(Control control)
        {
            // Accessing Handle creates the window handle if it does not exist yet.
            Message msg = Message.Create(control.Handle, 11, IntPtr.Zero, IntPtr.Zero);
            NativeWindow w = NativeWindow.FromHandle(control.Handle);
            // DefWndProc hands message 11 with wParam 0 straight to the default window procedure,
            // skipping the control's own WndProc.
            w.DefWndProc(ref msg);
        }

        public static void EndControlUpdate(Control control)
        {
            IntPtr wparam = new IntPtr(1);
            // Same message as BeginControlUpdate but with wParam 1, so the two calls are meant to
            // be used in pairs.
            Message msg = Message.Create(control.Handle, 11, wparam, IntPtr.Zero);
            NativeWindow w = NativeWindow.FromHandle(control.Handle);
            w.DefWndProc(ref msg);
            // Invalidate plus Refresh forces an immediate repaint of what changed while the
            // bracket was open.
            control.Invalidate();
            control.Refresh();
        }

        /// <summary>
        /// Descendants are handled before each item itself, and pCtl itself is never touched; pair
        /// with ResumesChild on the same control.
        /// </summary>
        public static void SuspendsChild(Control pCtl)
        {
            try
            {
                foreach (Control item in pCtl.Controls)
                {
                    if (item.HasChildren) SuspendsChild(item);
                    BeginControlUpdate(item);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Mirrors SuspendsChild, visiting descendants first and ending each item with
        /// EndControlUpdate.
        /// </summary>
        public static void ResumesChild(Control pCtl)
        {
            try
            {
                foreach (Control item in pCtl.Controls)
                {
                    if (item.HasChildren) ResumesChild(item);
                    EndControlUpdate(item);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void SetConfigForProgcessBar(Control control)
        {
            try
            {
                // The relative path resolves against the current working directory; without the
                // file nothing is saved.
                if (File.Exists("Config.xml"))
                {
                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops the document from fetching external resources while
                    // loading.
                    doc.XmlResolver = null;
                    doc.LoadXml(HTKKFile.LoadFile("Config.xml"));
                    // SelectNodes(...)[0] gives null when no node matches, which is how a missing
                    // SizeAPP is detected.
                    XmlNode tempNode = doc.SelectNodes("/Root/SizeAPP")[0];
                    if (tempNode == null)
                    {
                        XmlNode fieldHeader = doc.CreateNode(XmlNodeType.Element, "SizeAPP", null);
                        XmlNode _parentHeader = doc.SelectNodes("/Root")[0];
                        // Without a Root element nothing is appended, and the second lookup below
                        // stays null so the file is left alone.
                        if (_parentHeader != null) _parentHeader.AppendChild(fieldHeader);
                    }

                    tempNode = doc.SelectNodes("/Root/SizeAPP")[0];
                    if (tempNode != null)
                    {
                        string _tempDefaultWidth = control.Width.ToString();
                        string _tempDefaultHeight = control.Height.ToString();
                        // Stored as X~Y~Width~Height; location (10,20) with size 300x40 becomes
                        // "10~20~300~40".
                        tempNode.InnerText = control.Location.X + "~" + control.Location.Y + "~" + _tempDefaultWidth + "~" + _tempDefaultHeight;
                        // Rewrites the whole Config.xml as indented UTF-8, keeping the other nodes
                        // from the loaded document.
                        using (XmlTextWriter xtw = new XmlTextWriter("Config.xml", System.Text.Encoding.UTF8))
                        {
                            xtw.Formatting = Formatting.Indented;
                            doc.Save(xtw);
                        }
                }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
    #region Class
    /// <summary>
    /// Empty class with no fields or methods.
    /// </summary>
    public class TheadRunningProcess
    {
    }
    /// <summary>
    /// Empty class with no fields or methods.
    /// </summary>
    public class ValidateToKhai
    {
    }
    #endregion
}
