// Stand-in for the forms designer: this example does the host's part for the BulletList control's
// design-time classes. A DesignSurface hosts a Form with one BulletList, a PropertyGrid follows the
// designer's selection, and a plain window stands in for the smart-tag panel, which Mono lacks.
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using ElveVo.Controls.Dotnetfx20;

namespace BulletListDemo
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();

            DesignSurface surface = new DesignSurface(typeof(Form));
            IDesignerHost host = (IDesignerHost) surface.GetService(typeof(IDesignerHost));
            Form root = (Form) host.RootComponent;

            // Created through the host, so the control is sited and gets BulletListDesigner.
            BulletList bulletList = (BulletList) host.CreateComponent(typeof(BulletList));
            bulletList.SetBounds(10, 10, 220, 120);
            bulletList.ListEntries = new string[] { "First entry", "Second entry", "Third entry" };
            root.Controls.Add(bulletList);

            // The properties window shows whatever is selected, as the designer's own does.
            PropertyGrid grid = new PropertyGrid();
            grid.Dock = DockStyle.Right;
            grid.Width = 300;
            ISelectionService selSrv = (ISelectionService) surface.GetService(typeof(ISelectionService));
            selSrv.SelectionChanged += delegate { grid.SelectedObject = selSrv.PrimarySelection; };
            selSrv.SetSelectedComponents(new object[] { bulletList });

            Form main = new Form();
            Button smartTag = new Button();
            smartTag.Text = "BulletList Tasks...";
            smartTag.Dock = DockStyle.Top;
            smartTag.Click += delegate
            {
                ShowSmartTagPanel(main, (ComponentDesigner) host.GetDesigner(bulletList));
                grid.Refresh();
            };

            Control view = (Control) surface.View;
            view.Dock = DockStyle.Fill;

            main.Text = "BulletList demo";
            main.Size = new Size(800, 500);
            main.Controls.Add(view);
            main.Controls.Add(grid);
            main.Controls.Add(smartTag);
            Application.Run(main);
        }

        /// <summary>
        /// Stands in for the smart-tag panel. The items are read afresh on every call. Text items
        /// are shown, method items become buttons that call the action list's method named by
        /// MemberName, and the property items are edited in a PropertyGrid on the action list.
        /// </summary>
        static void ShowSmartTagPanel(Form owner, ComponentDesigner designer)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.TopDown;
            panel.WrapContents = false;
            panel.Dock = DockStyle.Fill;

            foreach (DesignerActionList actions in designer.ActionLists)
            {
                PropertyGrid grid = new PropertyGrid();
                grid.Size = new Size(360, 300);
                grid.SelectedObject = actions;

                foreach (DesignerActionItem item in actions.GetSortedActionItems())
                {
                    if (item is DesignerActionTextItem)
                    {
                        Label label = new Label();
                        label.Text = item.DisplayName;
                        label.AutoSize = true;
                        panel.Controls.Add(label);
                    }
                    else if (item is DesignerActionMethodItem)
                    {
                        string memberName = ((DesignerActionMethodItem) item).MemberName;
                        Button button = new Button();
                        button.Text = item.DisplayName;
                        button.AutoSize = true;
                        button.Click += delegate
                        {
                            actions.GetType().GetMethod(memberName).Invoke(actions, null);
                            grid.Refresh();
                        };
                        panel.Controls.Add(button);
                    }
                }
                panel.Controls.Add(grid);
            }

            Form form = new Form();
            form.Text = "BulletList Tasks";
            form.Size = new Size(400, 520);
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(owner.Right, owner.Top);
            form.Controls.Add(panel);
            form.ShowDialog();
        }
    }
}
