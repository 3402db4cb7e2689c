/*
 * Implements the script method "mail": it reads SMTP settings and message fields from attributes
 * 0–10 by position and builds an SmtpClient and a MailMessage from them. It then sends the message
 * synchronously. A missing or unreadable required attribute returns Error before any sending, and
 * an exception from Send is raised as a shell error carrying the exception message.
 */
using System;
using WELVINIA;
using System.Text;
using System.Net.Mail;

namespace WELVINIAClass
{
    public class WELVINIAMethodWebMail : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public string Name { get { return "mail"; } }

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.String; } }

        public string[] Parameters { get { return new string[] { "host", "username", "password", "ssl", "port", "from", "to", "html", "encoding", "subject", "body", "fromName", "toName" }; } }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string s_host;
            if (!node.TryGetAttribute(shell, 0, out s_host))
            {
                return WELVINIAReturn.Error;
            }
            // The client is configured step by step as each attribute is read, so an attribute
            // error can return after only some settings are applied.
            SmtpClient client = new SmtpClient();
            client.Host = s_host;

            string s_username;
            if (!node.TryGetAttribute(shell, 1, out s_username))
            {
                return WELVINIAReturn.Error;
            }
            string s_password;
            if (!node.TryGetAttribute(shell, 2, out s_password))
            {
                return WELVINIAReturn.Error;
            }
            client.Credentials = new System.Net.NetworkCredential(s_username, s_password);

            string s_ssl;
            if (!node.TryGetAttribute(shell, 3, out s_ssl))
            {
                return WELVINIAReturn.Error;
            }
            // Only the exact string "1" enables SSL; any other value disables it.
            if (s_ssl == "1")
            { 
                client.EnableSsl = true;  //ENABLE SSL
            }else
            {
                client.EnableSsl = false;  //DISABLE SSL
            }
          
            int n_port;
            if (!node.TryGetAttribute(shell, 4, out n_port))
            {
                return WELVINIAReturn.Error;
            }
            client.Port = n_port;
            
            // SmtpClient.Timeout is in milliseconds, so 999999 allows about 16.7 minutes for Send.
            client.Timeout = 999999;

            string s_from;
            if (!node.TryGetAttribute(shell, 5, out s_from))
            {
                return WELVINIAReturn.Error;
            }
            string s_to;
            if (!node.TryGetAttribute(shell, 6, out s_to))
            {
                return WELVINIAReturn.Error;
            }
            
            string s_html;
            if (!node.TryGetAttribute(shell, 7, out s_html))
            {
                return WELVINIAReturn.Error;
            }
            string s_encoding;
            if (!node.TryGetAttribute(shell, 8, out s_encoding))
            {
                return WELVINIAReturn.Error;
            }
            string s_subject;
            if (!node.TryGetAttribute(shell, 9, out s_subject))
            {
                return WELVINIAReturn.Error;
            }
            string s_body;
            if (!node.TryGetAttribute(shell, 10, out s_body))
            {
                return WELVINIAReturn.Error;
            }

            // Default display names are the text before the first '@' of each address; an address
            // without '@' uses the whole string.
            string s_fromName = s_from.Split('@')[0];
            string s_toName = s_to.Split('@')[0];


            // Attributes 11 and 12 are optional and replace the default display names only when
            // present.
            if (node.ContainsAttribute(11))
            {
                if (!node.TryGetAttribute(shell, 11, out s_fromName))
                {
                    return WELVINIAReturn.Error;
                }
            }
            if (node.ContainsAttribute(12))
            {
                if (!node.TryGetAttribute(shell, 12, out s_toName))
                {
                    return WELVINIAReturn.Error;
                }
            }

            //设置编码
            Encoding encodType = Encoding.Default;
            // The encoding attribute is looked up by name with Encoding.GetEncoding, and
            // Encoding.Default is used only when it yields null. The chosen encoding applies to
            // both addresses, the subject and the body.
            if (s_encoding != null)
            {
                encodType = Encoding.GetEncoding(s_encoding);
            }

            MailAddress fromAddress = new MailAddress(s_from, s_fromName, encodType);
            MailAddress toAddress = new MailAddress(s_to, s_toName, encodType);
   

            MailMessage message = new MailMessage(fromAddress, toAddress);

            message.SubjectEncoding = encodType;
            message.BodyEncoding = encodType;

            message.Subject = s_subject;
            message.Body = s_body;

            

            // Only the exact string "1" marks the body as HTML; otherwise it is sent as plain
            // text.
            if (s_html == "1")
            {  
                message.IsBodyHtml = true;   //SET HTML
            }
            // Only Send is inside the try, so errors raised while building the addresses or the
            // message are not turned into shell errors here.
            try
            {
                client.Send(message);   //SEND MAIL
            }
            catch (Exception e)
            {
                return shell.ThrowError(new WELVINIAError(WELVINIAErrorType.General, e.Message));
            }
            
            return WELVINIAReturn.Continue;
        }
    }
}
