/*
 * A six-row fleet editor. Each ShipSelecter row has a banner box; clicking it runs the ship type
 * dialog and then the ship dialog. The chosen ship name is looked up in a fresh KCDatabase to show
 * its `<id>.jpg` banner and to rebuild one equipment box per slot. Clicking an equipment box runs
 * the item type dialog and then the item dialog. The picked item name is kept per slot, and its
 * `sit<type>.png` icon and a text label are shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ダメージ計算機改二
{
    public class DeckBuilder : Form
    {
        private System.ComponentModel.IContainer components = null;

        public DeckBuilder()
        {
            InitializeComponent();
        }

        private void DeckBuilder_Load(object sender, EventArgs e)
        {
            // Rows are named "0" to "5" and placed at y = 0, 40, …, 200, so the 40-pixel-high
            // banners stack with no gap.
            for (int i = 0; i < 6; i++)
                new ShipSelecter().Init(0, i * 40, i.ToString(), this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(629, 261);
            this.Name = "DeckBuilder";
            this.Text = "DeckBuilder";
            this.Load += new System.EventHandler(this.DeckBuilder_Load);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Not a control itself: it keeps references to the controls it adds to the host form and
    /// handles their clicks. Init must run first, since every later method uses the form, X, Y and
    /// Name it stores.
    /// </summary>
    class ShipSelecter
    {
        int X, Y;
        string Name;
        Form form;
        PictureBox ShippictureBox;

        public void Init(int X, int Y,string name,Form f)
        {
            this.X = X;
            this.Y = Y;
            Name = name;
            this.form = f;

            ShippictureBox = new PictureBox();
            ShippictureBox.Location = new System.Drawing.Point(X,Y);
            ShippictureBox.Width = 160;
            ShippictureBox.Height = 40;
            ShippictureBox.Name = name;
            ShippictureBox.Click += PictureBox_Click;
            ShippictureBox.BorderStyle = BorderStyle.FixedSingle;
            form.Controls.Add(ShippictureBox);
        }

        string SelectedName="";
        private void PictureBox_Click(object sender, EventArgs e)
        {
            SelectedName = "";
            using (var dialog = new ShipTypeSelectDialog((s) =>{SelectedName = s;})) dialog.ShowDialog();
            if (SelectedName == "") return;
            // Every click builds a new KCDatabase, which rereads and reparses both data files.
            // First() throws if no ship carries the chosen name.
            var shipobj = new KCDatabase().ships.Where(x => x.name == SelectedName).First();
            // The old bitmap is disposed before it is replaced. A Bitmap loaded from a path keeps
            // that file open until it is disposed.
            ShippictureBox.Image?.Dispose();
            // The banner file is the one ShipSelectDialog saves in the working directory under the
            // ship's id.
            ShippictureBox.Image = new Bitmap(shipobj.id+".jpg");
            AddItemPictureBox();

        }

        string[] itemNames = new string[0];
        public void AddItemPictureBox()
        {
            // Clears the previous ship's equipment boxes and labels. Both arrays start empty, so
            // on the first call these loops do nothing.
            foreach(var p in ItemPictureBox) { form.Controls.Remove(p); p.Image?.Dispose(); }
            foreach(var l in labels) form.Controls.Remove(l);
            int slot = new KCDatabase().ships.Where(x => x.name == SelectedName).First().slot;

            ItemPictureBox = new PictureBox[slot];
            // Replacing the name array drops every item picked for the previous ship.
            itemNames = new string[slot];
            labels = new Label[slot];
            for (int i = 0; i < slot; i++)
            {
                ItemPictureBox[i] = new PictureBox();
                

                // Boxes are 100 px apart and begin 165 px right of the row. For example, with X =
                // 0 and i = 2 the box sits at x = 365, and slot 0 sits just past the 160-wide
                // banner.
                ItemPictureBox[i].Location = new System.Drawing.Point(100*i+X+165, Y);
                ItemPictureBox[i].Width = 40;
                ItemPictureBox[i].Height = 40;
                ItemPictureBox[i].SizeMode = PictureBoxSizeMode.Zoom;
                // Encodes the row and slot as "row,slot", for example "3,2". ItemPictureBox_Click
                // parses this back to find the slot.
                ItemPictureBox[i].Name = Name + "," + i;
                ItemPictureBox[i].Click += ItemPictureBox_Click;
                ItemPictureBox[i].BorderStyle = BorderStyle.FixedSingle;
                form.Controls.Add(ItemPictureBox[i]);

                labels[i] = new Label();
                labels[i].Width = 60;
                // The label sits just right of its 40-wide box and 10 px lower, within the 100 px
                // step before the next box.
                labels[i].Location = new System.Drawing.Point(100 * i + X + 165+40, Y+10);
                labels[i].Name = i.ToString();
                form.Controls.Add(labels[i]);




            }
 
        }

        PictureBox[] ItemPictureBox = new PictureBox[0];
        Label[] labels = new Label[0];
        
        void ItemPictureBox_Click(object sender,EventArgs e)
        {
            // Takes the text after the comma, so a box named "3,2" gives slot 2.
            int slotnum = int.Parse(((PictureBox)sender).Name.Split(',')[1]);
            using (var dialog = new ItemTypeSelectDialog((s)=> {itemNames[slotnum] = s; })) dialog.ShowDialog();
            // An empty name from the dialogs returns here, before the icon and label change.
            if (string.IsNullOrEmpty(itemNames[slotnum])) return;

            var iteminfo = new KCDatabase().items.Where(x => x.name == itemNames[slotnum]).First();
            // Element 3 of the item's type array is the category number. The item dialogs group by
            // it, and the small icon file is named after it.
            var typenum = iteminfo.type[3];
            ((PictureBox)sender).Image?.Dispose();
            ((PictureBox)sender).Image = new Bitmap("sit"+typenum+".png");

            labels[slotnum].Text = itemNames[slotnum];
        }
        

    }
}
