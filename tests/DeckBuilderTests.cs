/*
 * These tests drive the deck builder's data loading and its selection forms against the HTTP
 * server in SiteStub. A static constructor starts that server once and routes every WebRequest
 * through it, and each instance constructor moves the process into a new temp folder. Tests show
 * forms, then act as the user through queued timer callbacks (When) followed by a reflective
 * click, so dialogs that the click opens are answered in turn. Parallel runs are off because the
 * current folder, the default proxy and Console.Out are shared by the whole process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ダメージ計算機改二
{
    // Each test runs in a fresh empty working folder, as the program writes what it downloads into the current folder,
    // and reaches the data site through the stand-in in stubs/.
    public class DeckBuilderTests
    {
        /// <summary>
        /// Runs once, before the first test, so every test shares one server and one proxy setting.
        /// </summary>
        static DeckBuilderTests()
        {
            // Binding port 0 lets the OS pick a free port, and the probe is stopped so SiteStub's
            // listener can bind that same number.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            SiteStub.Start(port);
            // With this proxy every request, whatever host its URL names, reaches SiteStub, which
            // routes on the path alone.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
        }

        public DeckBuilderTests()
        {
            // xUnit builds a new instance for each test, so each test starts in its own empty
            // random folder.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        [Fact]
        public void Database_DownloadsBothFilesAndReadsThem()
        {
            // The folder is empty here, so both files must be fetched, as the next line checks.
            var db = new KCDatabase();

            Assert.True(File.Exists("itemdata.js") && File.Exists("shipdata.js"));
            Assert.Equal(6, db.ships.Length);
            Assert.Equal(6, db.items.Length);
            var ship = db.ships.Single(x => x.name == "朝凪");
            // The id is kept as the string from shipdata, unlike an item's numeric id.
            Assert.Equal("2", ship.id);
            Assert.Equal("あさなぎ", ship.pron);
            Assert.Equal(3, ship.slot);
            Assert.Equal(new int?[] { 0, 0, 0 }, ship.carry);
            Assert.Equal(new int?[] { 1, 2, 5 }, ship.equip);
            // A ship whose record lists no equipment gets an empty array, not null.
            Assert.Empty(db.ships.Single(x => x.name == "なし").equip);
            var item = db.items.Single(x => x.id == 7);
            Assert.Equal("13号対空電探", item.name);
            Assert.Equal(new[] { 3, 10, 12, 11 }, item.type);
            // The dismantle array is read back as its values joined by commas.
            Assert.Equal("0,0,10,10", item.dismantle);
        }

        [Fact]
        public void Database_ReadsFilesAlreadyPresentWithoutDownloading()
        {
            // One JSON object per line; because these files already exist, the values read must
            // come from them and not from the site.
            File.WriteAllText("itemdata.js", "{\"id\":9,\"name\":\"試製砲\",\"type\":[1,2,3,4],\"rarity\":2,\"dismantle\":[1,2,3,4]}\n");
            File.WriteAllText("shipdata.js", "{\"id\":\"9\",\"name\":\"試製艦\",\"type\":\"駆逐艦\",\"slot\":1,\"carry\":[],\"equip\":[7]}\n");

            var db = new KCDatabase();

            Assert.Equal("試製砲", db.items.Single().name);
            Assert.Equal(new[] { 1, 2, 3, 4 }, db.items.Single().type);
            Assert.Equal(2, db.items.Single().rarity);
            Assert.Equal("試製艦", db.ships.Single().name);
            // An empty carry array stays empty rather than becoming null.
            Assert.Empty(db.ships.Single().carry);
            Assert.Equal(new int?[] { 7 }, db.ships.Single().equip);
        }

        [Fact]
        public void ShipTypeSelectDialog_ListsEachShipTypeOnce()
        {
            // The callback is ignored because only the list contents are checked.
            var dialog = Shown(new ShipTypeSelectDialog(s => { }));

            var types = dialog.Controls.OfType<ListBox>().Single().Items.Cast<string>();
            // Sorting makes the check independent of list order; two entries for six ships means
            // repeated types are listed once.
            Assert.Equal(new[] { "軽巡洋艦", "駆逐艦" }, types.OrderBy(x => x, StringComparer.Ordinal));
            dialog.Close();
        }

        [Fact]
        public void ShipSelectDialog_ListsTheTypesShipsNarrowsByNameOrReadingAndHandsOnTheChoice()
        {
            string picked = null;
            var dialog = Shown(new ShipSelectDialog("駆逐艦", s => picked = s));
            var list = dialog.Controls.OfType<ListView>().Single();
            var text = dialog.Controls.OfType<TextBox>().Single();

            Assert.Equal(new[] { "白波", "朝凪" }, Texts(list));
            // Opening the dialog saves one banner per listed ship, named by ship id, into the
            // current folder.
            Assert.Equal(new[] { "1.jpg", "2.jpg" }, Directory.GetFiles(".", "*.jpg").Select(Path.GetFileName).OrderBy(x => x));
            // "しら" matches the reading, not the name, while "朝" below matches the name.
            text.Text = "しら";
            Assert.Equal(new[] { "白波" }, Texts(list));
            text.Text = "朝";
            Assert.Equal(new[] { "朝凪" }, Texts(list));
            // Selecting a row passes that ship's name to the callback.
            list.Items[0].Selected = true;
            Assert.Equal("朝凪", picked);
        }

        [Fact]
        public void ItemDialogs_ListEachIconTypeOnceThenTheTypesItemsAndHandOnTheChoice()
        {
            var typeDialog = Shown(new ItemTypeSelectDialog(s => { }));
            var types = Texts(typeDialog.Controls.OfType<ListView>().Single());
            typeDialog.Close();

            // Ordinal order puts "11" before "2".
            Assert.Equal(new[] { "1", "11", "2", "5" }, types.OrderBy(x => x, StringComparer.Ordinal));
            // Each listed type has both its it and sit icons saved.
            Assert.All(types, t => Assert.True(File.Exists("it" + t + ".png") && File.Exists("sit" + t + ".png")));

            string picked = null;
            var itemDialog = Shown(new ItemSelectDialog("5", s => picked = s));
            var list = itemDialog.Controls.OfType<ListBox>().Single();
            Assert.Equal(new[] { "61cm連装魚雷", "61cm三連装魚雷" }, list.Items.Cast<string>());
            // Index 1 picks the second item, so the callback gets that item's name.
            list.SelectedIndex = 1;
            Assert.Equal("61cm三連装魚雷", picked);
        }

        [Fact]
        public void DeckBuilder_ChoosingAShipAndItsItemsFillsTheSlots()
        {
            var deck = Shown(new DeckBuilder());
            var ships = deck.Controls.OfType<PictureBox>().ToArray();
            // The six ship pictures are named "0" to "5"; item slots are told apart by a comma in
            // their names.
            Assert.Equal(new[] { "0", "1", "2", "3", "4", "5" }, ships.Select(x => x.Name));

            ChooseShip(ships[0], "駆逐艦", "朝凪");
            Assert.NotNull(ships[0].Image);
            // The three slots match the ship's slot count of 3 seen in the first test.
            Assert.Equal(3, ItemSlots(deck).Length);
            ChooseItem(ItemSlots(deck)[0], "1", "12.7cm連装砲");
            Assert.NotNull(ItemSlots(deck)[0].Image);
            Assert.Equal(new[] { "12.7cm連装砲" }, ItemNames(deck));

            // dialogs closed without a choice leave the ship and its items as they were
            var shipImage = ships[0].Image;
            When<ShipTypeSelectDialog>(d => d.Close());
            Click(ships[0]);
            When<ItemTypeSelectDialog>(d => d.Close());
            Click(ItemSlots(deck)[0]);
            // Same checks reference equality, so the image object was not even replaced.
            Assert.Same(shipImage, ships[0].Image);
            Assert.NotNull(ItemSlots(deck)[0].Image);
            Assert.Equal(new[] { "12.7cm連装砲" }, ItemNames(deck));

            // another ship gets its own empty item slots, with no name left of the last ship's items
            ChooseShip(ships[0], "軽巡洋艦", "十勝");
            // This ship's slot count gives four fresh slots, none with an image.
            Assert.Equal(4, ItemSlots(deck).Length);
            Assert.All(ItemSlots(deck), x => Assert.Null(x.Image));
            Assert.Empty(ItemNames(deck));
            deck.Close();
        }

        [Fact]
        public void ViewData_PrintsEachPropertyOfTheNamedRecord()
        {
            var db = new KCDatabase();
            var output = new StringWriter();
            // The old writer is kept so the finally block restores it even if a view call throws.
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                db.ViewShipData("天塩");
                db.ViewItemData("14cm単装砲");
            }
            finally { Console.SetOut(console); }

            var lines = output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // One line is expected per public property of each record type.
            Assert.Equal(typeof(ship).GetProperties().Length + typeof(item).GetProperties().Length, lines.Length);
            Assert.Contains("name=天塩", lines);
            Assert.Contains("slot=3", lines);
            Assert.Contains("name=14cm単装砲", lines);
            Assert.Contains("dismantle=0,2,1,0", lines);
        }

        static T Shown<T>(T form) where T : Form
        {
            // Show returns at once, so the form's load has run and the test keeps control.
            form.Show();
            return form;
        }

        static string[] Texts(ListView list) => list.Items.Cast<ListViewItem>().Select(x => x.Text).ToArray();

        static PictureBox[] ItemSlots(Form deck) => deck.Controls.OfType<PictureBox>().Where(x => x.Name.Contains(",")).ToArray();

        static string[] ItemNames(Form deck) => deck.Controls.OfType<Label>().Select(x => x.Text).Where(x => x != "").ToArray();

        /// <summary>
        /// OnClick is protected, so reflection raises Click without any mouse input.
        /// </summary>
        static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });

        // Once a dialog of type T has shown and finished loading (the ship dialog lets events through while it loads), makes the user's choice in it.
        static void When<T>(Action<T> choose) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread, polling every 50 ms for the dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only visible forms count, which skips a dialog of the same type that is already
                // closed.
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                // A frame named OnLoad on the current stack means the tick came from inside a
                // load, so the choice waits for a later tick.
                if (dialog == null || new StackTrace().GetFrames().Any(f => f.GetMethod().Name == "OnLoad")) return;
                // Stopping before choose keeps the choice to one run even if choose opens another
                // dialog that keeps ticking.
                timer.Stop();
                choose(dialog);
            };
            timer.Start();
        }

        static void ChooseShip(PictureBox slot, string type, string name)
        {
            When<ShipTypeSelectDialog>(d =>
            {
                // This is queued before the type is selected because selecting the type leads on
                // to the ship dialog.
                When<ShipSelectDialog>(s => s.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Single(x => x.Text == name).Selected = true);
                d.Controls.OfType<ListBox>().Single().SelectedItem = type;
            });
            // The click comes last; the dialog opens during it, and the queued timer is already
            // running by then.
            Click(slot);
        }

        static void ChooseItem(PictureBox slot, string type, string name)
        {
            When<ItemTypeSelectDialog>(d =>
            {
                // Items are picked by name in a ListBox, while types below are picked by ListView
                // row text.
                When<ItemSelectDialog>(s => s.Controls.OfType<ListBox>().Single().SelectedItem = name);
                d.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Single(x => x.Text == type).Selected = true;
            });
            Click(slot);
        }
    }
}
