/*
 * Shows two editable text boxes, filled in by the caller, and a button that opens a ResultsForm
 * for the list id given at construction.
 */
using System;
using System.Windows.Forms;

namespace App
{
    internal class InputForm : Form
    {
        private int listId;
        private System.ComponentModel.IContainer components;
        private TextBox firstCommandTextBox;
        private Label firstCommandLabel;
        private Label secondCommandLabel;
        private TextBox secondCommandTextBox;
        private Button showListButton;

        private InputForm()
        {
            this.InitializeComponent();
        }

        private InputForm(int listId)
            : this()
        {
            this.listId = listId;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the text boxes exist before their Text
        /// is set.
        /// </summary>
        public InputForm(string firstCommand, string secondCommand, int listId)
            : this()
        {
            this.firstCommandTextBox.Text = firstCommand;
            this.secondCommandTextBox.Text = secondCommand;
            this.listId = listId;
        }

        private void showListButton_Click(object sender, EventArgs e)
        {
            // Each click opens a new non-modal window, so several result windows for the same list
            // can be open at once.
            var resultsForm = new ResultsForm(this.listId);
            resultsForm.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.firstCommandTextBox = new TextBox();
            this.firstCommandLabel = new Label();
            this.secondCommandLabel = new Label();
            this.secondCommandTextBox = new TextBox();
            this.showListButton = new Button();
            this.SuspendLayout();
            // 
            // firstCommandTextBox
            // 
            this.firstCommandTextBox.Location = new System.Drawing.Point(13, 40);
            this.firstCommandTextBox.Name = StringTable.ReadString(1737);
            this.firstCommandTextBox.Size = new System.Drawing.Size(731, 20);
            this.firstCommandTextBox.TabIndex = 0;
            // 
            // firstCommandLabel
            // 
            this.firstCommandLabel.AutoSize = true;
            this.firstCommandLabel.Location = new System.Drawing.Point(13, 21);
            this.firstCommandLabel.Name = StringTable.ReadString(1616);
            this.firstCommandLabel.Size = new System.Drawing.Size(35, 13);
            this.firstCommandLabel.TabIndex = 1;
            this.firstCommandLabel.Text = StringTable.ReadString(1764);
            // 
            // secondCommandLabel
            // 
            this.secondCommandLabel.AutoSize = true;
            this.secondCommandLabel.Location = new System.Drawing.Point(12, 76);
            this.secondCommandLabel.Name = StringTable.ReadString(1775);
            this.secondCommandLabel.Size = new System.Drawing.Size(35, 13);
            this.secondCommandLabel.TabIndex = 2;
            this.secondCommandLabel.Text = StringTable.ReadString(1788);
            // 
            // secondCommandTextBox
            // 
            this.secondCommandTextBox.Location = new System.Drawing.Point(13, 93);
            this.secondCommandTextBox.Name = StringTable.ReadString(1799);
            this.secondCommandTextBox.Size = new System.Drawing.Size(731, 20);
            this.secondCommandTextBox.TabIndex = 3;
            // 
            // showListButton
            // 
            this.showListButton.Location = new System.Drawing.Point(12, 134);
            this.showListButton.Name = StringTable.ReadString(1810);
            this.showListButton.Size = new System.Drawing.Size(159, 23);
            this.showListButton.TabIndex = 4;
            this.showListButton.Text = StringTable.ReadString(1845);
            this.showListButton.UseVisualStyleBackColor = true;
            this.showListButton.Click += new System.EventHandler(this.showListButton_Click);
            // 
            // InputForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(756, 176);
            this.Controls.Add(this.showListButton);
            this.Controls.Add(this.secondCommandTextBox);
            this.Controls.Add(this.secondCommandLabel);
            this.Controls.Add(this.firstCommandLabel);
            this.Controls.Add(this.firstCommandTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.ReadString(1876);
            this.Text = StringTable.ReadString(1901);
            this.ShowIcon = false;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
