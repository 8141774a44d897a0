/*
 * Sends a mail through an SMTP server with System.Net.Mail; the InGameTweaker's "Send Mail" button
 * mails the tweak values with the mail, credentials and server set on its component. The server
 * is logged in to when a login is set, and a file is attached when its path is given. A failed
 * send is logged.
 */
using System;
using System.Net;
using System.Net.Mail;
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class SendMail
	{
		[Serializable]
		public class Mail
		{
			public string from;
			public string to;
			public string subject;
			public string body;
		}

		[Serializable]
		public class Credentials
		{
			public string login;
			public string password;
		}

		[Serializable]
		public class SMTPServer
		{
			public string host;
			public int port = 587;
			public bool enableSSL = true;
		}

		public static void sendMail(Mail mail, Credentials creds, SMTPServer server, string attachmentPath)
		{
			try
			{
				using (MailMessage message = new MailMessage(mail.from, mail.to, mail.subject, mail.body))
				using (SmtpClient client = new SmtpClient(server.host, server.port))
				{
					if (!string.IsNullOrEmpty(attachmentPath))
					{
						message.Attachments.Add(new Attachment(attachmentPath));
					}
					client.EnableSsl = server.enableSSL;
					if (creds != null && !string.IsNullOrEmpty(creds.login))
					{
						client.Credentials = new NetworkCredential(creds.login, creds.password);
					}
					client.Send(message);
				}
			}
			catch (Exception e)
			{
				Debug.LogError("SendMail: " + e.Message);
			}
		}
	}
}
