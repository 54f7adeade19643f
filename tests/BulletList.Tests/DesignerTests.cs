/*
 * Loads a BulletList the way a forms designer host does and tests its design-time parts: the
 * method items the designer's action list offers, the action list's properties forwarding to the
 * control, ClearList's confirmation, and the editors named by BulletStyle and BulletSize. The
 * constructor builds a fresh DesignSurface with one sited BulletList for each test, and Dispose
 * releases it. ClearListAsksFirst answers the modal message box from a timer that ticks inside its
 * loop. EditorHost plays the properties window: it is both the context and the drop-down service
 * handed to an editor, and its Pick delegate acts for the user.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

namespace ElveVo.Controls.Dotnetfx20.Tests
{
    /// <summary>
    /// The design-time parts as a forms designer host loads them: a BulletList created on a
    /// DesignSurface, its designer's action list, and the editors its properties name.
    /// </summary>
    public class DesignerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so no surface or control is
        /// shared between tests.
        /// </summary>
        readonly DesignSurface surface = new DesignSurface(typeof(Form));
        readonly IDesignerHost host;
        readonly BulletList list;

        public DesignerTests()
        {
            host = (IDesignerHost) surface.GetService(typeof(IDesignerHost));
            // Creating through the host sites the control, so GetDesigner can later return its
            // designer.
            list = (BulletList) host.CreateComponent(typeof(BulletList));
            ((Form) host.RootComponent).Controls.Add(list);
        }

        public void Dispose()
        {
            surface.Dispose();
        }

        BulletList.BulletListActionList Actions()
        {
            // The first action list is cast to BulletListActionList, and a new one is fetched on
            // each call.
            return (BulletList.BulletListActionList) ((ComponentDesigner) host.GetDesigner(list)).ActionLists[0];
        }

        string[] MethodItems()
        {
            // Only method items are kept, by MemberName and in sorted order, so text and property
            // items don't affect the comparison.
            return Actions().GetSortedActionItems().OfType<DesignerActionMethodItem>().Select(i => i.MemberName).ToArray();
        }

        [Fact]
        public void ClearListIsOfferedOnlyWhileThereAreEntries()
        {
            // A new control has no entries, so ClearList is not offered.
            Assert.Equal(new[] { "ResetBulletSize", "GotoElveVo" }, MethodItems());
            list.ListEntries = new[] { "one" };
            Assert.Equal(new[] { "ClearList", "ResetBulletSize", "GotoElveVo" }, MethodItems());
            list.ListEntries = new string[0];
            Assert.Equal(new[] { "ResetBulletSize", "GotoElveVo" }, MethodItems());
        }

        [Fact]
        public void ActionListPropertiesChangeTheControl()
        {
            BulletList.BulletListActionList actions = Actions();
            // The action list reports an empty array, not null, for a new control.
            Assert.Empty(actions.ListEntries);

            actions.ListEntries = new[] { "one", "two" };
            actions.Mode = BulletList.SizeMode.Autosize;
            actions.LineSpacing = 10;
            actions.BulletStyle = "Arrow";
            actions.BulletSize = 80;
            actions.TextPadding = 5;

            Assert.Equal(new[] { "one", "two" }, list.ListEntries);
            Assert.Equal(BulletList.SizeMode.Autosize, list.Mode);
            Assert.Equal(10, list.LineSpacing);
            // In Autosize mode the height is 1 plus two lines of 13 plus one gap of 10.
            Assert.Equal(1 + 2 * 13 + 10, list.Height);
            Assert.Equal("Arrow", list.BulletStyle);
            Assert.Equal(80, list.BulletSize);
            Assert.Equal(5, list.TextPadding);

            actions.ResetBulletSize();
            // ResetBulletSize goes back to 50.
            Assert.Equal(50, list.BulletSize);
        }

        [Theory]
        [InlineData(DialogResult.Yes, 0)]
        [InlineData(DialogResult.No, 2)]
        public void ClearListAsksFirst(DialogResult answer, int entriesLeft)
        {
            list.ListEntries = new[] { "one", "two" };
            // The designer learns of the change, so it is saved and can be undone.
            bool changed = false;
            ((IComponentChangeService) host).ComponentChanged += (sender, e) => changed |= e.Member.Name == "ListEntries";

            // Ticks inside the message box's modal loop and answers it.
            Timer timer = new Timer();
            // A Windows Forms Timer ticks only while a message loop runs, here the message box's
            // own modal loop.
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // The box is found by its caption, and the timer is stopped before answering, so
                // it answers only once.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Confirm");
                if (box != null)
                {
                    timer.Stop();
                    // Setting DialogResult closes the modal box, and ClearList returns.
                    box.DialogResult = answer;
                }
            };
            timer.Start();
            Actions().ClearList();
            timer.Dispose();

            Assert.Equal(entriesLeft, list.ListEntries.Length);
            // The change is reported only when the entries are actually cleared.
            Assert.Equal(entriesLeft == 0, changed);
        }

        [Fact]
        public void BulletStyleEditorReturnsThePickedStyle()
        {
            // The editor is checked both on the control and on the action list, since each has its
            // own BulletStyle descriptor.
            foreach (object instance in new object[] { list, Actions() })
            {
                EditorHost editorHost = new EditorHost(instance, "BulletStyle");
                editorHost.Pick = control => ((ListBox) control).SelectedItem = "Solid arrow";
                Assert.Equal("Solid arrow", editorHost.Edit(list.BulletStyle));
            }

            // Several controls with different styles give no value; closing without a pick keeps it.
            EditorHost noPick = new EditorHost(list, "BulletStyle");
            noPick.Pick = control => { };
            // The empty Pick leaves the list box untouched, so the null value passed in comes
            // back.
            Assert.Null(noPick.Edit(null));
        }

        [Fact]
        public void BulletSizeEditorResizesTheBulletsWhileTheThumbMoves()
        {
            int sizeWhileOpen = 0;
            EditorHost editorHost = new EditorHost(list, "BulletSize");
            editorHost.Pick = control =>
            {
                TrackBar trackBar = (TrackBar) control;
                // Setting Value does not raise Scroll, so OnScroll is called by reflection below.
                trackBar.Value = 80;
                // A move of the thumb by the user raises Scroll.
                typeof(TrackBar).GetMethod("OnScroll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(trackBar, new object[] { EventArgs.Empty });
                // Read while the drop-down is still open, to show the control already follows the
                // thumb.
                sizeWhileOpen = list.BulletSize;
            };

            Assert.Equal(80, editorHost.Edit(list.BulletSize));
            Assert.Equal(80, sizeWhileOpen);
        }

        /// <summary>
        /// Stands in for the properties window: the context and the drop-down service that it
        /// hands to an editor. Pick does what the user does in the drop-down.
        /// </summary>
        class EditorHost : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            readonly object instance;
            readonly PropertyDescriptor property;
            /// <summary>
            /// DropDownControl calls Pick at once, where a real properties window would show the
            /// drop-down and wait for it to close.
            /// </summary>
            public Action<Control> Pick;

            public EditorHost(object instance, string propertyName)
            {
                this.instance = instance;
                property = TypeDescriptor.GetProperties(instance)[propertyName];
            }

            public object Edit(object value)
            {
                // The host passes itself as both the context and the service provider.
                return ((UITypeEditor) property.GetEditor(typeof(UITypeEditor))).EditValue(this, this, value);
            }

            public object Instance { get { return instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return property; } }
            public IContainer Container { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            /// <summary>
            /// Only IWindowsFormsEditorService is offered; any other service request gets null.
            /// </summary>
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void DropDownControl(Control control) { Pick(control); }
            public void CloseDropDown() { }
            /// <summary>
            /// No dialog is shown; the editors under test only use the drop-down.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) { return DialogResult.None; }
        }
    }
}
