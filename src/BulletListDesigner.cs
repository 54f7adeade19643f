/*
 * Provides the design-time support for the list: a designer that offers a smart tag panel, the
 * panel's action list, a converter that shows the entries as a line count, and two drop-down
 * editors for bullet style and bullet size. The action list mirrors the control's properties and
 * writes each change through the control's property descriptors, then refreshes the panel or
 * reselects the control so the designer views show the new state. The style editor fills a list
 * box from the Bullets property of whatever instance it edits, so both the control and the action
 * list expose one. The size editor shows a track bar that writes each scroll position back to the
 * property, giving a live preview.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ElveVo.Controls.Dotnetfx20
{
    public partial class BulletList
    {
        #region BulletListDesigner class
        /// <summary>
        /// Default designer class for BulletList control
        /// </summary>
        public class BulletListDesigner : ParentControlDesigner
        {
            /// <summary>
            /// Set in Initialize. It is null if the component is not a BulletList.
            /// </summary>
            private BulletList bulletList;

            /// <summary>
            /// Base initialisation runs first and attaches the designer to the component, whose
            /// site the action list later asks for services.
            /// </summary>
            public override void Initialize(IComponent component)
            {
                base.Initialize(component);

                this.bulletList = component as BulletList;
            }

            /// <summary>
            /// A new collection holding one action list is built on every read, so the services
            /// that an action list caches are fetched again for each new list.
            /// </summary>
            public override DesignerActionListCollection ActionLists
            {
                get
                {
                    DesignerActionListCollection coll = new DesignerActionListCollection();
                    coll.Add(new BulletListActionList(bulletList));
                    return coll;
                }
            }
        }
        #endregion

        #region BulletListActionList class
        /// <summary>
        /// Smart tag for BulletList
        /// </summary>
        public class BulletListActionList : DesignerActionList
        {
            /// <summary>
            /// Fetched lazily on first use. If the host offers no such service, this stays null and
            /// the steps that need it are skipped.
            /// </summary>
            private ISelectionService     selSrv;
            private DesignerActionUIService uiSrv;
            private BulletList               bulletList;

            public BulletListActionList(BulletList bulletList) : base(bulletList)
            {
                this.bulletList = bulletList;
            }

            /// <summary>
            /// The getter always returns true, so the panel opens by itself when the control is
            /// added. A value assigned through the setter reaches the base but is never read back
            /// here.
            /// </summary>
            public override bool AutoShow
            {
                get
                {
                    return true;
                }
                set
                {
                    base.AutoShow = value;
                }
            }

            /// <summary>
            /// Items appear in the order they are added. Property items bind by name to the
            /// properties of this action list, not of the control, and method items bind to its
            /// public methods, so renaming either here breaks the panel. The trailing true also
            /// offers each method as a designer verb.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection coll = new DesignerActionItemCollection();

                coll.Add(new DesignerActionPropertyItem("ListEntries", "List entries"));
                // Clear is offered only while entries exist. Setters that can change the count
                // refresh the panel, which rebuilds this item list.
                if (bulletList.ListEntries != null && bulletList.ListEntries.Length > 0)
                    coll.Add(new DesignerActionMethodItem(this, "ClearList", "Remove all entries from list...", true));

                coll.Add(new DesignerActionPropertyItem("Mode", "Mode"));
                coll.Add(new DesignerActionPropertyItem("LineSpacing", "Line spacing (Normal and AutoSize mode)"));
                coll.Add(new DesignerActionPropertyItem("BulletStyle", "Bullet style"));
                coll.Add(new DesignerActionPropertyItem("BulletSize", "Bullet size (% of Font size)"));
                coll.Add(new DesignerActionMethodItem(this, "ResetBulletSize", "Reset bullet size to 50% of Font", true));
                coll.Add(new DesignerActionPropertyItem("TextPadding", "Bullet-Text padding"));

                coll.Add(new DesignerActionTextItem("BulletList control, © 2007, ElveVo", "ElveVo"));
                coll.Add(new DesignerActionMethodItem(this, "GotoElveVo", "Check out our web site (www.elvevo.co.uk)", "ElveVo", true));

                return coll;
            }


            [TypeConverter(typeof(ListEntriesConverter))]
            public string[] ListEntries
            {
                get
                {
                    // The panel receives an empty array in place of null.
                    if (bulletList.ListEntries == null)
                        return new string[] { };

                    return bulletList.ListEntries;
                }

                set
                {
                    // Writing through the property descriptor sends the change through the
                    // designer's change notifications, which a direct assignment to the control
                    // would bypass.
                    SetProperty("ListEntries", value);
                    RefreshSmartTagPanel();
                }
            }

            public void ClearList()
            {
                if (bulletList == null) return;

                // No is the default button, so pressing Enter keeps the entries.
                DialogResult result = MessageBox.Show("Remove all items from the list?", "Confirm", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

                if (result == DialogResult.Yes)
                {
                    // An empty array, not null, is stored. Both paint no lines.
                    SetProperty("ListEntries", new string[] { });
                    RefreshSmartTagPanel();
                }
            }

            public SizeMode Mode
            {
                get { return this.bulletList.Mode; }
                set
                {
                    SetProperty("Mode", value);
                    // Reselecting makes the property grid reload, for example to show a height
                    // that Autosize changed.
                    ReselectBulletList();
                    RefreshSmartTagPanel();
                    this.bulletList.Refresh();
                }
            }

            public int LineSpacing
            {
                get { return this.bulletList.LineSpacing; }
                set
                {
                    SetProperty("LineSpacing", value);
                    ReselectBulletList();
                    RefreshSmartTagPanel();
                }
            }

            [Editor(typeof(BulletStyleEditor), typeof(UITypeEditor))]
            public string BulletStyle
            {
                get { return bulletList.BulletStyle; }
                set
                {
                    // No panel refresh follows, because the panel's item set does not depend on
                    // the style.
                    SetProperty("BulletStyle", value);
                }
            }

            [Editor(typeof(BulletSizeEditor), typeof(UITypeEditor))]
            public int BulletSize
            {
                get { return (int) TypeDescriptor.GetProperties(bulletList)["BulletSize"].GetValue(bulletList); }
                set { SetProperty("BulletSize", value); }
            }

            public void ResetBulletSize()
            {
                // Assigns the default of 50 through this action list's setter, so the change also
                // goes through the descriptor. The refresh updates the value shown in the panel.
                this.BulletSize = defaultBulletSize;
                RefreshSmartTagPanel();
            }

            public int TextPadding
            {
                get { return bulletList.TextPadding; }
                set { SetProperty("TextPadding", value); }
            }

            public void GotoElveVo()
            {
                // Opens a fixed web address through the shell, so the system's default handler is
                // used. Any failure is reported in a message box without detail.
                ProcessStartInfo info = new ProcessStartInfo("http://www.elvevo.co.uk");
                info.UseShellExecute = true;

                try { Process.Start(info); }
                catch { MessageBox.Show("Failed to open web site", "Problem", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            }

            /// <summary>
            /// Not listed in the panel. BulletStyleEditor looks up "Bullets" on the instance it
            /// edits, so this proxy supplies the styles when that instance is this action list
            /// rather than the control.
            /// </summary>
            public BulletCollection Bullets
            {
                get { return this.bulletList.bullets; }
            }

            private void ReselectBulletList()
            {
                if (this.bulletList == null) return;

                if (this.selSrv == null)
                    GetSelectionService();

                if (selSrv != null)
                {
                    // Clearing first turns the reselection into a real selection change, so views
                    // that track the selection reload.
                    selSrv.SetSelectedComponents(null);
                    selSrv.SetSelectedComponents(new BulletList[] { this.bulletList });
                }
            }

            private void GetSelectionService()
            {
                selSrv = GetService(typeof(ISelectionService)) as ISelectionService;
            }

            private void RefreshSmartTagPanel()
            {
                if (uiSrv == null) this.GetDesignerActionUIService();
                // Refresh rebuilds the panel, which calls GetSortedActionItems again.
                if (uiSrv != null) uiSrv.Refresh(bulletList);
            }

            private void GetDesignerActionUIService()
            {
                uiSrv = GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            }

            private void SetProperty(string propName, object value)
            {
                PropertyDescriptor prop = TypeDescriptor.GetProperties(bulletList)[propName];
                // Unknown names are ignored silently. A descriptor's own checks, such as the
                // control's range checks, still throw.
                if (prop != null) prop.SetValue(bulletList, value);
            }
        }
        #endregion

        #region ListEntriesConverter
        public class ListEntriesConverter : ArrayConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                // Only conversion to string is customised: three entries give "3 lines", and null
                // or empty give "(none)". Every other target goes to ArrayConverter.
                if (destinationType == typeof(string))
                {
                    if (value == null)
                        return "(none)";

                    string[] lines = (string[]) value;
                    switch(lines.Length)
                    {
                        case 0:
                            return "(none)";
                        case 1:
                            return "1 line";
                        default:
                            return lines.Length.ToString() + " lines";
                    }
                }
                else
                    return base.ConvertTo(context, culture, value, destinationType);
            }
        }
        #endregion

        #region BulletStyleEditor class
        /// <summary>
        /// List box based "smart tag panel"
        /// </summary>
        private class BulletStyleEditor : UITypeEditor
        {
            /// <summary>
            /// Shared with the event handlers so they can close the drop-down that EditValue opens.
            /// </summary>
            private IWindowsFormsEditorService feSrv;

            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (context.Instance != null)
                {
                    // Reads "Bullets" through TypeDescriptor from the edited instance, so the same
                    // editor works for the control and for the action list's proxy. The control's
                    // property is hidden from the grid but is still found here.
                    ICollection coll = TypeDescriptor.GetProperties(context.Instance)["Bullets"].GetValue(context.Instance) as ICollection;
                    if (coll != null)
                    {
                        ListBox lb = new ListBox();
                        lb.BorderStyle = BorderStyle.None;
                        lb.IntegralHeight = false;
                        foreach (object item in coll)
                            lb.Items.Add(item.ToString());

                        // The current style is preselected when it appears in the list.
                        if (value is string && lb.Items.Contains(value))
                            lb.SelectedItem = value;

                        feSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                        if (feSrv != null)
                        {
                            lb.DoubleClick += new System.EventHandler(lb_DoubleClick);
                            lb.KeyPress += new KeyPressEventHandler(lb_KeyPress);

                            // DropDownControl blocks until the drop-down closes.
                            feSrv.DropDownControl(lb);

                            // Detaches the handlers before returning, so this list box no longer
                            // calls into the editor.
                            lb.DoubleClick -= new System.EventHandler(lb_DoubleClick);
                            lb.KeyPress -= new KeyPressEventHandler(lb_KeyPress);

                            // Closing without a selection keeps the value, which may be null or not a style.
                            if (lb.SelectedItem == null) return value;
                            return lb.SelectedItem.ToString();
                        }
                    }
                }

                // Without the service or a collection, the base returns value unchanged.
                return base.EditValue(context, provider, value);
            }

            void lb_KeyPress(object sender, KeyPressEventArgs e)
            {
                // Enter arrives as '\r' and ends the edit with the highlighted entry.
                if (e.KeyChar == '\r' && feSrv != null)
                    feSrv.CloseDropDown();
            }

            private void lb_DoubleClick(object sender, EventArgs e)
            {
                if (feSrv != null)
                    feSrv.CloseDropDown();
            }
        }
        #endregion

        #region BulletSizeEditor class
        /// <summary>
        /// Manages the bullet size property editor
        /// </summary>
        public class BulletSizeEditor : UITypeEditor
        {
            private IWindowsFormsEditorService edService;
            private ITypeDescriptorContext context;

            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if (context == null || context.Instance == null || provider == null)
                    return base.EditValue(context, provider, value);

                // Kept for tbar_Scroll, which writes each scroll position through it.
                this.context = context;

                edService = provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;

                if (edService != null)
                {
                    MyTrackBar tbar = new MyTrackBar(edService);
                    // The range matches the 0 to 100 check in the BulletSize setter.
                    tbar.Minimum = 0;
                    tbar.Maximum = 100;
                    tbar.AutoSize = false;
                    tbar.Width = 200;
                    tbar.Height = 50;
                    tbar.BackColor = SystemColors.Window;
                    tbar.TickFrequency = 5;
                    tbar.Scroll += new System.EventHandler(tbar_Scroll);
                    // Assigning Value raises no Scroll, so this initial read is not written back.
                    // It does update the percentage label.
                    tbar.Value = (int)(context.PropertyDescriptor.GetValue(context.Instance));

                    edService.DropDownControl(tbar);
                    tbar.Scroll -= new EventHandler(tbar_Scroll);

                    // The grid assigns this final position. Scroll has already written the
                    // intermediate positions.
                    return tbar.Value;
                }

                return base.EditValue(context, provider, value);
            }

            void tbar_Scroll(object sender, EventArgs e)
            {
                MyTrackBar tbar = sender as MyTrackBar;
                // Each scroll writes through the descriptor, so the control repaints at the new
                // size while the drop-down is open.
                if (context != null)
                    context.PropertyDescriptor.SetValue(context.Instance, tbar.Value);
            }
        }
        #endregion

        #region MyTrackBar
        /// <summary>
        /// Trackbar that also shows its value
        /// </summary>
        private class MyTrackBar : TrackBar
        {
            /// <summary>
            /// A child of the track bar that shows the current percentage.
            /// </summary>
            private Label lbl;
            private IWindowsFormsEditorService feSrv;

            public MyTrackBar(IWindowsFormsEditorService feSrv)
                : base()
            {
                this.feSrv = feSrv;

                lbl = new Label();
                lbl.AutoSize = true;
                // Placed near the bottom of the client area as it is sized at construction.
                lbl.Location = new Point(5, ClientSize.Height - 12);
                UpdatePercentage();
                Controls.Add(this.lbl);
            }

            protected override void OnScroll(EventArgs e)
            {
                base.OnScroll (e);
                UpdatePercentage();
            }

            protected override void OnValueChanged(EventArgs e)
            {
                base.OnValueChanged (e);
                // Covers value changes made in code, such as the editor's initial assignment,
                // which raise no Scroll.
                UpdatePercentage();
            }

            private void UpdatePercentage()
            {
                // A value of 50 shows "50% of Font size".
                lbl.Text = String.Format("{0}% of Font size", Value.ToString());
                lbl.Refresh();
            }

            protected override void OnKeyPress(KeyPressEventArgs e)
            {
                base.OnKeyPress (e);

                // Enter closes the drop-down opened with this control, which ends DropDownControl
                // in BulletSizeEditor.
                if (e.KeyChar == '\r')
                {
                    feSrv.CloseDropDown();
                    return;
                }
            }
        }
        #endregion
    }
}
