/*
 * Lists the names of all items whose category, element 3 of their type array, equals the number
 * passed in as text. Selecting a name hands it to the callback and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ダメージ計算機改二
{
    public class ItemSelectDialog : Form
    {

        Action<string> callBack;
        private System.Windows.Forms.ListBox listBox1;
        private System.ComponentModel.IContainer components = null;

        private void ItemSelectDialog_Load(object sender, EventArgs e)
        {

        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing an entry both reports the pick and closes the dialog, so there is no
            // separate confirm step.
            callBack((string)listBox1.Items[listBox1.SelectedIndex]);
            Close();
        }

        public ItemSelectDialog(string type,Action<string> a)
        {
            this.callBack = a;
            InitializeComponent();

            // The type argument must be numeric text, such as the category strings
            // ItemTypeSelectDialog shows. int.Parse is evaluated for each item in the filter.
            string[] Names = new KCDatabase().items.Where(x => x.type[3] == int.Parse(type)).Select(x => x.name).ToArray();
            listBox1.Items.AddRange(Names);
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
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(284, 261);
            this.listBox1.TabIndex = 0;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // ItemSelectDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.listBox1);
            this.Name = "ItemSelectDialog";
            this.Text = "ItemSelectDialog";
            this.Load += new System.EventHandler(this.ItemSelectDialog_Load);
            this.ResumeLayout(false);
        }
    }
}
