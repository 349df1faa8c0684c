/*
 * WebClient subclass that puts a fixed timeout on every request it creates.
 */
using System;
using System.Net;

namespace WelnoNix
{
	/// <summary>
	///  Модифицирует WebClient для возможности задать таймаут подключения.
	/// </summary>
	public class WebClientExt : WebClient {
		#region Fields
		private readonly int _timeOut;
		#endregion

		#region .ctor
		public WebClientExt(int timeout) {
			_timeOut = timeout;
		}
		#endregion

		#region Methods
		protected override WebRequest GetWebRequest(System.Uri address) {
			WebRequest req = base.GetWebRequest(address);
			// A null request is passed on as is, without a timeout.
			if (req == null)
				return null;

			// WebRequest.Timeout is in milliseconds, so the 10000 passed by VersionControl means
			// ten seconds.
			req.Timeout = _timeOut;
			return req;
		}
		#endregion
	}
}
