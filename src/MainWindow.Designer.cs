namespace GetSPInfo {
    partial class MainWindow {
        /// <summary>
        /// Holds designer-created components; Dispose releases them only when disposing is true and
        /// the container was created.
        /// </summary>
        System.ComponentModel.IContainer components = null;
        
        System.Windows.Forms.Label label1;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.TextBox targetSite;
        System.Windows.Forms.TextBox saveFilePath;
        System.Windows.Forms.Button selectSaveFilePath;
        System.Windows.Forms.GroupBox groupBox1;
        System.Windows.Forms.Button startAnalyze;
        System.Windows.Forms.RadioButton rbUseWindowsAuth;
        System.Windows.Forms.RadioButton rbUserLoginForm;
        System.Windows.Forms.GroupBox groupBox3;
        System.Windows.Forms.RadioButton rbOutputFormatExcel;
        System.Windows.Forms.RadioButton rbOutputFormatCSV;
        System.Windows.Forms.Label label3;
        System.Windows.Forms.Label label4;
        System.Windows.Forms.LinkLabel linkLabel1;
        
        protected override void Dispose(bool disposing)
        {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        
        /// <summary>
        /// Layout values assume 10x18 font scaling; each group box suspends layout until its radio
        /// buttons are added; sign-in form and CSV start checked by default.
        /// </summary>
        void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.targetSite = new System.Windows.Forms.TextBox();
            this.saveFilePath = new System.Windows.Forms.TextBox();
            this.selectSaveFilePath = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbUseWindowsAuth = new System.Windows.Forms.RadioButton();
            this.rbUserLoginForm = new System.Windows.Forms.RadioButton();
            this.startAnalyze = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbOutputFormatExcel = new System.Windows.Forms.RadioButton();
            this.rbOutputFormatCSV = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(40, 48);
            this.label1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "解析対象サイト";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(42, 118);
            this.label2.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(134, 18);
            this.label2.TabIndex = 1;
            this.label2.Text = "解析結果出力先";
            // 
            // targetSite
            // 
            this.targetSite.Location = new System.Drawing.Point(222, 44);
            this.targetSite.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.targetSite.Name = "targetSite";
            this.targetSite.Size = new System.Drawing.Size(921, 25);
            this.targetSite.TabIndex = 2;
            // 
            // saveFilePath
            // 
            this.saveFilePath.Location = new System.Drawing.Point(222, 108);
            this.saveFilePath.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.saveFilePath.Name = "saveFilePath";
            this.saveFilePath.Size = new System.Drawing.Size(921, 25);
            this.saveFilePath.TabIndex = 3;
            // 
            // selectSaveFilePath
            // 
            this.selectSaveFilePath.Location = new System.Drawing.Point(1162, 102);
            this.selectSaveFilePath.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.selectSaveFilePath.Name = "selectSaveFilePath";
            this.selectSaveFilePath.Size = new System.Drawing.Size(63, 34);
            this.selectSaveFilePath.TabIndex = 4;
            this.selectSaveFilePath.Text = "...";
            this.selectSaveFilePath.UseVisualStyleBackColor = true;
            this.selectSaveFilePath.Click += new System.EventHandler(this.selectSaveFilePath_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbUseWindowsAuth);
            this.groupBox1.Controls.Add(this.rbUserLoginForm);
            this.groupBox1.Location = new System.Drawing.Point(98, 327);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.groupBox1.Size = new System.Drawing.Size(1127, 148);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "認証オプション";
            // 
            // rbUseWindowsAuth
            // 
            this.rbUseWindowsAuth.AutoSize = true;
            this.rbUseWindowsAuth.Location = new System.Drawing.Point(73, 102);
            this.rbUseWindowsAuth.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.rbUseWindowsAuth.Name = "rbUseWindowsAuth";
            this.rbUseWindowsAuth.Size = new System.Drawing.Size(133, 22);
            this.rbUseWindowsAuth.TabIndex = 1;
            this.rbUseWindowsAuth.Text = "Windows認証";
            this.rbUseWindowsAuth.UseVisualStyleBackColor = true;
            // 
            // rbUserLoginForm
            // 
            this.rbUserLoginForm.AutoSize = true;
            this.rbUserLoginForm.Checked = true;
            this.rbUserLoginForm.Location = new System.Drawing.Point(73, 48);
            this.rbUserLoginForm.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.rbUserLoginForm.Name = "rbUserLoginForm";
            this.rbUserLoginForm.Size = new System.Drawing.Size(267, 22);
            this.rbUserLoginForm.TabIndex = 0;
            this.rbUserLoginForm.TabStop = true;
            this.rbUserLoginForm.Text = "サインインフォームを使用した認証";
            this.rbUserLoginForm.UseVisualStyleBackColor = true;
            // 
            // startAnalyze
            // 
            this.startAnalyze.Location = new System.Drawing.Point(98, 582);
            this.startAnalyze.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.startAnalyze.Name = "startAnalyze";
            this.startAnalyze.Size = new System.Drawing.Size(168, 36);
            this.startAnalyze.TabIndex = 6;
            this.startAnalyze.Text = "解析開始";
            this.startAnalyze.UseVisualStyleBackColor = true;
            this.startAnalyze.Click += new System.EventHandler(this.startAnalyze_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbOutputFormatExcel);
            this.groupBox3.Controls.Add(this.rbOutputFormatCSV);
            this.groupBox3.Location = new System.Drawing.Point(98, 168);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.groupBox3.Size = new System.Drawing.Size(1127, 144);
            this.groupBox3.TabIndex = 8;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "出力形式";
            // 
            // rbOutputFormatExcel
            // 
            this.rbOutputFormatExcel.AutoSize = true;
            this.rbOutputFormatExcel.Location = new System.Drawing.Point(73, 88);
            this.rbOutputFormatExcel.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.rbOutputFormatExcel.Name = "rbOutputFormatExcel";
            this.rbOutputFormatExcel.Size = new System.Drawing.Size(111, 22);
            this.rbOutputFormatExcel.TabIndex = 2;
            this.rbOutputFormatExcel.Text = "Excel(xlsx)";
            this.rbOutputFormatExcel.UseVisualStyleBackColor = true;
            // 
            // rbOutputFormatCSV
            // 
            this.rbOutputFormatCSV.AutoSize = true;
            this.rbOutputFormatCSV.Checked = true;
            this.rbOutputFormatCSV.Location = new System.Drawing.Point(73, 40);
            this.rbOutputFormatCSV.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.rbOutputFormatCSV.Name = "rbOutputFormatCSV";
            this.rbOutputFormatCSV.Size = new System.Drawing.Size(67, 22);
            this.rbOutputFormatCSV.TabIndex = 1;
            this.rbOutputFormatCSV.TabStop = true;
            this.rbOutputFormatCSV.Text = "CSV";
            this.rbOutputFormatCSV.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label3.ForeColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(109, 489);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(176, 24);
            this.label3.TabIndex = 9;
            this.label3.Text = "※ご注意ください";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label4.Location = new System.Drawing.Point(136, 529);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(868, 36);
            this.label4.TabIndex = 10;
            this.label4.Text = "本プログラムは開発途中のものです。\r\nまた、データ破損等の責任は負いかねますので、本番サイトには使用せずテストサイトにて動作確認をお願いします。";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.LinkArea = new System.Windows.Forms.LinkArea(19, 11);
            this.linkLabel1.Location = new System.Drawing.Point(826, 638);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(415, 24);
            this.linkLabel1.TabIndex = 12;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Copyright (C) 2014 dev.example All Rights Reserved.";
            this.linkLabel1.UseCompatibleTextRendering = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1307, 693);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.startAnalyze);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.selectSaveFilePath);
            this.Controls.Add(this.saveFilePath);
            this.Controls.Add(this.targetSite);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.Name = "MainWindow";
            this.Text = "Get-SP-Site-Info v0.5";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
