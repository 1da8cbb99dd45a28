/*
 * Lists the lines of the page that PageSource returns for a list id, one per row, fetching them
 * when the form loads rather than in the constructor.
 */
using System;
using System.Windows.Forms;

namespace App
{
    internal class ResultsForm : Form
    {
        private System.ComponentModel.IContainer components;
        private ListBox itemListBox;
        private Label captionLabel;
        /// <summary>
        /// Defaults to 1, but the public constructor always overwrites it before Load fires.
        /// </summary>
        private int listId = 1;

        private ResultsForm()
        {
            this.InitializeComponent();
        }

        public ResultsForm(int listId)
            : this()
        {
            this.listId = listId;
        }

        private void ResultsForm_Load(object sender, EventArgs e)
        {
            var page = PageSource.GetPage(this.listId);
            // Lines are added in page order; an empty page leaves the box empty.
            foreach (String line in page.Lines)
            {
                this.itemListBox.Items.Add(line);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != this.components)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.itemListBox = new ListBox();
            this.captionLabel = new Label();
            this.SuspendLayout();

            // 
            // itemListBox
            // 
            this.itemListBox.FormattingEnabled = true;
            this.itemListBox.Location = new System.Drawing.Point(13, 40);
            this.itemListBox.Name = StringTable.ReadString(1599);
            this.itemListBox.Size = new System.Drawing.Size(555, 706);
            this.itemListBox.TabIndex = 0;

            // 
            // captionLabel
            // 
            this.captionLabel.AutoSize = true;
            this.captionLabel.Location = new System.Drawing.Point(13, 13);
            this.captionLabel.Name = StringTable.ReadString(1616);
            this.captionLabel.Size = new System.Drawing.Size(167, 13);
            this.captionLabel.TabIndex = 1;
            this.captionLabel.Text = StringTable.ReadString(1629);

            // 
            // ResultsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(580, 754);
            this.Controls.Add(this.captionLabel);
            this.Controls.Add(this.itemListBox);
            this.Name = StringTable.ReadString(1704);
            this.Text = StringTable.ReadString(1704);
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ResultsForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
