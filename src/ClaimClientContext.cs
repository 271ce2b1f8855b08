/*
 * Signs a user in to a site through a modal Windows Forms dialog and returns a SharePoint
 * ClientContext that sends the resulting cookies with each request. GetAuthenticatedContext
 * creates one CookieContainer and hands it to SignInForm, whose button calls SignIn, and the
 * sign-in response fills that same container. After the dialog closes with OK, CreateContext
 * attaches the container to every request the context executes. The shared container ties the
 * three steps together, and a cancelled or closed dialog yields null.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

using Microsoft.SharePoint.Client;

namespace SPTool.CAuth
{
    /// <summary>
    /// サインインフォームで認証し、サインイン済みのクッキーを持つ ClientContext を返す
    /// </summary>
    public class ClaimClientContext
    {
        /// <summary>
        /// サインインフォームを表示する。キャンセルされた場合は null を返す
        /// </summary>
        static public ClientContext GetAuthenticatedContext(string targetSiteUrl)
        {
            // The container must outlive the form: SignInForm fills it, and CreateContext reuses
            // the same instance after the dialog is disposed.
            CookieContainer cookies = new CookieContainer();

            using (SignInForm form = new SignInForm(targetSiteUrl, cookies))
            {
                // Only signIn_Click sets OK, and only after SignIn reported a FedAuth cookie; the
                // cancel button, Esc or closing the window give Cancel and the method returns
                // null.
                if (form.ShowDialog() != DialogResult.OK)
                    return null;
            }

            return CreateContext(targetSiteUrl, cookies);
        }

        /// <summary>
        /// サイトのサインインページ（/_forms/default.aspx）へユーザー名とパスワードを送信する。
        /// 応答が FedAuth クッキーを設定した場合のみ true を返し、クッキーは cookies に保持する
        /// </summary>
        static public bool SignIn(string siteUrl, string userName, string password, CookieContainer cookies)
        {
            // A trailing slash on siteUrl makes no difference: ".../sites/portal/" and
            // ".../sites/portal" both post to ".../sites/portal/_forms/default.aspx".
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(siteUrl.TrimEnd('/') + "/_forms/default.aspx");
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.CookieContainer = cookies;
            // A redirect returned by the sign-in page is not followed, so only this one response
            // is read.
            request.AllowAutoRedirect = false;

            // Both values are percent-escaped so that & or = in a password cannot split the form
            // body; for example "a&b" is sent as "a%26b".
            byte[] body = Encoding.UTF8.GetBytes("UserName=" + Uri.EscapeDataString(userName) + "&Password=" + Uri.EscapeDataString(password));
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            //サインイン拒否（4xx 等）は false、接続できない場合は例外
            try
            {
                // The body is not read; only the cookies this response set matter.
                request.GetResponse().Close();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // A response with an error status is only closed, and the cookie check below
                // decides the result. A WebException without a response, such as a refused
                // connection, is not caught and reaches the caller.
                ex.Response.Close();
            }

            // Success means only that a cookie named FedAuth is now held for the sign-in URL; the
            // status code itself is never checked.
            return cookies.GetCookies(request.RequestUri)["FedAuth"] != null;
        }

        /// <summary>
        /// 全てのリクエストにサインイン済みのクッキーを付ける ClientContext を作成
        /// </summary>
        static public ClientContext CreateContext(string siteUrl, CookieContainer cookies)
        {
            ClientContext ctx = new ClientContext(siteUrl);
            ctx.ExecutingWebRequest += delegate(object sender, WebRequestEventArgs e)
            {
                // The handler runs before every request the context sends, so all of its queries
                // carry the cookies obtained at sign-in.
                e.WebRequestExecutor.WebRequest.CookieContainer = cookies;
            };
            return ctx;
        }
    }

    /// <summary>
    /// サインインフォーム（ユーザー名、パスワード）
    /// </summary>
    class SignInForm : System.Windows.Forms.Form
    {
        readonly string siteUrl;
        /// <summary>
        /// Same container as the caller's; the form only fills it, through SignIn.
        /// </summary>
        readonly CookieContainer cookies;
        readonly TextBox userName = new TextBox();
        readonly TextBox password = new TextBox();

        public SignInForm(string siteUrl, CookieContainer cookies)
        {
            this.siteUrl = siteUrl;
            this.cookies = cookies;

            Label labelUser = new Label();
            labelUser.Text = "ユーザー名";
            labelUser.Location = new System.Drawing.Point(20, 24);
            labelUser.AutoSize = true;

            Label labelPassword = new Label();
            labelPassword.Text = "パスワード";
            labelPassword.Location = new System.Drawing.Point(20, 64);
            labelPassword.AutoSize = true;

            userName.Location = new System.Drawing.Point(130, 20);
            userName.Size = new System.Drawing.Size(240, 25);

            password.Location = new System.Drawing.Point(130, 60);
            password.Size = new System.Drawing.Size(240, 25);
            password.UseSystemPasswordChar = true;

            Button signIn = new Button();
            signIn.Text = "サインイン";
            signIn.Location = new System.Drawing.Point(130, 104);
            signIn.Size = new System.Drawing.Size(110, 32);
            signIn.Click += new EventHandler(signIn_Click);

            Button cancel = new Button();
            cancel.Text = "キャンセル";
            cancel.Location = new System.Drawing.Point(260, 104);
            cancel.Size = new System.Drawing.Size(110, 32);
            cancel.DialogResult = DialogResult.Cancel;

            this.Text = "サインイン - " + siteUrl;
            this.ClientSize = new System.Drawing.Size(400, 156);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            // Enter presses sign-in, and Esc acts as the cancel button, whose DialogResult closes
            // the modal dialog without a click handler.
            this.AcceptButton = signIn;
            this.CancelButton = cancel;
            this.Controls.AddRange(new Control[] { labelUser, labelPassword, userName, password, signIn, cancel });
        }

        void signIn_Click(object sender, EventArgs e)
        {
            try
            {
                // A false result keeps the dialog open with a message so the user can retry with
                // other values.
                if (ClaimClientContext.SignIn(siteUrl, userName.Text, password.Text, cookies))
                {
                    // On a modal form, setting DialogResult closes it and becomes the value
                    // ShowDialog returns.
                    this.DialogResult = DialogResult.OK;
                    return;
                }
                MessageBox.Show("サインインに失敗しました。ユーザー名とパスワードを確認してください。", "エラー");
            }
            catch (WebException ex)
            {
                // Only errors with no answer at all reach here, such as an unreachable server; the
                // dialog stays open.
                MessageBox.Show(ex.Message, "エラー");
            }
        }
    }
}
