/*
 * Downloads one URL on a background thread and reports its progress through events. StartDownload
 * clears the stop flag and starts a thread running Download, which raises OnReceiveHttpResponse
 * once with the content length, then OnReceiveData for each chunk written. It ends with OnHttpDone
 * if it was not stopped, or with OnHttpError if anything throws. Every event is raised on the
 * worker thread, so handlers that touch controls must marshal to the UI thread. StopDownload only
 * sets the volatile flag that the loop reads.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace RAUpdateManager.CodeUpdateLib
{
	public delegate void CommonDelegate(object sender, HttpEventArgs e);

	public class HttpEventArgs : EventArgs
	{
		public int ByteRecv = 0;
		public long CurrentContentLen = 0;
		public string SockMsg = "";
	}

	/// <summary>
	/// Downloads URL in the background into DownloadPath + FileName + ".jdw"; the caller renames the
	/// file when OnHttpDone is raised.
	/// </summary>
	public class HttpDownAsyn
	{
		public string URL = "";
		public string DownloadPath = "";
		public event CommonDelegate OnHttpError;
		public event CommonDelegate OnHttpDone;
		public event CommonDelegate OnReceiveData;
		public event CommonDelegate OnReceiveHttpResponse;
		private volatile bool stopped = false;

		public string FileName
		{
			get { return URL.Substring(URL.LastIndexOf('/') + 1); }
		}

		public void StartDownload()
		{
			stopped = false;
			Thread thread = new Thread(new ThreadStart(Download));
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Ends the download; it is called from the download's own OnHttpDone too, so it only
		/// signals the loop to stop.
		/// </summary>
		public void StopDownload()
		{
			stopped = true;
		}

		private void Download()
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				using (Stream body = response.GetResponseStream())
				using (FileStream file = new FileStream(DownloadPath + FileName + ".jdw", FileMode.Create, FileAccess.Write))
				{
					HttpEventArgs args = new HttpEventArgs();
					// ContentLength is -1 when the server sends no length, so handlers must not
					// divide by it unchecked.
					args.CurrentContentLen = response.ContentLength;
					Raise(OnReceiveHttpResponse, args);
					byte[] buffer = new byte[8192];
					int count;
					// The flag is tested before each read, so a stop takes effect once the current
					// read returns; the partly written file is left in place.
					while (!stopped && (count = body.Read(buffer, 0, buffer.Length)) > 0)
					{
						file.Write(buffer, 0, count);
						args = new HttpEventArgs();
						args.ByteRecv = count;
						Raise(OnReceiveData, args);
					}
				}
			}
			catch (Exception ex)
			{
				HttpEventArgs args = new HttpEventArgs();
				args.SockMsg = ex.Message;
				Raise(OnHttpError, args);
				return;
			}
			// A stopped download raises neither OnHttpDone nor OnHttpError.
			if (!stopped)
				Raise(OnHttpDone, new HttpEventArgs());
		}

		private void Raise(CommonDelegate handler, HttpEventArgs e)
		{
			if (handler != null)
				handler(this, e);
		}
	}
}
