/*
 * Drives the main window the way a user would. Each test stores a root folder in the current
 * user's registry, then opens or creates a database file through MainControl. It then checks what
 * the substation tree, property grid and child tree controls show. The tests share that registry
 * value, so the class sits in the "RootDir" collection, and xUnit runs the tests of one collection
 * one after another. Private tree fields and the popup handler are reached through reflection, so
 * renaming treeList1 or TreeList1_PopupMenuShowing breaks these tests at run time, not at compile
 * time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Win32;
using Sheet.Core.Data;
using SheetSubstation;
using Xunit;

namespace Sheet.Tests
{
    /// <summary>
    /// The program's main window: root folder from the registry, open and save by extension, and
    /// what the substation list's IndexChanged shows. Needs an X display (xvfb-run).
    /// </summary>
    [Collection("RootDir")]
    public class ProgramTests
    {
        /// <summary>
        /// Writes dir as the RootDir value so the next MainControl built reads it, creating the
        /// subkey if it is missing, and returns dir so callers can compare against it.
        /// </summary>
        static string SetRoot(string dir)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\ZamerSeti\RootDir"))
                key.SetValue("RootDir", dir);
            return dir;
        }

        /// <summary>
        /// Unique path in the temp folder, so tests never reuse each other's files; ext may be
        /// empty, which CreateCommon uses to get a folder name.
        /// </summary>
        static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);

        [Fact]
        public void ReadRootDir_ReturnsStoredFolder()
        {
            // A fresh GUID folder name makes the check meaningful, since a value left by another
            // test cannot match it.
            var dir = SetRoot(Path.Combine(Path.GetTempPath(), "root-" + Guid.NewGuid()));
            Assert.Equal(dir, Main.ReadRootDir());
        }

        [Theory]
        [InlineData(".dbz")]
        [InlineData(".json")]
        public void SaveFile_WritesByExtension_AndOpenFileReadsItBack(string ext)
        {
            // The root must be set before the MainControl is built, because the opened control is
            // expected to carry it as root_dir.
            var root = SetRoot(Path.GetTempPath());
            var path = TempFile(ext);
            var main = new MainControl();
            // CreateFile, then OpenFile on a second control, shows that a newly created file holds
            // an empty substation list.
            main.CreateFile(path);
            var created = new MainControl();
            created.OpenFile(path);
            Assert.Empty(created.substations);

            main.substations.Add(Sample.Build("ПС А"));
            main.substations.Add(Sample.Build("ПС Б"));
            main.SaveFile();
            // A .dbz is a zip archive holding db.json; a .json file is the JSON itself.
            if (ext == ".dbz")
                using (var zip = ZipFile.OpenRead(path))
                    Assert.NotNull(zip.GetEntry("db.json"));
            else
                Assert.StartsWith("{", File.ReadAllText(path).TrimStart());

            // A third, fresh control reads the file, so nothing main holds in memory can make the
            // check pass.
            var opened = new MainControl();
            opened.OpenFile(path);
            Assert.Equal(new[] { "ПС А", "ПС Б" }, opened.substations.ConvertAll(s => s.Name));
            // The opened path and the root folder are handed down to the substation control, which
            // uses them to place template and result folders.
            Assert.Equal(path, opened.substationControl.opened_file);
            Assert.Equal(root, opened.substationControl.root_dir);
        }

        [Fact]
        public void IndexChanged_ShowsThatSubstation()
        {
            SetRoot(Path.GetTempPath());
            var path = TempFile(".json");
            // The file is written directly by StoreManager, bypassing MainControl, so only
            // OpenFile and the selection handling are under test.
            new StoreManager().Save(new List<Substation> { Sample.Build("ПС А"), Sample.Build("ПС Б") }, path);
            var main = new MainControl();
            main.OpenFile(path);
            // Opening a file selects its first substation in the property grid.
            Assert.Same(main.substations[0], main.propertyGrid.SelectedObject);

            var tree = main.substationControl.treeList1;
            // Setting FocusedNode raises the tree's focus change; the main window handles it by
            // pointing the grid and both child trees at the chosen substation.
            tree.FocusedNode = tree.Nodes[1];
            var chosen = main.substations[1];
            Assert.Same(chosen, main.propertyGrid.SelectedObject);
            // Same, not Equal: the child trees must be bound to the substation's own lists, so
            // edits made there change the model.
            Assert.Same(chosen.Container, TreeOf(main.connectControl).DataSource);
            Assert.Same(chosen.Breakers, TreeOf(main.breakerControl).DataSource);
        }

        [Fact]
        public void AddBreaker_JoinsSelectedBusbarAndTheNextOfItsLevel()
        {
            SetRoot(Path.GetTempPath());
            var path = TempFile(".json");
            new StoreManager().Save(new List<Substation> { Sample.Build("ПС А") }, path);
            var main = new MainControl();
            main.OpenFile(path);
            // The levels tree has one root node per voltage level with its busbar nodes beneath,
            // so Nodes[1].Nodes[1] is 2 СШ 10.
            var levels = TreeOf(main.connectControl);

            // First add, with a busbar focused: the expected Container is bus[1] then bus[0], so
            // the next busbar after the last one wraps round to the first.
            levels.FocusedNode = levels.Nodes[1].Nodes[1];
            main.breakerControl.Add();
            // Second add, with the level itself focused: the expected breaker joins bus[0] and
            // bus[1].
            levels.FocusedNode = levels.Nodes[1];
            main.breakerControl.Add();

            var s = main.substations[0];
            var bus = s.Container[1].Container;
            // Sample already holds СВ-10, so the added breakers are expected as СВ 2 and СВ 3,
            // matching the position each takes in the list.
            Assert.Equal(new[] { "СВ-10", "СВ 2", "СВ 3" }, s.Breakers.ConvertAll(b => b.Name));
            Assert.Equal(new[] { bus[1], bus[0] }, s.Breakers[1].Container);
            Assert.Equal(new[] { bus[0], bus[1] }, s.Breakers[2].Container);
            // The new breaker takes the rated voltage of the focused level.
            Assert.Equal(RatedVoltage.kV10, s.Breakers[2].Rated);
        }

        [Fact]
        public void CreateCommon_WritesTemplatesBesideDatabaseAndReportsProgress()
        {
            SetRoot(Path.GetTempPath());
            // The database sits in its own folder so the workbook written beside it can be found
            // by name; TempFile("") yields a path with no extension.
            var dir = Directory.CreateDirectory(TempFile(""));
            var path = Path.Combine(dir.FullName, "db.json");
            new StoreManager().Save(new List<Substation> { Sample.Build("ПС А"), Sample.Build("ПС Б", ReportType.Полная) }, path);
            var main = new MainControl();
            main.OpenFile(path);
            // Clearing the synchronization context lets Wait() below return; otherwise
            // continuations posted back to the UI context could wait on this blocked thread.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);

            main.CreateCommon(false).Wait();

            // The common workbook is named from the database file, so db.json gives
            // db_Шаблоны.xlsx.
            Assert.True(File.Exists(Path.Combine(dir.FullName, "db_Шаблоны.xlsx")));
            // The status text reports elapsed time, and the prefix check accepts any number of
            // seconds under a minute.
            Assert.StartsWith("Готово за 00:00:", main.status.Text);
        }

        [Fact]
        public void AddConnection_WithNoNodeFocused_AddsNothing()
        {
            // An empty level list with no focused node: both add calls must return without
            // throwing, and that is the whole test.
            var control = new SheetSubstation.Controls.ConnectControl { DataSource = new List<VoltageLevel>() };
            control.AddConnection();
            control.AddBusBar();
        }

        [Fact]
        public void TemplateMenu_OnError_ShowsItAndClosesWaitForm()
        {
            SetRoot(Path.GetTempPath());
            var path = TempFile(".json");
            new StoreManager().Save(new List<Substation> { Sample.Build("ПС А") }, path);
            var main = new MainControl();
            main.OpenFile(path);
            // An empty root_dir makes template folder creation fail, so each menu action below
            // goes down its error path.
            main.substationControl.root_dir = "";   // no root folder: the template folder can't be made
            var tree = main.substationControl.treeList1;
            var args = new DevExpress.XtraTreeList.PopupMenuShowingEventArgs();
            // Reflection sets the args' Menu to a node menu for the first substation, as the tree
            // would when that node is right-clicked.
            args.GetType().GetProperty("Menu").SetValue(args, new DevExpress.XtraTreeList.Menu.TreeListNodeMenu(tree.Nodes[0]));
            // Invokes the private popup handler directly; it adds the template items to args.Menu.
            main.substationControl.GetType().GetMethod("TreeList1_PopupMenuShowing", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(main.substationControl, new object[] { tree, args });
            var shown = new List<string>();
            // A WinForms timer ticks on this thread's message loop, which keeps running while
            // modal dialogs are shown; each tick records and closes every modal form, so
            // PerformClick can return.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
                {
                    shown.Add(f.Text);
                    f.Close();
                }
            };
            timer.Start();

            // Each click is expected to fail, show an "Ошибка" dialog and close its wait form.
            foreach (var caption in new[] { "Создать шаблон (полный)", "Создать шаблон (краткий)" })
                args.Menu.Items.Single(m => m.Caption == caption).PerformClick();

            timer.Stop();
            Assert.Equal(new[] { "Ошибка", "Ошибка" }, shown);
            // No "Подождите" form may remain open, which shows the wait form is closed on the
            // error path too.
            Assert.DoesNotContain(System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>(), f => f.Text == "Подождите");
        }

        /// <summary>
        /// Reads a control's private treeList1 field through reflection.
        /// </summary>
        static DevExpress.XtraTreeList.TreeList TreeOf(object control) =>
            (DevExpress.XtraTreeList.TreeList)control.GetType().GetField("treeList1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(control);
    }
}
