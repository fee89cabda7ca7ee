/*
 * Shows the options of one "[...]" step of the feature code builder as a list and appends the
 * chosen option to the builder's text. FeatureCodeBuilder.ParseParameters calls Display with the
 * text between the brackets. Enter in the list, or the S key, runs CallBack, which restores the
 * rest of the template, appends the choice, hides this control and resumes parsing. The C key
 * cancels and closes the builder instead.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using _Common.Survey.MainForm.MobileControls;

#endregion //Using Directives

    namespace _Common.Survey.PELTELIN.MainForm.MobileControls.FCB
    {
        #region Feature Code Control Case1

        internal class Case1 : _MobileControl
        {
            #region Class Members

            private IContainer components = null;

            private ListBox listBox1;
            private Button btnSelect;
            private Button btnCancel;

            protected _Application App;
            private FeatureCodeBuilder FCB;
            #endregion

            #region Dispose

            protected override void Dispose(bool disposing)
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            #endregion Dispose

            #region Control Constructor

            /// <summary>
            /// The message bar is made two lines high and placed at 144, just below the buttons,
            /// which end at 138, so the text built so far fits under the list.
            /// </summary>
            internal Case1(_Application app) : base(app)
            {
                App = app;
                this.InitializeComponent();
                this.AutoScaleMode = AutoScaleMode.Inherit;
                txtMessageBar.Multiline = true;
                txtMessageBar.Height = 42;
                txtMessageBar.Top = 144;
                SetStandardControlEvents();
            }

            #endregion Control Constructor

            #region Component Designer generated code

            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this.listBox1 = new ListBox();
                this.btnSelect = new Button();
                this.btnCancel = new Button();
                this.SuspendLayout();
                // 
                // listBox1
                // 
                this.listBox1.Location = new System.Drawing.Point(3, 3);
                this.listBox1.Name = "listBox1";
                this.listBox1.Size = new System.Drawing.Size(232, 114);
                this.listBox1.Tag = "L, Choose List Item";
                this.listBox1.TabIndex = 0;
                // 
                // btnSelect
                // 
                this.btnSelect.Location = new System.Drawing.Point(3, 117);
                this.btnSelect.Name = "btnSelect";
                this.btnSelect.Size = new System.Drawing.Size(75, 21);
                this.btnSelect.TabIndex = 1;
                this.btnSelect.Text = "&Select";
                this.btnSelect.Tag = "S, Select Item";
                // 
                // btnCancel
                // 
                this.btnCancel.Location = new System.Drawing.Point(163, 117);
                this.btnCancel.Name = "btnCancel";
                this.btnCancel.Size = new System.Drawing.Size(75, 21);
                this.btnCancel.TabIndex = 2;
                this.btnCancel.Text = "&Cancel";
                this.btnCancel.Tag = "C, Cancel Process";
                // 
                // Case1
                // 
                this.AutoScaleMode = AutoScaleMode.Inherit;
                this.Controls.Add(this.btnCancel);
                this.Controls.Add(this.btnSelect);
                this.Controls.Add(this.listBox1);
                this.Name = "Case1";
                this.Size = new System.Drawing.Size(238, 188);
                this.ResumeLayout(false);
            }
            #endregion //Component Designer generated code

            #region Feature Code Control Code

            #region Get & Set Functions

            /// <summary>
            /// The builder reference is kept because CallBack and the key handlers all work through
            /// it. If showing or filling the control throws, FCB.Close() runs as not finished,
            /// which writes an empty description to the calling text box unless the run was
            /// cancelled.
            /// </summary>
            internal void Display(FeatureCodeBuilder fcb, String parameters)
            {
                this.FCB = fcb;

                try
                {
                    App.MainForm.ShowMobileControl("FCBCase1");
                    App.MainForm.ActivateCurrentMobileControl(true);

                    txtMessageBar.Text = FCB.final_string;

                    PopulateListbox(parameters);
                }
                catch
                {
                    FCB.Close();
                }
            }



            private void PopulateListbox(String parameters)
            {
                listBox1.Items.Clear();

                // Options are split on single spaces, so "A B" gives two items. Two spaces in a
                // row give an empty item, and an empty string still gives one empty item, so
                // Items[0] exists for any non-null input.
                String[] options = parameters.Split(' ');
                foreach(String opt in options)
                {
                    listBox1.Items.Add(opt);
                }

                listBox1.SelectedItem = listBox1.Items[0];
                listBox1.Focus();
            }
            #endregion
            /// <summary>
            /// Order matters here. Parameters must be set to the text after the closing ']' before
            /// ParseParameters runs, or parsing would restart at the option list. For example, with
            /// template "X[A B]&lt;Note&gt;" and B chosen, Parameters becomes "&lt;Note&gt;",
            /// final_string goes from "X" to "XB", and parsing then opens the text prompt.
            /// </summary>
            private void CallBack()
            {
                FCB.CurrentFeature.Parameters = FCB.temp_parameters;
                FCB.final_string += listBox1.SelectedItem.ToString();
                this.Hide();
                this.Activate(false);
                FCB.ParseParameters();
            }

            #region Control Methods

            protected override void Control_KeyPress(KeyPressEventArgs e)
            {
                // Enter acts only while the list has focus, so Enter pressed on other controls is
                // not handled here.
                if (e.KeyChar == '\r' && listBox1.Focused == true)
                {
                    this.CallBack();
                    e.Handled = true;
                }
            }

            /// <summary>
            /// Returns true for the keys it acts on and false for all others.
            /// </summary>
            protected override Boolean MessageBar_KeyPress(String keychar)
            {
                switch (keychar)
                {
                    case "C":
                        // Setting cancelled before Close makes Close leave the feature text box
                        // and alias unchanged and skip the update prompt.
                        FCB.cancelled = true;
                        FCB.Close();
                        return true;
                    case "S":
                        this.CallBack();
                        return true;
                }

                return false;
            }

            protected override void Control_GotFocus(object sender, EventArgs e)
            {
                if (listBox1.Focused == true)
                {
                    string key = "";
                    // The list's Tag "L, Choose List Item" splits into two parts, and the last one
                    // trimmed, "Choose List Item", is shown after the built text in braces. A
                    // leading '+' is dropped only if something follows it.
                    string[] keychar = this.listBox1.Tag.ToString().Split(',');

                    if (keychar.Length > 0)
                    {
                        key = keychar[keychar.Length - 1].Trim();
                        if (key.Length > 1 && key.StartsWith("+")) key = key.Substring(1);
                    }

                    this.MessageBarErrorMessage = FCB.final_string + '{' + key + '}';
                }

                base.Control_GotFocus(sender, e);
            }			
            #endregion Control Methods

            #endregion
        }
        #endregion
    }
