/*
 * Shows one large icon for each distinct item category. Both icon files are downloaded into the
 * working directory when the large one is missing. Choosing a category opens ItemSelectDialog for
 * it, and the resulting name is passed on to this dialog's callback, which gets "" if nothing was
 * picked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ダメージ計算機改二
{
    public class ItemTypeSelectDialog : Form
    {

        ImageList imageList = new ImageList();
        private System.Windows.Forms.ListView listView1;
        private System.ComponentModel.IContainer components = null;


        Action<string> callBack;
        public ItemTypeSelectDialog(Action<string> a)
        {
            this.callBack = a;
            InitializeComponent();
        }

         private void ItemTypeSelectDialog_Load(object sender, EventArgs e)
        {

            // ImageSize is set before any image is added, so every category icon is scaled to
            // 100×100.
            imageList.ImageSize = new System.Drawing.Size(100, 100);
            this.listView1.LargeImageList = this.imageList;
            string[] all = new KCDatabase().items.Select(x => x.type[3].ToString()).ToArray();

            // The HashSet removes repeated categories so that each icon is added once. The display
            // order follows the set's enumeration.
            foreach (var t in new HashSet<string>(all))
            {
                // Only the large icon is checked, but the small "sit" icon that DeckBuilder loads
                // is fetched at the same time.
                if (!System.IO.File.Exists("it" + t + ".png"))
                {
                    using (var wc = new System.Net.WebClient())
                    {
                        wc.DownloadFile("http://kancolle-calc.net/img/deck/it" + t + ".png", "it" + t + ".png");
                        wc.DownloadFile("http://kancolle-calc.net/img/deck/sit" + t + ".png", "sit" + t + ".png");
                    }
                }
                // The icon is copied into a new Bitmap and the loaded image is disposed, so the
                // file is not left open.
                using (var image = Image.FromFile("it" + t + ".png"))
                    imageList.Images.Add(t, new Bitmap(image));
                listView1.Items.Add(t, t);
            }


        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stays "" when the item dialog closes without a pick, and that empty string reaches
            // the callback.
            string itemname = "";
            string itemtype = listView1.SelectedItems[0].Text;
            using (var dialog = new ItemSelectDialog(itemtype, (s)=> { itemname = s; })) dialog.ShowDialog();
            callBack(itemname);
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The image list is not in components, so it is disposed here.
            if (disposing) imageList.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(284, 261);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // ItemTypeSelectDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.listView1);
            this.Name = "ItemTypeSelectDialog";
            this.Text = "ItemTypeSelectDialog";
            this.Load += new System.EventHandler(this.ItemTypeSelectDialog_Load);
            this.ResumeLayout(false);
        }
    }
}
